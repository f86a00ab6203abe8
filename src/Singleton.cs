/// <summary>
/// 单例模式
/// </summary>
public class Singleton<T> where T : new()
{
    private static T instance;

    public Singleton()
    {

    }

    public static T Instance
    {
        get
        {
            // Created on first access and reused afterwards; each T has its own static instance.
            if (instance == null)
                instance = new T();
            return instance;
        }       
    }

}
