/*
 * Renders one GameObject through the capture camera into a temporary RenderTexture and passes the
 * result to callback as a new Texture2D. The coroutine activates the target and sets the camera's
 * target texture, then waits for end of frame. It then renders, reads the pixels, restores the
 * previously active RenderTexture and destroys its own. The target ends active only when
 * keepActive is true.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 截图: 用截图相机把一个GameObject渲染成给定大小的贴图.
/// </summary>
public class ScreenshotCapturer : MonoBehaviour
{
    public static ScreenshotCapturer instance;

    [SerializeField]
    private Camera captureCamera;

    private void Awake()
    {
        instance = this;
    }

    public void CaptureGameObject(GameObject target, Vector2 size, bool keepActive, Action<Texture2D> callback)
    {
        StartCoroutine(Capture(target, size, keepActive, callback));
    }

    private IEnumerator Capture(GameObject target, Vector2 size, bool keepActive, Action<Texture2D> callback)
    {
        // Sizes are truncated, e.g. 100.7 becomes 100 pixels.
        int width = (int)size.x;
        int height = (int)size.y;
        target.SetActive(true);
        RenderTexture rt = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32);
        captureCamera.targetTexture = rt;

        yield return new WaitForEndOfFrame();

        RenderTexture beforeRt = RenderTexture.active;
        RenderTexture.active = rt;
        captureCamera.Render();
        Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false, false);
        texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        texture.Apply();
        RenderTexture.active = beforeRt;
        captureCamera.targetTexture = null;
        Destroy(rt);

        target.SetActive(keepActive);
        callback(texture);
    }
}
