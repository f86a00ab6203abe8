// Stand-in for UnityEngine.Canvas: an overlay canvas (world units are screen pixels); a root canvas covers the screen.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingOrder;
        public float scaleFactor = 1f;

        void Awake()
        {
            if (transform.parent != null)
                return;
            var rt = transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
            rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        }

        // The order the canvas draws in: its own when root or overriding, else its parent canvas's.
        internal int Order
        {
            get
            {
                Canvas parent = transform.parent == null ? null : transform.parent.GetComponentInParent<Canvas>();
                return overrideSorting || parent == null ? sortingOrder : parent.Order;
            }
        }
    }
}
