// Stand-in for Easy Touch's ETCButton: an on-screen button. The host presses it with Press() (onDown at once, then
// onPressed and onPressedValue(held seconds) each Update while held) and lets go with Release() (onUp).
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ETCButton : MonoBehaviour
{
    public UnityEvent onDown = new UnityEvent();
    public UnityEvent onPressed = new UnityEvent();
    public UnityEvent<float> onPressedValue = new UnityEvent<float>();
    public UnityEvent onUp = new UnityEvent();

    public Sprite normalSprite;
    public Sprite pressedSprite;

    private bool m_bHeld;
    private float m_fHeld;

    // Shows the sprite of the current state on this object's Image.
    public void ApllyState()
    {
        Image img = GetComponent<Image>();
        Sprite s = m_bHeld ? pressedSprite : normalSprite;
        if (img != null && s != null) img.sprite = s;
    }

    // Host: press the button.
    public void Press()
    {
        if (m_bHeld) return;
        m_bHeld = true;
        m_fHeld = 0f;
        ApllyState();
        onDown.Invoke();
    }

    // Host: let the button go.
    public void Release()
    {
        if (!m_bHeld) return;
        m_bHeld = false;
        ApllyState();
        onUp.Invoke();
    }

    private void Update()
    {
        if (!m_bHeld) return;
        m_fHeld += Time.deltaTime;
        onPressed.Invoke();
        onPressedValue.Invoke(m_fHeld);
    }
}
