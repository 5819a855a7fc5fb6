// Stand-in for Easy Touch's ETCJoystick: an on-screen stick. The host holds it with Move(v) and lets go with Release();
// each Update while held (and activated) sets the axes and raises onMove and the OnPress event of the main direction.
// A hidden stick is a dynamic one: it shows while it is touched and hides again when let go.
using UnityEngine;
using UnityEngine.Events;

public class ETCJoystick : MonoBehaviour
{
    public UnityEvent<Vector2> onMove = new UnityEvent<Vector2>();
    public UnityEvent onMoveEnd = new UnityEvent();
    public UnityEvent OnPressUp = new UnityEvent();
    public UnityEvent OnPressDown = new UnityEvent();
    public UnityEvent OnPressLeft = new UnityEvent();
    public UnityEvent OnPressRight = new UnityEvent();

    public ETCAxis axisX = new ETCAxis();
    public ETCAxis axisY = new ETCAxis();
    public bool visible = true;
    public bool activated = true;

    private bool m_bHeld;
    private bool m_bVisibleBefore;
    private Vector2 m_vStick;

    // Host: hold the stick at v (each component -1..1).
    public void Move(Vector2 v)
    {
        if (!m_bHeld) m_bVisibleBefore = visible;
        m_bHeld = true;
        visible = true;
        m_vStick = Vector2.ClampMagnitude(v, 1f);
    }

    // Host: let the stick go; the axes return to 0 and onMoveEnd is raised once.
    public void Release()
    {
        if (!m_bHeld) return;
        m_bHeld = false;
        visible = m_bVisibleBefore;
        m_vStick = Vector2.zero;
        axisX.axisValue = 0f;
        axisY.axisValue = 0f;
        onMoveEnd.Invoke();
    }

    private void Update()
    {
        if (!m_bHeld || !activated) return;
        axisX.axisValue = m_vStick.x;
        axisY.axisValue = m_vStick.y;
        onMove.Invoke(m_vStick);
        if (m_vStick == Vector2.zero) return;
        if (Mathf.Abs(m_vStick.x) >= Mathf.Abs(m_vStick.y)) (m_vStick.x > 0f ? OnPressRight : OnPressLeft).Invoke();
        else (m_vStick.y > 0f ? OnPressUp : OnPressDown).Invoke();
    }
}
