/*
 * Loads and caches sprites, audio clips, text assets and textures from Unity's Resources folders
 * and from a streaming texture loader. A lazily created singleton keeps one instance across scene
 * loads. Init reads an id-to-resource table once and, when loadOnAwake is set, loads every entry
 * up front; otherwise GetResourceSpr and GetResourceAudio fill in each entry on its first request.
 * Path-based lookups go through LoadResource and LoadStreamResource, which remember results per
 * path for audio, sprite, text and texture types, so repeated requests for a cached path return
 * the stored object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class ResourcesManager : MonoBehaviour
{

	//关卡icon加载路径后半部分
	[SerializeField] string packIconPathS1 = "GameSprite/BoardImg";
	[SerializeField] string packIconHDPathS1 = "GameSprite/LevelIconPad/";

	//杂图加载路径后半部分
	[SerializeField] string letterPath = "GameSprite/Letters/";
	string goldLetterPath = "GameSprite/GoldLetters/";
	[SerializeField] string musicPath = "Audios/Music/";
	[SerializeField] string backgroundPath = "Audios/background/";
	[SerializeField] AudioClip[] musicClips;
	[SerializeField] AudioClip[] backgroundClips;


	//关卡icon加载路径前半部分
	string packIconPathS2 = "GameSprite/BoardImg/0";
	string packIconHDPathS2 = "GameSprite/LevelIconLargePad/MainLevel_";

	//杂图加载路径前半部分
	string resPath = "GameSprite/";

	/// <summary>
	/// Caches by full path and stores null results from Resources.Load as well, so a missing clip
	/// is looked up only once.
	/// </summary>
	private Dictionary<string,AudioClip> audioDic = new Dictionary<string, AudioClip>();

	/// <summary>
	/// Shared by LoadStreamResource&lt;Sprite&gt; and GetSpriteFromDic, both keyed by path text, so
	/// the same string resolves to whichever sprite was cached first.
	/// </summary>
	private Dictionary<string,Sprite> uiSpriteDic = new Dictionary<string, Sprite>();
	

	private Dictionary<string,TextAsset> textAssetDic = new Dictionary<string, TextAsset>();

    /// <summary>
    /// Filled only by LoadStreamResource&lt;Texture2D&gt;, keyed by stream path.
    /// </summary>
    private Dictionary<string, Texture2D> textureDic = new Dictionary<string, Texture2D>();

	private static ResourcesManager m_Instance;

	/// <summary>
	/// Searches the scene for an existing component first and creates a new GameObject only when
	/// none is found; either way the object is marked DontDestroyOnLoad so the caches survive scene
	/// changes.
	/// </summary>
	public static ResourcesManager Instance
	{
		get{
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType<ResourcesManager>();

				if (m_Instance == null)
				{
					m_Instance = new GameObject("[ResourceManager]").AddComponent<ResourcesManager>();
				}

				DontDestroyOnLoad(m_Instance.gameObject);
			}

			return m_Instance;
		}
	}

    #region Get资源
    //根据ID获取资源
    public const string RES_INFO = "Resources";
	public const string RES_SPRITE_LOAD_PATH = "Prefabs/Sprites/";
	public const string RES_AUDIO_LOAD_PATH = "Audios/";
	
	/// <summary>
	/// Makes Init load the config only on its first call.
	/// </summary>
	bool inited = false;

    /// <summary>
    /// When true, LoadResConfig loads every configured asset immediately; when false, each asset
    /// loads on its first GetResourceSpr or GetResourceAudio call.
    /// </summary>
    public bool loadOnAwake = true;

    /// <summary>
    /// One row of the Data/Resources table. Resources is the path below the load folder for its
    /// Type, and Resobj holds the loaded Sprite or AudioClip once it has been fetched.
    /// </summary>
    [System.Serializable]
    public class ResInfo
    {
        public int Id;
        public ResType Type;
        public string Resources;
        public object Resobj;
    }

    public enum ResType
    {
        Sprite = 1,
        AudioClip = 2,
    }

    /// <summary>
    /// Keyed by resource id; empty until Init runs, so earlier lookups fail CheckResourceOK.
    /// </summary>
    Dictionary<int, ResInfo> recDic = new Dictionary<int, ResInfo>();
	public void Init()
	{
		if (inited)
		{
			return;
		}
		
		LoadResConfig();
		
		inited = true;
	}
	void LoadResConfig()
    {
		// Replaces recDic with the table deserialized by CommonUtils.CreateObjFromFile from
		// Data/Resources.
		recDic = CommonUtils.CreateObjFromFile<Dictionary<int, ResInfo>>("Data/Resources", RalbeVex.Public.DataType.Project);
        if (loadOnAwake)
        {
            foreach (var item in recDic.Values)
            {
                item.Resobj = LoadFromResource(item);
            }
        }
    }

	
	/// <summary>
	/// Returns an already loaded object unchanged. Sprites are taken from the SpriteRenderer of a
	/// prefab, e.g. Resources "Tree" loads Prefabs/Sprites/Tree; clips load directly from Audios/
	/// plus the path. Any other type gives null.
	/// </summary>
	object LoadFromResource(ResInfo resInfo)
	{
		if (resInfo.Resobj != null)
		{
			return resInfo.Resobj;
		}
		if (resInfo.Type == ResType.Sprite)
		{								//使用PrefabLoad！
			GameObject goTarget = Resources.Load<GameObject>(RES_SPRITE_LOAD_PATH + resInfo.Resources);
			
			if (goTarget == null)
			{
				GameDebug.LogWarning("error",string.Format("[Res]GameObject not Exist Error!,id:{0}, path:{1}", resInfo.Id, resInfo.Resources));
				return null;
			}
			
			return goTarget.GetComponent<SpriteRenderer>().sprite;
		}
		else if (resInfo.Type == ResType.AudioClip)
		{
			return Resources.Load<AudioClip>(RES_AUDIO_LOAD_PATH + resInfo.Resources);
		}
		
		return null;
	}
	/// <summary>
	/// Loads lazily and stores the result in the ResInfo, so later calls for the same id skip
	/// Resources.Load. The as-cast means an entry of the wrong type logs a warning and returns null
	/// instead of throwing.
	/// </summary>
	public Sprite GetResourceSpr(int resId)
	{
		if (!CheckResourceOK(resId))
		{
			return null;
		}

		var resInfo = recDic[resId];
		if (resInfo.Resobj == null) {
            resInfo.Resobj = LoadFromResource(resInfo);
		}
		var ret = resInfo.Resobj as Sprite;
		if (ret == null)
		{
			GameDebug.LogWarning("error", string.Format("[Res]Sprite Error!,id:{0}, path:{1}", resInfo.Id, resInfo.Resources));
			return null;
		}
		return ret;
	}


	/// <summary>
	/// Appends tag to the configured path, e.g. "Tree" with tag "_big" loads
	/// Prefabs/Sprites/Tree_big. Resobj is bypassed, and LoadResource does not cache GameObjects,
	/// so each call reaches Resources.Load.
	/// </summary>
	public Sprite GetResourceSpr(int resId, string tag) {

		if (!CheckResourceOK(resId))
		{
			return null;
		}
		
		var resInfo = recDic[resId];

		GameDebug.Log("Test",RES_SPRITE_LOAD_PATH + resInfo.Resources + tag);

		GameObject preSpr = LoadResource<GameObject>(RES_SPRITE_LOAD_PATH + resInfo.Resources + tag);
		
		if (preSpr == null)
		{
			return null;
		}
	
		return preSpr.GetComponent<SpriteRenderer>().sprite;

	}

	/// <summary>
	/// Same lazy load-and-store as GetResourceSpr, but a missing or mistyped clip is logged as an
	/// error rather than a warning.
	/// </summary>
	public AudioClip GetResourceAudio(int resId)
	{
        if (!CheckResourceOK(resId))
		{
			return null;
		}
		
		var resInfo = recDic[resId];
		if (resInfo.Resobj == null) {
			resInfo.Resobj = LoadFromResource(resInfo);
		}
		var ret = resInfo.Resobj as AudioClip;
		if (ret == null)
		{
			GameDebug.LogError("error", string.Format("[Res]AudioClip Error!,id:{0}, path:{1}", resInfo.Id, resInfo.Resources));
			return null;
		}
		
		return ret;
	}
	
	/// <summary>
	/// Guards the dictionary indexer, so an unknown id logs an error and its caller returns null
	/// instead of throwing KeyNotFoundException.
	/// </summary>
	bool CheckResourceOK(int resId)
	{
		if (recDic.ContainsKey(resId) == false)
		{
			GameDebug.LogError("error", string.Format("{0} not in resDic!", resId));
			
			return false;
		}
		
		return true;
	}
	
	#endregion

	#region GetTestData



	public List<Sprite> testList;


	/// <summary>
	/// Editor context-menu helper. It reads every PNG under Assets/AAGame/Sprites/Dynamic/Plants
	/// and its subfolders from disk, decodes each into a fresh texture and wraps it in a centred
	/// sprite at 100 pixels per unit. The result goes into testList.
	/// </summary>
	[ContextMenu("LoadTestSprite")]
	public void LoadTestSprite()
	{
		List<Sprite> mSprites = new List<Sprite>();
		string path = Application.dataPath+"/AAGame/Sprites/Dynamic/Plants";
		
		DirectoryInfo info = new DirectoryInfo(path);

		var files = info.GetFiles("*.png",SearchOption.AllDirectories);
		
		foreach (var f in files)
		{
			// A new texture per file, so every sprite keeps its own image.
			Texture2D texture = StreamTextureLoader.GetTextureDefault();
			
			GameDebug.Log("Test",f.FullName);
			byte[] imgData = System.IO.File.ReadAllBytes(f.FullName);
			if (imgData != null)
			{
				ImageConversion.LoadImage(texture, imgData);
			}
			
			Sprite newSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
			
			mSprites.Add(newSprite);

		}

		testList = mSprites;
	}
	
	#endregion
	

	/// <summary>
	/// 获取关卡icon的加载路径
	/// </summary>
	/// <param name="size">size == 2 小图, 其他为大图</param>
	string GetPackIconPath(int packIdx , int size = 2)
	{
		// packIdx is zero-based: adding one and padding single digits with "0" gives, with the
		// default fields, pack 0 → GameSprite/BoardImg/001 and pack 9 → GameSprite/BoardImg/010.
		// Other sizes use packIconPathS1 with no slash, e.g. pack 0 → GameSprite/BoardImg01.
		if (size == 2)
		{
			int idx = packIdx + 1;
			return packIconPathS2 + (idx <= 9 ? "0" : string.Empty) + idx;
		}
		else
		{
			int idx = packIdx + 1;
			return packIconPathS1 + (idx <= 9? "0" : string.Empty) + (idx);
		}
	}

	/// <summary>
	/// Handles only Texture2D and Sprite; any other T returns null. Textures come from
	/// StreamTextureLoader.FetchTexture and are cached per path. Sprites reuse that texture cache,
	/// fall back to loading into a default texture through StreamTextureLoader.LoadTexture when it
	/// yields null, and are cached per path as well.
	/// </summary>
	public T LoadStreamResource<T>(string path) where T : class
    {
        System.Type type = typeof(T);

        if (type == typeof(Texture2D))
        {
            if (textureDic.ContainsKey(path))
            {
                return textureDic[path] as T;
            }
            else
            {
                Texture2D texture = StreamTextureLoader.FetchTexture(path);
                textureDic.Add(path, texture);
                return texture as T;
            }
        }
        else if (type == typeof(Sprite))
        {
            if (uiSpriteDic.ContainsKey(path))
            {
                return uiSpriteDic[path] as T;
            }
            else
            {
                Texture2D texture = LoadStreamResource<Texture2D>(path);
                if (texture == null)
                {
                    texture = StreamTextureLoader.GetTextureDefault();
                    StreamTextureLoader.LoadTexture(path, ref texture, true,true);
                }
                // The pivot (0.5, 0.5) centres the sprite, and 100 pixels map to one world unit.
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
                uiSpriteDic.Add(path, sp);
                return sp as T;
            }
        }
        return default(T);
    }

	/// <summary> 缓存读取Resource </summary>
	public T LoadResource<T>(string path = "",string tag = "") where T : UnityEngine.Object
    {
		// path and tag are joined with no separator. Audio, sprite and text assets go through
		// per-path caches; any other type is loaded from Resources on every call.
		string fullPath = path + tag;
		System.Type type = typeof(T);
		if (typeof(AudioClip) == type)
		{
			return GetAudioFromDic(fullPath) as T;
		}
		else if (typeof(Sprite) == type)
		{
			return GetSpriteFromDic(fullPath) as T;
		}
		else if (typeof(TextAsset) == type)
		{
			return GetTextAssetFromDic(fullPath) as T;
		}
		else
		{
			return Resources.Load<T>(fullPath);
		}
    }

	/// <summary>
	/// Resolves the id to a path first and logs an error naming the config when no path comes back.
	/// </summary>
	public T LoadStreamResource<T>(int ResId) where T : class
    {
		string path = GetResourcePathById(ResId);

		if (string.IsNullOrEmpty(path))
        {
			Debug.LogError(string.Format("ResId {0} not Exist in configFile: {1}!", ResId, RES_INFO));
			return null;
		}
		else
        {
			return LoadStreamResource<T>(path);
		}
	}
    
	public string GetResourcePathById(int ResId)
    {
		return null;
	}

	AudioClip GetAudioFromDic(string fullPath) 
    {
		if (audioDic.ContainsKey(fullPath))
			return audioDic[fullPath];
		
		AudioClip clip = Resources.Load<AudioClip>(fullPath);
					
		audioDic.Add(fullPath, clip);
		
		return clip;
	}

	/// <summary>
	/// Expects names such as "Music/3" or "background/2", where the second segment is a one-based
	/// index into the serialized clip arrays, so "Music/1" returns musicClips[0]. Fewer than two
	/// segments, an unknown first segment, or an index that is non-numeric or out of range gives
	/// null. Extra segments are ignored.
	/// </summary>
	public AudioClip LoadAudioClip(string name)
	{
		string[] array = name.Split('/');
		if (array.Length < 2)
			return null;

		if (array[0] == "Music")
		{
			int result;
			if (int.TryParse(array[1], out result))
			{
				if (result < 1 || result > musicClips.Length)
					return null;
				return musicClips[result - 1];
			}
			return null;
		}
		else if (array[0] == "background")
		{
			int result;
			if (int.TryParse(array[1], out result))
			{
				if (result < 1 || result > backgroundClips.Length)
					return null;
				return backgroundClips[result - 1];
			}
			return null;
		}
		return null;
	}
	
	/// <summary>
	/// Like the audio cache, stores null for a missing sprite so the load is not retried.
	/// </summary>
	Sprite GetSpriteFromDic(string fullPath) {
		
		if (uiSpriteDic.ContainsKey(fullPath)) {
			return uiSpriteDic[fullPath];
		}

		Sprite sp = null;
		sp = Resources.Load<Sprite>(fullPath);

		uiSpriteDic.Add(fullPath, sp);
		
		
		return sp;
	}
	
	TextAsset GetTextAssetFromDic(string fullPath) {
		
		if (textAssetDic.ContainsKey(fullPath)) {
			return textAssetDic[fullPath];
		}
		
		TextAsset textAsset = Resources.Load<TextAsset>(fullPath);
		textAssetDic.Add(fullPath, textAsset);
		
		
		return textAsset;
	}
	
	
	/// <summary>
	/// Editor helper that refills backgroundClips and musicClips with every clip under their
	/// Resources folders. These are the arrays LoadAudioClip(string) indexes, so a clip's number
	/// depends on the order LoadAll returns.
	/// </summary>
	[ContextMenu("LoadAudioClip")]
	void LoadAudioClip()
	{
		List<AudioClip> clips = new List<AudioClip>();

		if (!string.IsNullOrEmpty(backgroundPath)) {
			backgroundClips = Resources.LoadAll<AudioClip>(backgroundPath);
		}
		
		if (!string.IsNullOrEmpty(musicPath)) {
			musicClips = Resources.LoadAll<AudioClip>(musicPath);
		}
	}

    /// <summary>
    /// Builds a 1×1 ARGB32 texture without mipmaps, in linear colour space (the final true), with
    /// bilinear filtering and clamped wrapping.
    /// </summary>
    public Texture2D GetTextureDefault()
    {
        Texture2D tex = new Texture2D(1, 1, TextureFormat.ARGB32, false, true);
        tex.filterMode = FilterMode.Bilinear;
        tex.wrapMode = TextureWrapMode.Clamp;
        tex.anisoLevel = 0;
        return tex;
    }
}
