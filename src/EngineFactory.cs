/*
 * Global objects of the engine layer: the prefab instance pool.
 */
public static class EngineFactory
{
    public static PrefabPool EnemyPool = new PrefabPool();

    // 启动时换一个空池，丢掉上一局的实例
    public static void Init()
    {
        EnemyPool = new PrefabPool();
    }
}
