/*
 * Skill button with a cooldown overlay. InitCD sets the id, icon, type label and arrow flag.
 * StartCD fills the overlay, and Update shrinks it by PublicConst.fDeltaTime until the time runs
 * out.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillButtonCom : MonoBehaviour
{
    public ETCButton m_aButton;
    public Image m_aCD;
    public Text m_aText;
    [HideInInspector]
    public int nSkillID;
    [HideInInspector]
    public T_UseType m_eUseType;
    [HideInInspector]
    public bool m_bShowArrows;
    float fAllCD;
    bool bInitiative;
    float fCD;
    bool bInCD;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Passive skills never count down here. Their overlay, filled by InitCD, stays full.
        if (!bInitiative)
        {
            return;
        }
        if (bInCD)
        {
            // Fill is remaining time over total cooldown. For example, 2.5 of 5 gives 0.5.
            fCD -= PublicConst.fDeltaTime;
            // Once the time drops below zero, the overlay is cleared and hidden and the button
            // leaves cooldown.
            if (fCD<0)
            {
                m_aCD.fillAmount = 0;
                m_aCD.enabled = false;
                bInCD = false;
            }
            else
            {
                m_aCD.fillAmount =fCD/fAllCD;
            }                               
        }
    }

    public void InitCD(bool _bInitiative,float _fAllCD,int nID,T_UseType eType,T_SkillType eSkillType,bool bShowArrows, Sprite normalSprite)
    {
        m_bShowArrows = bShowArrows;
        bInitiative = _bInitiative;
        fCD = 0;
        fAllCD = _fAllCD;
        nSkillID = nID;
        m_eUseType = eType;
        m_aCD.enabled = false;
        // The icon is used for both the normal and pressed states, and ApllyState redraws the
        // button.
        m_aButton.normalSprite = normalSprite;
        m_aButton.pressedSprite = normalSprite;
        m_aButton.ApllyState();
        // Maps the skill type to its label. Any other type keeps the previous text.
        switch (eSkillType)
        {
            case T_SkillType.E_gongji:
                m_aText.text = "攻击";
                break;
            case T_SkillType.E_Kongzhi:
                m_aText.text = "控制";
                break;
            case T_SkillType.E_huifu:
                m_aText.text = "恢复";
                break;
            case T_SkillType.E_fangyu:
                m_aText.text = "防御";
                break;
            case T_SkillType.E_weiyi:
                m_aText.text = "位移";
                break;
        }
        // A passive skill starts with a full overlay.
        if (!bInitiative)
        {
            fCD = fAllCD;
            m_aCD.enabled = true;
            m_aCD.fillAmount = 1;
            bInCD = true;
        }
    }
    public void StartCD(float _fCD)
    {
        // The duration passed here is counted down, but the fill still divides by fAllCD.
        fCD = _fCD;
        bInCD = true;
        m_aCD.enabled = true;
        m_aCD.fillAmount = 1;
    }
}
