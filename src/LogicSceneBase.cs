/*
 * 场景逻辑基类：开始时 Init，每帧用帧时间 Tick，Release 时移除消息监听。
 */
using UnityEngine;

public class LogicSceneBase : MonoBehaviour
{
    void Start()
    {
        Init();
    }

    void Update()
    {
        Tick(Time.deltaTime);
    }

    public virtual void Init()
    {
        AddMsgReceived();
    }

    public virtual void Tick(float deltaTime)
    {
    }

    public virtual void Release()
    {
        RemoveMsgReceived();
    }

    // 子类在此添加消息监听
    protected virtual void AddMsgReceived()
    {
    }

    protected virtual void RemoveMsgReceived()
    {
    }
}
