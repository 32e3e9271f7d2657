/// <summary>
/// 单例：第一次访问时创建
/// </summary>
public class Singleton<T> where T : new()
{
    private static T instance;

    public static T Instance
    {
        get
        {
            // Each closed Singleton<T> has its own static, so the first read of Instance for each
            // T builds one with new T().
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}
