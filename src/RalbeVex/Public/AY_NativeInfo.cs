using System.Runtime.InteropServices;
using UnityEngine;

namespace RalbeVex.Public
{
    public class AY_NativeInfo
    {
        public static float GetScreenScale()
        {
            return AY_NativeInfoClient.Instance.GetScreenScale();
        }
    }

    internal class AY_NativeInfoClient : IAY_NativeInfoClient
    {
        public static readonly IAY_NativeInfoClient Instance;

        static AY_NativeInfoClient()
        {
            Instance = createInstance();
        }

        private static IAY_NativeInfoClient createInstance()
        {
#if UNITY_IOS && !UNITY_EDITOR
            return new AY_NativeInfoClientiOS();
#elif UNITY_ANDROID && !UNITY_EDITOR
            return new AY_NativeInfoClientAndroid();
#endif
            return new AY_NativeInfoClient();
        }

        public virtual float GetScreenScale()
        {
            return 1f;
        }
    }

    internal class AY_NativeInfoClientAndroid : AY_NativeInfoClient
    {
    }

    internal class AY_NativeInfoClientiOS : AY_NativeInfoClient
    {
        [DllImport("__Internal")]
        private static extern float _GetScreenScale();

        public override float GetScreenScale()
        {
            return _GetScreenScale();
        }
    }
}
