/*
 * Drives the combat HUD. It keeps player and boss HP and MP values and turns them into slider
 * fills. Movement from an on-screen joystick or the keyboard axes, and aim from a second joystick,
 * go out to subscribers through actions. Skill button events become commands on the command
 * manager. InitPlayerData must run first, because it stores the player values and registers every
 * joystick and button listener. Pressing a skill button that shows arrows opens the aim joystick
 * and arrow, and releasing the aim reports the direction with that skill's id. Damage numbers come
 * from a pool that refills when each number disables, and monster HP bars are tracked by id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainUIDev : UIDevBase
{
    /// <summary>
    /// Raised when aiming ends, with the last aim direction, the id of the pressed skill and true.
    /// </summary>
    public Action<Vector2, int, bool> SkillJoystick;
    /// <summary>
    /// Raised with the move direction and a flag that is true only when movement has stopped and
    /// the vector is zero.
    /// </summary>
    public Action<Vector2, bool> MoveJoystick;

    public Action OnRestCallEvent;//重启事件
    public Action<BuffDataBase> OnSelectBuffCallEvent;//Buff选择事件

    public Slider m_PlayerHP;
    public Text m_aPlayerHPText;
    public Slider m_PlayerMP;
    public Slider m_BossHP;
    public Slider m_BossMP;

    public GameObject m_aPreMoveJoy;
    public ETCJoystick joystick;

    public ETCJoystick Skilljoystick;

    public List<SkillButtonCom> m_arrAttack;

    public GameObject m_aArrows;

    public GameObject m_aVictory;
    public Text m_aVictoryText;
    public GameObject m_aDefeat;

    public Text m_aAttack;
    public Text m_aLayer;
    public Text m_aDefense;

    public GameObject m_aBossHP;


    public SelectBuffDev m_aSelectBuffDev;

    /// <summary>
    /// Pool of idle damage-number objects. A shown number is taken out and comes back through its
    /// disable event.
    /// </summary>
    public List<HurtFontTween> ltHurtFontTween;
    public string strMonsterHPPath;

    RectTransform m_aArrowsRect;
    float fpMaxHP;
    float fpCurHP;
    float fbMaxHP;
    float fbCurHP;

    float fpMaxMP;
    float fpCurMP;
    float fbMaxMP;
    float fbCurMP;

    Queue<HurtFontTween> ltShowHurtFontTween;

    /// <summary>
    /// Lookups return the first bar with a matching id. A second ShowMonsterHP for the same id adds
    /// a bar that Set and Del cannot reach until the first one is removed.
    /// </summary>
    List<MonsterHP> ltMonsterHP = new List<MonsterHP>();

    private Vector2 inputVector = new Vector2();
    private Vector2 SkillInputVector = new Vector2();
    private float m_fSkillJoystickAngle;
    /// <summary>
    /// Id of the skill whose button went down last. It is sent when aiming ends and then reset to
    /// 0.
    /// </summary>
    private int nAttackID;
    /// <summary>
    /// Target rotation for the aim arrow, which FixedUpdate eases toward.
    /// </summary>
    private Quaternion QuaArraws = Quaternion.identity;
    // Start is called before the first frame update
    void Start()
    {
        // Cached because FixedUpdate writes anchoredPosition on every tick while the arrow is
        // shown.
        m_aArrowsRect = m_aArrows.GetComponent<RectTransform>();
    }

    public void SetLayer(int nLayer)
    {
        // For example, 3 gives 第3关.
        m_aLayer.text = "第" + nLayer.ToString() + "关";
    }

    /// <summary>
    /// Call this once: each call adds the joystick and button listeners again, so they would fire
    /// twice.
    /// </summary>
    public void InitPlayerData(float _fpMaxHP, float _fpCurHP, float _fpMaxMP, float _fpCurMP)
    {
        fpMaxHP = _fpMaxHP;
        fpCurHP = _fpCurHP;

        fpMaxMP = _fpMaxMP;
        fpCurMP = _fpCurMP;




        joystick.onMove.AddListener(JoystickHandlerMoving);
        joystick.onMoveEnd.AddListener(MoveEnd);

        Skilljoystick.onMove.AddListener(SkillJoystickHandlerMoving);
        Skilljoystick.onMoveEnd.AddListener(SkillMoveEnd);
        // The aim joystick stays inactive for 0.1 s. Then aa activates it and hides its GameObject
        // until a skill press shows it.
        Skilljoystick.activated = false;
        // Invoke finds the method by its string name, so renaming aa breaks this without a compile
        // error.
        Invoke("aa",0.1f);
        for (int i = 0; i < m_arrAttack.Count; i++)
        {
            SetButtonCallBackEvent(m_arrAttack[i]);
        }

        // A buff picked in the panel comes back through SelectBuffCallBack and is passed on to
        // OnSelectBuffCallEvent.
        m_aSelectBuffDev.SelectCallBack = SelectBuffCallBack;
    }

    private void SelectBuffCallBack(BuffDataBase obj)
    {
        OnSelectBuffCallEvent?.Invoke(obj);
    }

    public void InitEnemyData(float _fbMaxHP, float _fbCurHP, float _fbMaxMP, float _fbCurMP)
    {

        fbMaxHP = _fbMaxHP;
        fbCurHP = _fbCurHP;

        fbMaxMP = _fbMaxMP;
        fbCurMP = _fbCurMP;

    }

    /// <summary>
    /// Hides both joysticks and the arrow, then opens the buff panel, which hides itself once a
    /// buff is picked.
    /// </summary>
    internal void ShowSelectBuff(List<BuffDataBase> ltBuffDataBase,int nLayer)
    {
        joystick.visible = false;
        Skilljoystick.visible = false;
        m_aArrows.SetActive(false);
        m_aSelectBuffDev.gameObject.SetActive(true);
        m_aSelectBuffDev.InitData(ltBuffDataBase, nLayer);
    }

    internal void ShowBossHP(bool bShow)
    {
        m_aBossHP.SetActive(bShow);
    }

    internal void ShowPlayerDie()
    {
        // Shows the defeat panel after a one second delay. Like every Invoke here, it depends on
        // the method's string name.
        Invoke("DoShowPlayerDie", 1.0f);
    }

    internal void ShowMonsterHP(int nID, Vector3 vPos, float fCurHP, float fMaxHP)
    {
        // Each call loads a new bar. SetMonsterHP later parents it under this HUD.
        MonsterHP aMonsterHP = Singleton<ResouceLoadManager>.Instance.LoadObj(strMonsterHPPath).GetComponent<MonsterHP>();
        aMonsterHP.nID = nID;
        ltMonsterHP.Add(aMonsterHP);

        aMonsterHP.Show(vPos,fCurHP, fMaxHP);
    }
    public void SetMonsterHP(int nID, Vector3 vPos, float fCurHP, float fMaxHP)
    {
        MonsterHP aMonsterHP = ltMonsterHP.Find(b => b.nID == nID);
        if (aMonsterHP == null)
        {
            return;
        }
        // Passing false keeps the bar's local values instead of its world position.
        aMonsterHP.transform.SetParent(this.transform, false);

        aMonsterHP.Show(vPos, fCurHP, fMaxHP);
    }

    public void DelMonsterHP(int nID)
    {
        MonsterHP aMonsterHP = ltMonsterHP.Find(b => b.nID == nID);
        if (null!=aMonsterHP)
        {
            // Destroyed through the resource manager, then removed from the list so later lookups
            // find nothing for this id.
            Singleton<ResouceLoadManager>.Instance.DestroyObj(aMonsterHP.transform);
            ltMonsterHP.Remove(aMonsterHP);
        }        
    }

    internal void DoShowPlayerDie()
    {
        // The panel's parent is enabled first, because the panel cannot show while its parent is
        // inactive. Victory is hidden so that only one result is shown.
        m_aDefeat.transform.parent.gameObject.SetActive(true);
        m_aDefeat.SetActive(true);
        m_aVictory.SetActive(false);
        Singleton<AudioManager>.Instance.PlaySound("Prefer/Sound/CombatFail");
    }

    internal void ShowPlayerVictory()
    {
        Invoke("DoShowPlayerVictory", 1.0f);
    }

    internal void DoShowPlayerVictory()
    {
        // The victory text uses the current scene's name.
        m_aVictoryText.text = "【"+PublicConst.m_aCurCopeScene.strName+"】，通关！";
        m_aVictory.transform.parent.gameObject.SetActive(true);
        m_aVictory.SetActive(true);
        m_aDefeat.SetActive(false);
        Singleton<AudioManager>.Instance.PlaySound("Prefer/Sound/CombatVictory");
    }

    private  void aa()
    {
        Skilljoystick.activated = true;
        Skilljoystick.gameObject.SetActive(false);
    }

    public void InitSkillButton(List<BaseSkill> ltSkill)
    {
        // Starts at 1, so ltSkill[0] gets no button and skill i goes to button i-1. For example, 4
        // skills fill buttons 0 to 2. m_arrAttack must hold at least Count-1 buttons.
        for (int i = 1; i < ltSkill.Count; i++)
        {
            int nSkillIndex = i - 1;
            var normalSprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(ltSkill[i].m_aSkillData.SkillIconPath);
            m_arrAttack[nSkillIndex].InitCD(ltSkill[i].m_aSkillData.m_bInitiative, ltSkill[i].m_aSkillData.m_fCD, ltSkill[i].m_nSkillId, ltSkill[i].m_aSkillData.m_eUseType, ltSkill[i].m_aSkillData.m_eSkillType, ltSkill[i].m_aSkillData.m_bShowArrows, normalSprite);
        }
    }

    /// <summary>
    /// Changing a max does not redraw its bar. The new value shows on the next matching SetPCur
    /// call.
    /// </summary>
    public void SetPMaxHP(float fValue)
    {
        fpMaxHP = fValue;
    }
    public void SetPMaxMP(float fValue)
    {
        fpMaxMP = fValue;
    }

    public void SetPCurHP(float fValue)
    {
        fpCurHP = fValue;
        // Fill is current over max: 30 of 120 gives 0.25. The text truncates, so 29.7 shows as
        // "29/120".
        m_PlayerHP.value = fpCurHP / fpMaxHP;
        m_aPlayerHPText.text = ((int)fpCurHP).ToString() + "/" + ((int)fpMaxHP).ToString();
    }
    public void SetPCurMP(float fValue)
    {
        fpCurMP = fValue;
        m_PlayerMP.value = fpCurMP / fpMaxMP;
    }
    public void SetBCurHP(float fValue)
    {
        fbCurHP = fValue;
        m_BossHP.value = fbCurHP / fbMaxHP;
    }
    public void SetBCurMP(float fValue)
    {
        fbCurMP = fValue;
        m_BossMP.value = fbCurMP / fbMaxMP;
    }

    public void StartCD(int nID,float fCD)
    {
        // An id with no matching button is ignored.
        SkillButtonCom aSkillButtonCom = GetSkillButtonCom(nID);
        if (null!= aSkillButtonCom)
        {
            aSkillButtonCom.StartCD(fCD);
        }
    }

    public void SetAttack(float fValue)
    {
        m_aAttack.text = fValue.ToString();
    }
    public void SetDefense(float fValue)
    {
        m_aDefense.text = fValue.ToString();
    }
    public void OnRestButton()
    {
        // Hides the shared results container, which is the parent of the victory panel, before
        // raising the restart event.
        m_aVictory.transform.parent.gameObject.SetActive(false);
        OnRestCallEvent?.Invoke();
    }


    public  void ShowHurtValue( Vector3 vPos,float fValue,string strDes,int nType=0)
    {
        // If the pool is empty, no number is shown for this hit.
        HurtFontTween aHurtFontTween = GetHurtFontTween();
        if (null!= aHurtFontTween)
        {
            // Sets the handler that returns the object to the pool once it turns itself off.
            aHurtFontTween.OnDisableEvent = OnHurtFontTweenDisableEvent;
            aHurtFontTween.gameObject.SetActive(true);
            aHurtFontTween.Show(vPos, fValue,nType,strDes);
        }
    }

    private void OnHurtFontTweenDisableEvent(HurtFontTween obj)
    {
        ltHurtFontTween.Add(obj);
    }

    private HurtFontTween GetHurtFontTween()
    {
        if (ltHurtFontTween.Count > 0)
        {
            // Takes the first pooled entry. Returns null when the pool is empty.
            HurtFontTween aHurtFontTween = ltHurtFontTween[0];
            ltHurtFontTween.Remove(aHurtFontTween);
            return aHurtFontTween;
        }
        return null;
    }

    private void JoystickHandlerMoving(Vector2 vDir)
    {
          inputVector = vDir;
          MoveJoystick?.Invoke(inputVector, false);
    }

    private void MoveEnd()
    {
        inputVector = Vector2.zero;
        MoveJoystick?.Invoke(inputVector, true);
    }
    void FixedUpdate()
    {


        // The placeholder object is visible only while the touch joystick is hidden.
        m_aPreMoveJoy.SetActive(!joystick.visible);
        if (m_aArrows.activeInHierarchy)
        {
            // Keeps the arrow on the player: the world position becomes a canvas point every tick.
            // In FixedUpdate, Time.deltaTime is the fixed step, so at 0.02 the arrow covers 20% of
            // its remaining angle per tick.
            Vector3 vPos = Singleton<PlayerManager>.Instance.PlayerControlCom.transform.position;
            m_aArrowsRect.anchoredPosition = Singleton<UIManager>.Instance.WorldToLocalPointInRectangle(vPos);

            m_aArrows.transform.rotation = Quaternion.Slerp(m_aArrows.transform.rotation, QuaArraws, Time.deltaTime * 10f);
        }

        if (!joystick.visible)
        {
           
            // Keyboard fallback, used only while the joystick is hidden. Zero input raises the
            // stop event and returns, and this repeats on every idle tick.
            float horz = Input.GetAxis("Horizontal");
            float vert = Input.GetAxis("Vertical");
            inputVector = new Vector2(horz, vert);


            if (inputVector == Vector2.zero)
            {
                MoveJoystick?.Invoke(inputVector, true);
                return;
            }
            MoveJoystick?.Invoke(inputVector, false);
        }

    }

    private void SkillJoystickHandlerMoving(Vector2 vDir)
    {
        SkillInputVector = vDir;
        // Signed angle in degrees, positive counterclockwise. If PublicConst.Right is (1,0), an
        // aim of (0,1) gives 90.
        m_fSkillJoystickAngle = Vector2.SignedAngle(PublicConst.Right, SkillInputVector);
        QuaArraws = Quaternion.Euler(0, 0, m_fSkillJoystickAngle);
    }

    private void SkillMoveEnd()
    {
        // Hides the aim controls, reports the final aim with the pressed skill id, then clears
        // both values so the next press starts fresh.
        Skilljoystick.gameObject.SetActive(false);
        m_aArrows.SetActive(false);
        SkillJoystick?.Invoke(SkillInputVector, nAttackID,true);

        SkillInputVector = Vector2.zero;
        nAttackID = 0;
    }

    private void AttackUp(int nID)
    {
    }
    private void AttackPressedValue(int nID, float fPressedTime)
    {
        // Queues the button's hold time together with the skill id.
        Cmd_AttackPressedValue cmd = new Cmd_AttackPressedValue();
        cmd.nAttackIndex = nID;
        cmd.fPressedTime = fPressedTime;
        Singleton<CommandManager>.Instance.VQueueCommand(cmd);
    }

    private void AttackPressed(int nID)
    {
        Cmd_AttackPressed cmd = new Cmd_AttackPressed();
        cmd.nAttackIndex = nID;
        Singleton<CommandManager>.Instance.VQueueCommand(cmd);
    }

    private void AttackDown(int nID)
    {
        // Stores the id so that SkillMoveEnd can report which skill was aimed.
        nAttackID = nID;
        SkillButtonCom aSkillButtonCom=GetSkillButtonCom(nID);
        Cmd_AttackDown cmd = new Cmd_AttackDown();
        cmd.nAttackIndex = nID;
        Singleton<CommandManager>.Instance.VTriggerCommand(cmd);
        // The aim joystick and arrow open only for buttons set to show arrows, and only while the
        // player has a current skill.
        if (aSkillButtonCom.m_bShowArrows)
        {
            if (Singleton<PlayerManager>.Instance.PlayerControlCom.m_aCurSkill!=null)
            {
                Skilljoystick.gameObject.SetActive(true);
                // Moves the aim joystick onto the pressed button so the drag starts at the thumb.
                Skilljoystick.gameObject.transform.position= aSkillButtonCom.transform.position;
                Skilljoystick.visible = true;
                m_aArrows.SetActive(true);
                Vector3 vPos = Camera.main.WorldToScreenPoint(Singleton<PlayerManager>.Instance.PlayerControlCom.transform.position);
                m_aArrows.transform.position = vPos;

                m_aArrows.transform.rotation = Quaternion.Euler(0, 0, Singleton<PlayerManager>.Instance.PlayerControlCom.m_aCurSkill.fStartAngle);

                // Sets the target to the start angle so that FixedUpdate does not ease the arrow
                // back to an older aim.
                QuaArraws = m_aArrows.transform.rotation;
           }
        }
    }


    void SetButtonCallBackEvent( SkillButtonCom aSkillButton)
    {
        // Each lambda reads nSkillID when the event fires. Ids set later by InitSkillButton are
        // therefore still the ones sent.
        aSkillButton.m_aButton.onDown.AddListener(() => AttackDown(aSkillButton.nSkillID));
        aSkillButton.m_aButton.onPressed.AddListener(() => AttackPressed(aSkillButton.nSkillID));
        aSkillButton.m_aButton.onPressedValue.AddListener((fPressedTime) => AttackPressedValue(aSkillButton.nSkillID, fPressedTime));
        aSkillButton.m_aButton.onUp.AddListener(() => AttackUp(aSkillButton.nSkillID));

    }

    SkillButtonCom GetSkillButtonCom(int nID)
    {
        // Returns the first button with this skill id, or null if there is none.
        return m_arrAttack.Find(a => a.nSkillID == nID);
    }


}
