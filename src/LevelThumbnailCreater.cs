/*
 * Produces level thumbnail sprites from a letter string and a map size of 3 to 7. Requests are
 * queued and handled one at a time by a chain of coroutines. Each run writes the letters into the
 * prebuilt grid for that size and captures it through ScreenshotCapturer. Finished sprites are
 * cached by letter string, and a null entry marks a capture in progress. Separately, Init renders
 * an 8 by 8 letter atlas once into a RenderTexture that ThumbnailGraphic draws from.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using System;


public class LevelThumbnailCreater : MonoBehaviour {
    [SerializeField]
    private GameObject m_CharItemPrefab;
    
    private bool inited = false;

    [SerializeField]
    private Transform m_BlockContainer;
    public RenderTexture camTexture;
    [SerializeField]
    private Camera camera;
    private static LevelThumbnailCreater _instance;
    [SerializeField]
    private Vector2 m_GridSize = new Vector2(233, 233);
    [SerializeField]
    private int[] m_CharDistance = new int[] {75,75,75,75,75};
    [SerializeField]
    private Sprite[] m_LevelBg = new Sprite[] { };
    [SerializeField]
    private int[] m_CharFontSizes = new int[] {60,46,36,26,22};
    /// <summary>
    /// Horizontal stretch that the float overload of GetNewPoint applies to x offsets only.
    /// </summary>
    private float k = 1.2f;
    [SerializeField]
    private GameObject[] m_LevelGrids = new GameObject[] { };
    /// <summary>
    /// One queued request. queue is the letter string and also the cache key, and callback gathers
    /// every caller waiting on it.
    /// </summary>
    private class ThumbnailItem {
        public string queue;
        public int mapSize;
        public bool cache;
        public Action<Sprite> callback;
        public ThumbnailItem(string queue = null, int mapSize = 2, bool cache = true) {
            this.queue = queue;
            this.mapSize = mapSize;
            this.cache = cache;
        }
    }
    // 生成的缩略图缓存字典
    private Dictionary<string, Sprite> cachedDict = new Dictionary<string, Sprite>();
    /// <summary>
    /// Index i selects m_LevelGrids[i], m_LevelBg[i], m_CharDistance[i] and m_CharFontSizes[i].
    /// </summary>
    private int[] mapSizes = new int[] { 3, 4, 5, 6, 7 };
    private List<ThumbnailItem> thumbnailQueue = new List<ThumbnailItem>();
    /// <summary>
    /// The 26 letters fill the first 26 of the atlas's 64 cells, in the same order UVOfChar uses.
    /// </summary>
    private string charSet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
    public Vector2 texSize = new Vector2(512, 512); // 像素

    public void Init() {
        // inited is set as soon as the coroutine starts, so a second call returns early even
        // before the atlas is finished.
        if (inited) return;
        int cnt = 64;
        float cellSize = texSize.x / 8f;
        for (int i = 0; i < cnt; i++) {
            GameObject go = GameObject.Instantiate(m_CharItemPrefab);
            go.name = "Char";
            ThumbnailCharItem item = go.GetComponent<ThumbnailCharItem>();

            item.transform.SetParent(m_BlockContainer);
            go.transform.SetParent(m_BlockContainer);
            go.transform.localScale = Vector3.one;
            // Cells are 64 units wide (512 / 8). Column i % 8 and row i / 8 are shifted back by
            // half the atlas and forward by half a cell, so i = 9 lands at (64 - 256 + 32, 64 -
            // 256 + 32) = (-160, -160).
            go.transform.localPosition = new Vector2((float)i % 8 * cellSize - cellSize * 4 + cellSize/2,
                                            i / 8 * cellSize - cellSize * 4 + cellSize / 2);

            if (i < charSet.Length)
                item.SetText(charSet[i]);
            else
                item.SetText(' ');
        }

        StartCoroutine(FinishInit());

        inited = true;
    }

    private IEnumerator FinishInit() {
        // A new target is made only when there is none or its size differs from texSize; the old
        // one is destroyed after the camera has switched to the new one.
        if (camera.targetTexture == null || camera.targetTexture.width != (int)texSize.x || camera.targetTexture.height != (int)texSize.y) {
            var oldTexture = camera.targetTexture;

            RenderTexture camTexture = new RenderTexture((int)texSize.x, (int)texSize.y, 24, RenderTextureFormat.ARGB32);
            camTexture.Create();
            camera.targetTexture = camTexture;
            // The field must be set here, because the render below and ThumbnailGraphic read the
            // field, not this local.
            this.camTexture = camTexture;

            if (oldTexture != null) {
                Destroy(oldTexture);
            } 
        }

        
        // Waiting for the end of the frame lets the letters created in Init go through a frame
        // before the one-off render, which swaps the active target and then restores it.
        yield return new WaitForEndOfFrame();

        RenderTexture beforeRt = RenderTexture.active;
        RenderTexture.active = camTexture;
        GL.Clear(true, true, Color.clear);
        camera.Render();
        RenderTexture.active = beforeRt;
        

        // After the single draw, the camera and the letters' container parent are switched off and
        // the letter objects destroyed, leaving only the texture.
        camera.gameObject.SetActive(false);

        int cnt = m_BlockContainer.transform.childCount;
        for (int i = cnt - 1; i >= 0 ; i--) {
            DestroyObject(m_BlockContainer.transform.GetChild(i).gameObject);
        }

        m_BlockContainer.parent.gameObject.SetActive(false);
    }

    UIVertex GetVboSingle(Vector2 vertex, Vector2 uv) {
        UIVertex t = UIVertex.simpleVert;
        t.color = Color.white;
        t.position = vertex;
        t.uv0 = uv;
        return t;
    }

    /// <summary>
    /// Returns the four UV corners of a letter's atlas cell, clockwise from top-right. 'J' is index
    /// 9, so x = y = 0.125, and the corners run from (0.25, 0.25) round to (0.25, 0.125). A
    /// character outside the set gets four zero UVs.
    /// </summary>
    Vector2[] UVOfChar(char c) {
        float cellSize = 1f / 8f;
        int index = charSet.IndexOf(c);

        if (index < 0) {
            return new Vector2[] { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };
        }

        float x = (index % 8) * cellSize;
        float y = (index / 8) * cellSize;

        Vector2[] actUV = new Vector2[4];
        actUV[0] = new Vector2(x + cellSize, y + cellSize);
        actUV[1] = new Vector2(x, y + cellSize);
        actUV[2] = new Vector2(x, y);
        actUV[3] = new Vector2(x + cellSize, y);

        return actUV;
    }

    public void PopulateGraphicMesh(VertexHelper vh) {
    }

    /// <summary>
    /// Rotates clockwise by the given degrees: (1, 0) at 90 becomes (0, -1). An angle of 0 returns
    /// the input unchanged.
    /// </summary>
    Vector2 GetRotatePos(Vector2 origPos, float angle) {
        if (angle == 0)
            return origPos;
        float s = Mathf.Sin(Mathf.PI * angle / 180f);
        float c = Mathf.Cos(Mathf.PI * angle / 180f);
        float npx = origPos.x * c + origPos.y * s;
        float npy = origPos.x * -s + origPos.y * c;

        return new Vector2(npx, npy);
    }

    /// <summary>
    /// Position of mapSize in mapSizes, or -1 for any other size, such as ThumbnailItem's default
    /// of 2.
    /// </summary>
    private int GetMapSizeIndex(int mapSize) {
        var al = new List<int>(mapSizes);
        return al.IndexOf(mapSize);
    }

    private ThumbnailItem GetThumnailItem(string queue) {
        ThumbnailItem item = null;
        for(int i=0;i<thumbnailQueue.Count;i++) {
            if(thumbnailQueue[i].queue == queue) {
                item = thumbnailQueue[i];
                break;
            }
        }

        return item;
    }

    private IEnumerator CreateNext() {
        yield return null;
        var item = thumbnailQueue[0];

        int mapSize = item.mapSize;

        int idx = GetMapSizeIndex(mapSize);

        GameObject gridGo = levelGrids[idx];

        ThumbnailCharItem[] charItems = gridGo.GetComponentsInChildren<ThumbnailCharItem>();
        for (int i = 0; i < charItems.Length; i++) {
            // The letter string needs at least as many characters as the grid has letter items;
            // characters are assigned one per item, in child order.
            charItems[i].SetText(item.queue.Substring(i,1));
        }

        // The capture callback can run later. It uses the captured item, so its callers are still
        // reached after the item leaves the queue, and a cached request's null marker is replaced
        // by the sprite.
        ScreenshotCapturer.instance.CaptureGameObject(levelGrids[idx], gridSize, false, delegate (Texture2D texture) {
            Sprite thumbnail = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            if (item.cache)
                cachedDict[item.queue] = thumbnail;
            if (item.callback != null) {
                item.callback(thumbnail);
            }
            item.callback = null;
        });

        // One frame after starting the capture, the head is dropped and the next request, if any,
        // is started.
        yield return null;
        thumbnailQueue.RemoveAt(0);
        if(thumbnailQueue.Count > 0)
            StartCoroutine(CreateNext());
    }

    public void FetchThumbnail(string queue, int mapSize,bool cache = true,  Action<Sprite> callback = null) {
        // Three cases: a finished sprite is returned at once, a pending one gets the callback
        // added to its queued request, and an unknown string is queued.
        if (cachedDict.ContainsKey(queue)) {
            // 已缓存
            if (cachedDict[queue] != null) {
                if (callback != null)
                    callback(cachedDict[queue]);
            } else {
                // pending
                // 加回调到列表
                GetThumnailItem(queue).callback += callback;
            }

        } else {
            var item = new ThumbnailItem(queue, mapSize,cache);
            item.callback += callback;
            thumbnailQueue.Add(item);
            // 标记pending
            if (cache)
                cachedDict.Add(queue, null);

            // A chain is started only when the queue was empty; otherwise the running chain
            // reaches this item later.
            if (thumbnailQueue.Count == 1)
                StartCoroutine(CreateNext());
        }
        
    }

    public void ClearCache() {
        // This also drops pending markers, so a later request for a string still being captured is
        // queued again.
        cachedDict.Clear();
    }

    public Vector2 gridSize {
        get { return m_GridSize; }
    }

    public GameObject[] levelGrids {
        get { return m_LevelGrids; }
    }

    /// <summary>
    /// 创建关卡GameObject(仅编辑器模式使用)
    /// </summary>
    public void CreateLevelGrids() {
        List<GameObject> list = new List<GameObject>();
        m_LevelGrids = new GameObject[] { };
        while(transform.childCount > 0) {
            DestroyImmediate(transform.GetChild(0).gameObject);
        }

        for (int i = 0; i < mapSizes.Length; i++) {
            // Each grid holds a background image and a letter container, both sized m_GridSize and
            // centered on the grid.
            GameObject go = new GameObject("LevelGrid" + mapSizes[i]);
            go.AddComponent<RectTransform>();
            go.transform.SetParent(transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;

            list.Add(go);

            GameObject bgGo = new GameObject("Bg");
            bgGo.AddComponent<RectTransform>();
            bgGo.transform.SetParent(go.transform);
            bgGo.transform.localScale = Vector3.one;
            bgGo.transform.localPosition = Vector3.zero;
            (bgGo.transform as RectTransform).sizeDelta = m_GridSize;

            Image img = bgGo.AddComponent<Image>();
            img.sprite = m_LevelBg[i];

            // char
            GameObject charContainerGo = new GameObject("CharContainer");
            charContainerGo.AddComponent<RectTransform>();
            charContainerGo.transform.SetParent(go.transform);
            charContainerGo.transform.localScale = Vector3.one;
            charContainerGo.transform.localPosition = Vector3.zero;
            (charContainerGo.transform as RectTransform).sizeDelta = m_GridSize;
            
            int mapSize = mapSizes[i];
            for (int j = 0; j < mapSize; j++) {
                GameObject char_go = GameObject.Instantiate(m_CharItemPrefab);
                char_go.name = "Char";
                char_go.transform.SetParent(charContainerGo.transform);
                char_go.transform.localScale = Vector3.one;


                // This is integer division: size 4 gives 90-degree steps and size 7 gives
                // 51-degree steps.
                double angle = 360 / mapSize;
                
                // Rotates the up vector counterclockwise about the origin and scales it by the
                // radius. With size 4 and radius 75, j = 1 gives (-75, 0), so the letters start at
                // the top and go left.
                char_go.transform.localPosition = GetNewPoint(j * angle, Vector3.zero, Vector3.up) * m_CharDistance[i];

                ThumbnailCharItem item = char_go.GetComponent<ThumbnailCharItem>();

                item.SetFontSize(m_CharFontSizes[i]);
            }

        }

        m_LevelGrids = list.ToArray();

        for (int i = 0; i < m_LevelGrids.Length; i++) {
            m_LevelGrids[i].SetActive(false);
        }
    }

    public static LevelThumbnailCreater instance {
        get {
            // Found in the scene on first access and then reused; it stays null if no instance
            // exists.
            if(_instance == null) {
                _instance = FindObjectOfType<LevelThumbnailCreater>();
            }

            return _instance;
        }
    }

    /*
     * 
     *  r        radius
     *  CirPoint 圆点
     *  angle    多少度 整数表示
     * * */
    private Vector3 GetNewPoint(float angle, Vector3 CirPoint, float r)
    {
        // Converts (360 - angle) to radians, then takes sin × r × k as the x offset and cos × r as
        // the y offset: angle 90 and r 10 give (-12, 0) from the center.
        float PositionAngle = (360 - angle) / 180 * Mathf.PI; //点位置弧度      
        float sinAngle = Mathf.Sin(PositionAngle) * r * k; //点的x坐标与圆点的差      
        float cosAngle = Mathf.Cos(PositionAngle) * r; //点的y坐标与圆点的差      
        Vector3 TargPoint = new Vector3(CirPoint.x + sinAngle, CirPoint.y + cosAngle);
        return TargPoint;
    }

    /*
     * Rate     要旋转的角度 整数表示
     * CirPoint 圆点
     * MovePoint要移动的点
     * * */
    private Vector3 GetNewPoint(double Rate, Vector3 CirPoint, Vector3 MovePoint)
    {
        double AngleHude = Rate / 180 * Mathf.PI; //角度转弧度     
        float Newx1 = (MovePoint.x - CirPoint.x) * Mathf.Cos((float)AngleHude) - (MovePoint.y - CirPoint.y) * Mathf.Sin((float)AngleHude);
        float Newy1 = (MovePoint.y - CirPoint.y) * Mathf.Cos((float)AngleHude) + (MovePoint.x - CirPoint.x) * Mathf.Sin((float)AngleHude);
        Vector3 TargPoint = new Vector3(CirPoint.x + Newx1, CirPoint.y + Newy1);
        return TargPoint;
    }
}
