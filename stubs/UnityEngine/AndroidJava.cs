// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass: each call is logged with its arguments and
// answers the default (a Java object result is another such stand-in, so call chains go on); a file's absolute path
// is the save folder, Application.persistentDataPath.
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly string className;

        public AndroidJavaObject(string className, params object[] args) : this(className)
        {
            Debug.Log("[AndroidJava] new " + className + Arguments(args));
        }

        // Unlogged: for AndroidJavaClass and for Java objects that calls answer.
        private protected AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Log(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Log<T>(methodName, args);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Log(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Log<T>(methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Log<T>(fieldName, null);
        }

        public override string ToString()
        {
            return className;
        }

        private void Log(string member, object[] args)
        {
            Debug.Log("[AndroidJava] " + className + "." + member + Arguments(args));
        }

        private T Log<T>(string member, object[] args)
        {
            Log(member, args);
            // Any getAbsolutePath answers the save folder here, whatever the object; in Unity the
            // Java method supplies the result.
            if (member == "getAbsolutePath")
            {
                // The app's files folder (getFilesDir, getExternalFilesDir): the save folder.
                return (T)(object)Application.persistentDataPath;
            }
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + member) : default;
        }

        private static string Arguments(object[] args)
        {
            return args == null ? "" : "(" + string.Join(", ", args.Select(a => a ?? "null")) + ")";
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
            Debug.Log("[AndroidJava] class " + className);
        }
    }
}
