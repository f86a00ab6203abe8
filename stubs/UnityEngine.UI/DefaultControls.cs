// Stand-in for UnityEngine.UI.DefaultControls: builds a scrollbar as Unity's menu does ("Sliding Area/Handle").
namespace UnityEngine.UI
{
    public static class DefaultControls
    {
        public struct Resources
        {
            public Sprite standard;
            public Sprite background;
        }

        public static GameObject CreateScrollbar(Resources resources)
        {
            var bar = new GameObject("Scrollbar", typeof(RectTransform));
            ((RectTransform)bar.transform).sizeDelta = new Vector2(160, 20);
            Image background = bar.AddComponent<Image>();
            background.sprite = resources.background;
            background.type = Image.Type.Sliced;

            var area = new GameObject("Sliding Area", typeof(RectTransform));
            area.transform.SetParent(bar.transform, false);
            var areaRect = (RectTransform)area.transform;
            areaRect.anchorMin = Vector2.zero;
            areaRect.anchorMax = Vector2.one;
            areaRect.sizeDelta = new Vector2(-20, -20);

            var handle = new GameObject("Handle", typeof(RectTransform));
            handle.transform.SetParent(area.transform, false);
            ((RectTransform)handle.transform).sizeDelta = new Vector2(20, 20);
            Image handleImage = handle.AddComponent<Image>();
            handleImage.sprite = resources.standard;
            handleImage.type = Image.Type.Sliced;

            // Unity also sets handleRect to the handle's RectTransform and applies default
            // colours; here only targetGraphic is set.
            bar.AddComponent<Scrollbar>().targetGraphic = handleImage;
            return bar;
        }
    }
}
