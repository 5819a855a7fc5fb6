/*
 * Singleton base class. The first access to Instance creates the single instance and calls
 * InitSingleton once.
 */
public class Singleton<T> where T : Singleton<T>, new()
{
    private static T m_aInstance;

    public static T Instance
    {
        get
        {
            if (null == m_aInstance)
            {
                m_aInstance = new T();
                m_aInstance.InitSingleton();
            }
            return m_aInstance;
        }
    }

    // 创建后调用一次，子类在此初始化
    protected virtual void InitSingleton()
    {
    }

    // 切换场景时释放，子类清理自己的数据
    public virtual void Release()
    {
    }
}
