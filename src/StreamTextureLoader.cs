using System.IO;
using UnityEngine;

/// <summary>
/// 从文件(默认 StreamingAssets 下)读取贴图
/// </summary>
public class StreamTextureLoader
{
    public static Texture2D GetTextureDefault()
    {
        return ResourcesManager.Instance.GetTextureDefault();
    }

    /// <summary>
    /// 读取成功返回贴图, 否则 null
    /// </summary>
    public static Texture2D FetchTexture(string path)
    {
        // Starts from the default texture. FetchTexture passes keepOnFail false, so failure
        // returns null.
        Texture2D texture = GetTextureDefault();
        LoadTexture(path, ref texture, true, false);
        return texture;
    }

    /// <summary>
    /// 把图片读进 texture; 读不到时 keepOnFail 保留原贴图, 否则置 null
    /// </summary>
    public static void LoadTexture(string path, ref Texture2D texture, bool inStreamingAssets, bool keepOnFail)
    {
        string fullPath = inStreamingAssets ? Path.Combine(Application.streamingAssetsPath, path) : path;
        // Both a missing file and bytes that fail to decode count as failure.
        if (File.Exists(fullPath) && ImageConversion.LoadImage(texture, File.ReadAllBytes(fullPath)))
        {
            return;
        }
        if (!keepOnFail)
        {
            texture = null;
        }
    }
}
