/*
 * 游戏的行为树组件：记录所属的AI单位，把目标写进树的 aTarget 变量，并启动树。
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public class BehaviorTree : Behavior
    {
        [HideInInspector]
        public AIControl m_OwnControl;
        private ControlBase m_aTarget;
        private bool m_bStarted;

        public void Init(AIControl aOwnControl, ControlBase aTarget)
        {
            m_OwnControl = aOwnControl;
            m_aTarget = aTarget;
            SetTarget();
        }

        // 启动树，只启动一次
        public void Start()
        {
            if (m_bStarted)
            {
                return;
            }
            m_bStarted = true;
            EnableBehavior();
            SetTarget();
        }

        // 树里有 aTarget 变量时写入目标
        private void SetTarget()
        {
            SharedVariable aVar = GetVariable("aTarget");
            if (null != aVar)
            {
                aVar.SetValue(m_aTarget);
            }
        }
    }
}
