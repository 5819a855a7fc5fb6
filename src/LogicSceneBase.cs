/*
 * Base class for scene logic. It calls Init on start and Tick with the frame time every frame, and
 * removes its message listeners on Release.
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
