/*
 * The game's behaviour tree component. It records the AI unit that owns it, writes the target into
 * the tree's aTarget variable and starts the tree.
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
