// Stand-in for Unity rendering: Camera, Renderer, SpriteRenderer, Material, GL and ParticleSystem (nothing is drawn).
namespace UnityEngine
{
    /// <summary>
    /// Nothing here draws. Camera.main never gives null, unlike Unity's, and a ParticleSystem only
    /// flips isPlaying while its time never moves.
    /// </summary>
    public class Camera : Behaviour
    {
        // The first camera tagged MainCamera; made on first use when the scene has none.
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                var go = new GameObject("Main Camera");
                go.tag = "MainCamera";
                return go.AddComponent<Camera>();
            }
        }

        public RenderTexture targetTexture { get; set; }

        // Overlay canvas: world units are screen pixels.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }

        public void Render()
        {
        }
    }

    public class Renderer : Component
    {
        public int sortingOrder { get; set; }

        public string sortingLayerName { get; set; } = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class Material : Object
    {
        public void SetTextureOffset(string name, Vector2 value)
        {
        }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }
    }

    public class ParticleSystem : Component
    {
        public float duration { get; set; } = 5f;

        public float startLifetime { get; set; } = 5f;

        public float time { get; set; }

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
