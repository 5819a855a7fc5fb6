/*
 * Shows one floating damage, heal or text label over a world point and hides it after a fixed
 * time. Show sets color, scale, text and screen position, plays the tween on the message and
 * restarts the countdown. Update counts that time down each frame, then deactivates the object and
 * raises OnDisableEvent with itself so a listener can take it back.
 */
using UnityEngine;
using UnityEngine.UI;

public class HurtFontTween : MonoBehaviour
{
    public System.Action<HurtFontTween> OnDisableEvent;
    public Text m_aMessage;

    private RectTransform aRectTransform;
    private RectTransform aMessageRectTransform;
    public float fAllShowTime = 2;
    /// <summary>
    /// Seconds left before the label hides; both Show and the expiry in Update refill it from
    /// fAllShowTime.
    /// </summary>
    private float fShowTime = 2;
    private Vector3 vStartPos;
    // Use this for initialization
    void Awake()
    {
        aRectTransform = GetComponent<RectTransform>();
        aMessageRectTransform = m_aMessage.GetComponent<RectTransform>();
    }
    void Start()
    {
        
    }
    // Update is called once per frame
    void Update()
    {

        // Unity calls Update only on active objects, so the countdown stops once the label has
        // been hidden.
        fShowTime -= Time.deltaTime;
        if (fShowTime <= 0)
        {
            fShowTime = fAllShowTime;
            gameObject.SetActive(false);
            OnDisableEvent?.Invoke(this);
        }
    }

    public void Show(Vector3 vPos,float fValue, int nType, string strDes)
    {
        // Drops the fraction toward zero, so 12.7 shows as -12 for a hit or +12 for a heal.
        fValue = (int)fValue;

        switch (nType)
        {
            case (int)Cmd_ShowHurtValue.HurtType.E_Normal:
                {
                    m_aMessage.color = UnityEngine.Color.white;

                    // Scatters the label inside a box around the hit point, x from -1 to 1 and y
                    // from 0.5 to 1.5 world units, so repeated hits on one target do not sit
                    // exactly on top of each other.
                    float fY = UnityEngine.Random.Range(0.5f, 1.5f);
                    float fX = UnityEngine.Random.Range(-1f, 1f);
                    vPos += new Vector3(fX, fY, 0);

                    vStartPos = vPos;

                    m_aMessage.transform.localPosition = Vector3.zero;
                    aRectTransform.localScale = Vector3.one;
                    m_aMessage.text = "-" + fValue.ToString();
                }
                break;
            case (int)Cmd_ShowHurtValue.HurtType.E_Crit:
                {
                    m_aMessage.color = UnityEngine.Color.red;


                    float fY = UnityEngine.Random.Range(0.5f, 1.5f);
                    float fX = UnityEngine.Random.Range(-1f, 1f);
                    vPos += new Vector3(fX, fY, 0);

                    vStartPos = vPos;
                    m_aMessage.transform.localPosition = Vector3.zero;
                    // Critical hits use the same scatter but are drawn half again as large and in
                    // red.
                    aRectTransform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                    m_aMessage.text = "-" + fValue.ToString();
                }
                break;
            // Heals keep the exact position, with no random offset.
            case (int)Cmd_ShowHurtValue.HurtType.E_Add:
                {
                    vStartPos = vPos;
                    m_aMessage.color = UnityEngine.Color.green;
                    aRectTransform.localScale = Vector3.one;
                    aMessageRectTransform.localPosition = Vector3.zero;
                    m_aMessage.text = "+" + fValue.ToString();
                }
                break;
            case (int)Cmd_ShowHurtValue.HurtType.E_Spe:
                {
                    float fY = UnityEngine.Random.Range(0.5f, 1.5f);
                    float fX = UnityEngine.Random.Range(-1f, 1f);
                    vPos += new Vector3(fX, fY, 0);

                    vStartPos = vPos;
                    m_aMessage.color = UnityEngine.Color.white;
                    aRectTransform.localScale = Vector3.one;
                    m_aMessage.transform.localPosition = Vector3.zero;
                    // Shows the given text instead of the number.
                    m_aMessage.text = strDes;

                }
                break;
        }

        // Converts the world point to a position inside the UI rectangle; an nType matching no
        // case still moves the label but keeps the previous color, scale and text.
        aRectTransform.anchoredPosition = Singleton<UIManager>.Instance.WorldToLocalPointInRectangle(vPos);


        TweenPlayer.PlayTween(m_aMessage.gameObject);
        fShowTime = fAllShowTime;
    }
}
