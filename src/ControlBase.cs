/*
 * Provides the shared runtime behaviour of a battle character: per-frame ticking, buffs, skills,
 * damage exchange and wall-aware movement. Update calls Tick every frame, which advances buffs,
 * fires a once-per-second regeneration step and counts down skill cooldowns. Damage flows from the
 * attacker's HurtCharacter, which rolls dodge, headshot, crit and instant kill, into the target's
 * BeHurt and SubHP, where death-saving buffs are checked. Buffs enter through AddBuff, which
 * spawns their effect, applies the start amount and subscribes to later step events. Stats live in
 * m_aPlayerData, which Init does not assign and Release clears; the buff, skill and damage methods
 * dereference it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ControlBase : MonoBehaviour {
    public int nID;
    public float Miaosha;

    public int MoveSpeed = 1;
    public int AttackSpeed = 10;
    public int MaxHP = 100;
    public int MaxMP = 100;
    public int PhysicsDefense = 100;
    public int AttackValue = 100;
    public float RevertHP = 0.1f;
    public float RevertMP = 0.1f;
    public float Dodge = 0.01f;

    public float fAttackDis = 3f;
    public float fViewDis = 6f;

    /// <summary>
    /// Velocity in world units per second; Move scales it by the frame time and does nothing on
    /// frames where it is zero.
    /// </summary>
    [HideInInspector]
    public Vector2 MoveVector {
        get { return m_vMoveVector; }
        set { m_vMoveVector = value; }
    }
    public T_PlayerType m_PlayerType;
    public T_Camp m_eCamp;
    /// <summary>
    /// Fallback attach point returned by GetEffectPoint for any other type; AddBuff spawns buff
    /// effects only when this is set.
    /// </summary>
    public GameObject m_aEffectParent;
    public GameObject m_aEffectCenterRot;
    public GameObject m_aEffectCenter;
    public GameObject m_aEffectTop;

    [HideInInspector]
    public bool bIsBoss;
    [HideInInspector]
    public bool bEnemyWave;

    /// <summary>
    /// Runtime stats and buff list. Tick and SecondTick skip buff and regeneration work while it is
    /// null, but movement checks, buffs, skills and damage expect it to be assigned.
    /// </summary>
    [HideInInspector]
    public BaseData m_aPlayerData;
    /// <summary>
    /// Skill currently executing, set by UseSkill and cleared by SkillEnd; while set, bCanMove asks
    /// it whether movement is allowed.
    /// </summary>
    public BaseSkill m_aCurSkill;
    public List<BaseSkill> m_ltSkill = new List<BaseSkill>();

    [HideInInspector]
    public CharacterRenderer aCharacterRenderer;
    [HideInInspector]
    public ShowHurtRed aShowHurtRed;

    [HideInInspector]
    public Rigidbody2D rbody;
    [HideInInspector]
    public Vector2 inputVector;
    [HideInInspector]
    public Vector2 LastInputVector;

    // 碰撞盒半径（单位：Unity 世界单位）
    public float fPlayerR = 0.5f;
    // 是否开启沿墙滑动（刮墙弹跳）：true = 撞墙后沿表面滑动，false = 直接贴墙截停
    public bool bGlissade = true;

    private Vector2 m_vMoveVector;
    protected bool m_bDie;
    /// <summary>
    /// Accumulates frame time; Tick subtracts one second each time it reaches 1, so fractions carry
    /// over, e.g. 0.98 + 0.05 fires SecondTick and leaves 0.03.
    /// </summary>
    private float fSecondTime;

    public bool bDie => m_bDie;
    /// <summary>
    /// Gives the character a fresh ID, caches the Rigidbody2D and child renderer components, clears
    /// the death flag and registers listeners through the overridable hook.
    /// </summary>
    public virtual void Init() {
        nID = MyTools.GetGeneralID();
        this.rbody = this.GetComponent<Rigidbody2D>();
        aCharacterRenderer = GetComponentInChildren<CharacterRenderer>();
        aShowHurtRed = GetComponentInChildren<ShowHurtRed>();
        m_bDie = false;
        this.AddListener();
    }

    /// <summary>
    /// Runs every frame whether or not bCanTick holds, stepping with PublicConst.fDeltaTime rather
    /// than Time.deltaTime.
    /// </summary>
    public void Update() {
        Tick(PublicConst.fDeltaTime);
    }

    protected virtual void Tick(float fdeltaTime) {
        if (m_aPlayerData != null) {
            m_aPlayerData.TickBuff(fdeltaTime);
        }
        fSecondTime += fdeltaTime;
        // At most one SecondTick fires per frame even if more than a second has accumulated; the
        // rest stays in fSecondTime.
        if (fSecondTime >= 1) {
            fSecondTime -= 1;
            SecondTick();
        }
        foreach (BaseSkill aSkill in m_ltSkill) {
            aSkill.TickCD(fdeltaTime);
        }
    }

    /// <summary>
    /// Regeneration is a fraction of the maximum per second, truncated to int: CurRevertHPSpeed 0.1
    /// with CurMaxHP 250 heals 25, and any result below 1 heals nothing.
    /// </summary>
    protected virtual void SecondTick() {
        if (m_aPlayerData != null) {
            m_aPlayerData.SecondTick();
            float fHPValue = m_aPlayerData.CurRevertHPSpeed * m_aPlayerData.CurMaxHP;
            this.AddHP((int)fHPValue);
            float fMPValue = m_aPlayerData.CurRevertMPSpeed * m_aPlayerData.CurMaxMP;
            this.AddMP((int)fMPValue);
        }
    }

    /// <summary>
    /// Removes listeners, skills and the effect children under the three attach points, then marks
    /// the character dead and drops its data, so later ticks skip buff work and DelBuff returns at
    /// once.
    /// </summary>
    public virtual void Release() {
        RemoveListener();
        m_ltSkill.Clear();
        DelChild(m_aEffectCenterRot);
        DelChild(m_aEffectCenter);
        DelChild(m_aEffectTop);
        m_bDie = true;
        m_aPlayerData = null;
    }

    private void DelChild(GameObject parent) {
        if (null == parent) {
            return;
        }
        for (int i = 0, len = parent.transform.childCount; i < len; i++) {
            Transform child = parent.transform.GetChild(i);
            Singleton<ResouceLoadManager>.Instance.DestroyObj(child);
        }
    }

    protected virtual void AddListener() {
    }

    protected virtual void RemoveListener() {
    }

    public virtual void Die() {
        m_bDie = true;
    }

    public Vector2 GetPos() {
        return new Vector2(this.transform.position.x, this.transform.position.y);
    }

    public void SetPos(Vector2 vPos) {
        this.transform.position = new Vector3(vPos.x, vPos.y, this.transform.position.z);
    }

    /// <summary>
    /// Any positive current (non-base) stun value blocks movement, as does a running skill whose
    /// CanMove returns false.
    /// </summary>
    public bool bCanMove() {
        if (m_aPlayerData.GetBaseOrCurAttributeByType(T_BaseCharacterAttribute.E_Stun, false) > 0) {
            return false;
        }
        if (null != m_aCurSkill && !m_aCurSkill.CanMove()) {
            return false;
        }
        return true;
    }

    public bool bCanAttack() {
        if (m_aPlayerData.GetBaseOrCurAttributeByType(T_BaseCharacterAttribute.E_Stun, false) > 0) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Per-character logic should run only after the game has started and while this character is
    /// alive.
    /// </summary>
    public bool bCanTick() {
        if (!PublicConst.bGameStart) {
            return false;
        }
        if (m_bDie) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Maps an attach-point type to its object; values without a case fall back to m_aEffectParent,
    /// and a slot left unset in the inspector yields null.
    /// </summary>
    public GameObject GetEffectPoint(T_EffectPoint eType) {
        switch (eType) {
            case T_EffectPoint.E_CenterRot: {
                    return m_aEffectCenterRot;
                }
            case T_EffectPoint.E_Center: {
                    return m_aEffectCenter;
                }
            case T_EffectPoint.E_Top: {
                    return m_aEffectTop;
                }
        }
        return m_aEffectParent;
    }

    /// <summary>
    /// Order matters: the buff is registered, its effect spawned, the start amount applied,
    /// OnEffectEvent hooked so later steps reach OnBuffEffectEvent, and finally the changed
    /// attribute's temporary total is recalculated.
    /// </summary>
    public virtual void AddBuff(BaseBuff aBaseBuff) {
        m_aPlayerData.AddBuff(aBaseBuff);
        // The effect is parented with worldPositionStays false and its local position and rotation
        // are zeroed so it sits exactly on the attach point.
        if (null != m_aEffectParent && !string.IsNullOrEmpty(aBaseBuff.m_aBuffData.EffectPath)) {
            aBaseBuff.m_aEffectObj = Singleton<ResouceLoadManager>.Instance.LoadObj(aBaseBuff.m_aBuffData.EffectPath);
            GameObject parent = GetEffectPoint(aBaseBuff.m_aBuffData.m_eEffectPoint);
            aBaseBuff.m_aEffectObj.transform.SetParent(parent.transform, false);
            aBaseBuff.m_aEffectObj.transform.localPosition = Vector3.zero;
            aBaseBuff.m_aEffectObj.transform.localRotation = Quaternion.identity;
        }
        StartBuff(aBaseBuff);
        aBaseBuff.OnEffectEvent = OnBuffEffectEvent;
        m_aPlayerData.CalculateTempAttributeByType(aBaseBuff.m_aBuffData.m_eBaseCharacterAttribute);
    }

    /// <summary>
    /// Each effect event applies one step amount (m_fStepValue, not the start value) and then
    /// recalculates the affected attribute's temporary total.
    /// </summary>
    protected void OnBuffEffectEvent(int nId, BaseBuff aBaseBuff) {
        this.CalculateBuffAttribute(aBaseBuff, false);
        m_aPlayerData.CalculateTempAttributeByType(aBaseBuff.m_aBuffData.m_eBaseCharacterAttribute);
    }

    /// <summary>
    /// The amount is scaled by the depend attribute, read as base or current per the buff; e.g.
    /// depend value 200 with m_fValue 0.1 gives 20. Base-attribute buffs take effect at once: HP
    /// heals or goes through BuffSubHP, other attributes add to their base value, and a MaxHP
    /// change also rescales current HP. Temporary buffs only accumulate into m_fCurValue.
    /// </summary>
    private void CalculateBuffAttribute(BaseBuff aBaseBuff, bool bStart) {
        float fValue = aBaseBuff.m_aBuffData.m_fValue;
        if (!bStart) {
            fValue = aBaseBuff.m_aBuffData.m_fStepValue;
        }

        float fDependAttribute = 1f;
        if (aBaseBuff.m_aBuffData.m_eDependCharacterAttribute != T_BaseCharacterAttribute.E_None) {
            fDependAttribute = m_aPlayerData.GetBaseOrCurAttributeByType(aBaseBuff.m_aBuffData.m_eDependCharacterAttribute, aBaseBuff.bDependBaseAttribute());
        }
        float fTempValue = fDependAttribute * fValue;
        if (aBaseBuff.bChangeBaseAttribute()) {
            // The current value read before the change, passed to MaxHpChange as the old maximum.
            float fOldValue = m_aPlayerData.GetBaseOrCurAttributeByType(aBaseBuff.m_aBuffData.m_eBaseCharacterAttribute, false);
            if (aBaseBuff.m_aBuffData.m_eBaseCharacterAttribute == T_BaseCharacterAttribute.E_HP) {
                if (fTempValue > 0) {
                    this.AddHP((int)fTempValue);
                }
                else if (fTempValue < 0) {
                    // Truncation happens before negation, so -12.7 becomes 12 damage.
                    this.BuffSubHP(-(int)fTempValue);
                }
            }
            else {
                m_aPlayerData.AddAttributeByType(aBaseBuff.m_aBuffData.m_eBaseCharacterAttribute, fTempValue, true);
            }
            if (aBaseBuff.m_aBuffData.m_eBaseCharacterAttribute == T_BaseCharacterAttribute.E_MaxHP) {
                MaxHpChange(fTempValue, fOldValue);
            }
        }
        else {
            //临时属性改变
            if (aBaseBuff.m_aBuffData.m_bImmediately) {
                aBaseBuff.m_fCurValue += fTempValue;
            }
            else {
                aBaseBuff.m_fCurValue += fValue;
            }

        }
    }

    /// <summary>
    /// Buff damage loses flat current defense, then the E_CutHurtValue fraction: 50 damage, defense
    /// 10 and cut 0.2 give (50-10)*0.8 = 32. When defense exceeds the damage, the result is
    /// negative and SubHP only runs the be-hurt buff tick.
    /// </summary>
    private void BuffSubHP(int nValue) {
        int nSubValue = nValue - (int)m_aPlayerData.CurDefense;
        nSubValue = (int)(nSubValue * (1 - m_aPlayerData.GetBaseOrCurAttributeByType(T_BaseCharacterAttribute.E_CutHurtValue, false)));

        this.SubHP(nSubValue);
    }

    /// <summary>
    /// Scales current HP by the relative change of the maximum: adding 50 to a maximum of 200 with
    /// 120 current HP adds 50/200*120 = 30 HP, and a negative change removes HP in the same
    /// proportion.
    /// </summary>
    public void MaxHpChange(float fTempValue, float fBaseValue) {
        float fMV = fTempValue / fBaseValue;
        fMV *= m_aPlayerData.CurHP;
        if (fMV < 0) {
            this.SubHP(-(int)fMV);
        }
        else {
            this.AddHP((int)fMV);
        }
    }

    /// <summary>
    /// Applies the start amount, then resets the movement velocity to zero when bCanMove still
    /// holds.
    /// </summary>
    public virtual void StartBuff(BaseBuff aBaseBuff) {
        //移动需要检测状态
        this.CalculateBuffAttribute(aBaseBuff, true);
        if (bCanMove()) {
            this.MoveVector = Vector2.zero;
        }
    }

    /// <summary>
    /// Ignored once dead or released. Removes the buff from the data and destroys its effect,
    /// nulling the reference so a later call does not destroy it again.
    /// </summary>
    public virtual void DelBuff(BaseBuff aBaseBuff) {
        if (this.bDie || m_aPlayerData == null) {
            return;
        }
        m_aPlayerData.DelBuff(aBaseBuff);
        if (null != aBaseBuff.m_aEffectObj) {
            Singleton<ResouceLoadManager>.Instance.DestroyObj(aBaseBuff.m_aEffectObj.transform);
            aBaseBuff.m_aEffectObj = null;
        }
    }

    /// <summary>
    /// Expects obj to carry a BulletBase and passes it this character's camp, type, itself and the
    /// target.
    /// </summary>
    public virtual void FreeBullet(ControlBase enemy, int nSkillID, GameObject obj, int nHurtValue, float fStartAngle) {
        var bullet = obj.GetComponent<BulletBase>();
        bullet.Init(nSkillID, nHurtValue, fStartAngle, this.m_eCamp, this.m_PlayerType, this, enemy);
    }

    /// <summary>
    /// Clears the running skill, then runs the data's per-attack buff tick once for the finished
    /// skill.
    /// </summary>
    public virtual void SkillEnd() {
        m_aCurSkill = null;
        m_aPlayerData.BuffAttackTick();
    }

    /// <summary>
    /// Starts only when the skill is off cooldown and current MP covers the cost; MP is paid before
    /// Start. Otherwise only a log line is written.
    /// </summary>
    public virtual void UseSkill(BaseSkill aSkill, Vector2 vAngle, ControlBase enemy, Vector3 vSkillPos) {
        if (!aSkill.InCD() && aSkill.m_nMagicCost <= m_aPlayerData.CurMP) {
            m_aPlayerData.CurMP -= aSkill.m_nMagicCost;
            m_aCurSkill = aSkill;
            m_aCurSkill.Start(enemy, vAngle, vSkillPos);
        }
        else {
            Debug.Log("aSkill.InCD = " + aSkill.m_fCurCD + "  m_aPlayerData.CurMP =  " + m_aPlayerData.CurMP);
        }
    }

    /// <summary>
    /// Rebuilds the runtime skills from m_ltSkillData, skipping null entries; each gets a fresh ID,
    /// which HurtCharacter resolves via GetSkillById, while GetSkillBySN matches the design nSN.
    /// </summary>
    protected void InitSkill() {
        m_ltSkill.Clear();
        foreach (var item in m_aPlayerData.m_ltSkillData) {
            if (item == null) {
                continue;
            }
            BaseSkill aBaseSkill = new BaseSkill();
            aBaseSkill.m_nSkillId = MyTools.GetGeneralID();
            aBaseSkill.Init(item, this);
            m_ltSkill.Add(aBaseSkill);
        }
    }

    public BaseSkill GetSkillById(int nID) {
        return m_ltSkill.Find(a => a.m_nSkillId == nID);
    }

    public BaseSkill GetSkillBySN(int nSN) {
        return m_ltSkill.Find(a => a.m_aSkillData.nSN == nSN);
    }

    /// <summary>
    /// Returns null for an index at or past Count.
    /// </summary>
    public BaseSkill GetSkillByIndex(int nIndex) {
        if (m_ltSkill.Count > nIndex) {
            return m_ltSkill[nIndex];
        }
        return null;
    }

    //技能自动触发
    protected virtual void AutoSkillUpdate(float deltaTime) {
    }

    /// <summary>
    /// Called on the attacker with the target. Checks run in order: an invincible target takes
    /// nothing, a dodge roll against CurDodge gives a miss, a dead attacker deals raw damage,
    /// otherwise the skill multiplier, headshot roll, defense, crit, minimum of 1, instant-kill
    /// roll, BeHurt, lifesteal and the hurt tick. The returned flags tell the caller which outcome
    /// happened.
    /// </summary>
    public virtual HurtAgs HurtCharacter(int nSkillID, int nHurtValue, ControlBase aControlBase) {
        HurtAgs aHurtAgs = new HurtAgs();
        // A missing or dead target returns empty flags and nothing happens.
        if (null == aControlBase || aControlBase.bDie) {
            return aHurtAgs;
        }
        if (aControlBase.m_aPlayerData.Invincible) {
            aHurtAgs.bWudi = true;
            aControlBase.BeHurt(0, aHurtAgs, null);
            return aHurtAgs;
        }
        float fdodge = aControlBase.m_aPlayerData.CurDodge;
        float fRandom = UnityEngine.Random.Range(0f, 1f);
        if (fdodge > fRandom) {
            aHurtAgs.bMiss = true;
            aControlBase.BeHurt(0, aHurtAgs, null);
            return aHurtAgs;
        }
        int nTempValue = nHurtValue;
        // A dead attacker's damage skips defense, crit and extra buffs.
        if (bDie) {
            aControlBase.BeHurt(nTempValue, aHurtAgs, null);
            return aHurtAgs;
        }

        BaseSkill aBaseSkill = this.GetSkillById(nSkillID);
        BuffDataBase[] arrOtherBaseBuff = null;
        if (aBaseSkill != null) {
            // The damage is multiplied only when the target currently has a positive value in the
            // chosen attribute, e.g. 100 x 1.5 = 150.
            if (aBaseSkill.m_aSkillData.m_bHurtDependPerpetual) {
                if (aControlBase.m_aPlayerData.GetBaseOrCurAttributeByType(aBaseSkill.m_aSkillData.m_eHurtDependCharacterAttribute, false) > 0) {
                    nTempValue = (int)(nTempValue * aBaseSkill.m_aSkillData.m_fHurtDependValue);
                }
            }

            arrOtherBaseBuff = aBaseSkill.m_aSkillData.arrOtherBaseBuff;
        }
        // E_Baotou is a chance; on success the buff asset at BaotouBuffPath joins the extra buffs
        // passed to the target.
        float fTouNao = m_aPlayerData.GetBaseOrCurAttributeByType(T_BaseCharacterAttribute.E_Baotou, false);
        fRandom = UnityEngine.Random.Range(0f, 1f);
        if (fTouNao > fRandom) {
            var aBaotouBuffDataBase = Singleton<ResouceLoadManager>.Instance.LoadNoInstance<BuffDataBase>(PublicConst.BaotouBuffPath);
            if (arrOtherBaseBuff == null) {
                arrOtherBaseBuff = new BuffDataBase[1];

            }
            else {
                // Array.Resize allocates a new array, so the skill data's own array is left
                // unchanged.
                Array.Resize(ref arrOtherBaseBuff, arrOtherBaseBuff.Length + 1);
            }
            arrOtherBaseBuff[arrOtherBaseBuff.Length - 1] = aBaotouBuffDataBase;
        }

        // Defense comes off before crit: 100 damage, defense 30 and crit value 1.5 give
        // (100-30)*2*1.5 = 210.
        nTempValue = nTempValue - (int)aControlBase.m_aPlayerData.CurDefense;
        float fCrit = m_aPlayerData.GetBaseOrCurAttributeByType(T_BaseCharacterAttribute.E_Crit, false);

        fRandom = UnityEngine.Random.Range(0f, 1f);
        bool bCrit = fRandom <= fCrit;
        if (bCrit) {
            float fCritValue = m_aPlayerData.GetBaseOrCurAttributeByType(T_BaseCharacterAttribute.E_CritValue, false);
            nTempValue = (int)(nTempValue * 2 * fCritValue);
            aHurtAgs.bCrit = bCrit;
        }

        // Any result at or below zero is raised to 1 before the target's E_CutHurtValue reduction
        // in BeHurt.
        if (nTempValue <= 0) {
            nTempValue = 1;
        }

        // An instant kill replaces the damage with the target's whole current HP, and BeHurt then
        // sets HP to 0 directly without passing through SubHP's death-saving checks.
        float fMiaosha = m_aPlayerData.CurMiaosha;
        fRandom = UnityEngine.Random.Range(0f, 1f);
        if (fMiaosha > fRandom) {
            nTempValue = (int)aControlBase.m_aPlayerData.CurHP;
            aHurtAgs.bMiaoSha = true;
        }
        aControlBase.BeHurt(nTempValue, aHurtAgs, arrOtherBaseBuff);

        // Lifesteal uses the damage before the target's cut reduction: 0.1 of 210 heals 21.
        float fSuckBlood = m_aPlayerData.GetBaseOrCurAttributeByType(T_BaseCharacterAttribute.E_SuckBlood, false);
        if (fSuckBlood > 0) {
            this.AddHP((int)(fSuckBlood * nTempValue));
        }
        m_aPlayerData.BuffActiveHurTick();
        return aHurtAgs;
    }

    private void BeHurtDie() {
        m_aPlayerData.CurHP = 0;
        this.Die();
    }

    /// <summary>
    /// Instant kill, miss and invincible outcomes only queue a text popup and return, so extra
    /// buffs are not applied on them. Otherwise extra buffs are added first, damage is then reduced
    /// and applied through SubHP, and the hurt flash plays.
    /// </summary>
    public void BeHurt(int nDamageValue, HurtAgs aHurtAgs, BuffDataBase[] arrOtherBaseBuff) {
        Cmd_ShowHurtValue aCmd = new Cmd_ShowHurtValue();
        if (aHurtAgs.bMiaoSha) {
            this.BeHurtDie();
            aCmd.nType = Cmd_ShowHurtValue.HurtType.E_Spe;
            aCmd.fValue = nDamageValue;
            aCmd.vPos = this.transform.position;
            aCmd.strDes = "Bingo";
            Singleton<CommandManager>.Instance.VQueueCommand(aCmd);
            return;
        }
        if (aHurtAgs.bMiss) {
            aCmd.nType = Cmd_ShowHurtValue.HurtType.E_Spe;
            aCmd.fValue = nDamageValue;
            aCmd.vPos = this.transform.position;
            aCmd.strDes = "Miss";
            Singleton<CommandManager>.Instance.VQueueCommand(aCmd);
            return;
        }
        if (aHurtAgs.bWudi) {
            aCmd.nType = Cmd_ShowHurtValue.HurtType.E_Spe;
            aCmd.fValue = nDamageValue;
            aCmd.vPos = this.transform.position;
            aCmd.strDes = "无敌";
            Singleton<CommandManager>.Instance.VQueueCommand(aCmd);
            return;
        }
        if (arrOtherBaseBuff != null) {
            for (int i = 0; i < arrOtherBaseBuff.Length; i++) {
                BaseBuff aBaseBuff = new BaseBuff(arrOtherBaseBuff[i]);
                this.AddBuff(aBaseBuff);
            }
        }
        // E.g. 210 damage with cut 0.25 becomes 157 after truncation.
        nDamageValue = (int)(nDamageValue * (1 - m_aPlayerData.GetBaseOrCurAttributeByType(T_BaseCharacterAttribute.E_CutHurtValue, false)));
        this.SubHP(nDamageValue, aHurtAgs.bCrit);
        if (null != aShowHurtRed) {
            aShowHurtRed.Show();
        }
    }

    /// <summary>
    /// A negative amount deals no damage but still runs the be-hurt buff tick. Otherwise a popup is
    /// queued and HP lowered; at 0 or below, a 免死金牌 buff restores the previous HP and adds the buff
    /// from WudiBuffPath, a 复活甲 buff adds the buff from FuhuoBuffPath, and without either the
    /// character dies. The saving buff used is removed through DelBuff.
    /// </summary>
    public void SubHP(int nValue, bool bCrit = false) {
        if (m_aPlayerData.Invincible) {
            return;
        }
        if (nValue < 0) {
            m_aPlayerData.BuffBeHurTick();
            return;
        }
        Cmd_ShowHurtValue aCmd = new Cmd_ShowHurtValue();
        aCmd.nType = bCrit ? Cmd_ShowHurtValue.HurtType.E_Crit : Cmd_ShowHurtValue.HurtType.E_Normal;
        aCmd.fValue = nValue;
        aCmd.vPos = this.transform.position;
        Singleton<CommandManager>.Instance.VQueueCommand(aCmd);

        float fOldValue = m_aPlayerData.CurHP;
        m_aPlayerData.CurHP -= nValue;
        if (m_aPlayerData.CurHP <= 0) {
            float fMiansiValue = m_aPlayerData.GetBaseOrCurAttributeByType(T_BaseCharacterAttribute.E_Miansijingpai, false);
            float fFuhuoValue = m_aPlayerData.GetBaseOrCurAttributeByType(T_BaseCharacterAttribute.E_Fuhuo, false);
            if (fMiansiValue > 0) {
                m_aPlayerData.CurHP = fOldValue;
                BaseBuff aBaseBuff = new BaseBuff(Singleton<ResouceLoadManager>.Instance.LoadNoInstance<BuffDataBase>(PublicConst.WudiBuffPath));
                this.AddBuff(aBaseBuff);

                this.DelBuff(m_aPlayerData.GetBuffByBuffAttribute(T_BaseCharacterAttribute.E_Miansijingpai));

                Cmd_ShowHurtValue aSpeCmd = new Cmd_ShowHurtValue();
                aSpeCmd.nType = Cmd_ShowHurtValue.HurtType.E_Spe;
                aSpeCmd.fValue = nValue;
                aSpeCmd.vPos = this.transform.position;
                aSpeCmd.strDes = "免死金牌";
                Singleton<CommandManager>.Instance.VQueueCommand(aSpeCmd);
            }
            else if (fFuhuoValue > 0) {
                BaseBuff aBaseBuff = new BaseBuff(Singleton<ResouceLoadManager>.Instance.LoadNoInstance<BuffDataBase>(PublicConst.FuhuoBuffPath));
                this.AddBuff(aBaseBuff);
                this.DelBuff(m_aPlayerData.GetBuffByBuffAttribute(T_BaseCharacterAttribute.E_Fuhuo));

                Cmd_ShowHurtValue aSpeCmd = new Cmd_ShowHurtValue();
                aSpeCmd.nType = Cmd_ShowHurtValue.HurtType.E_Spe;
                aSpeCmd.fValue = nValue;
                aSpeCmd.vPos = this.transform.position;
                aSpeCmd.strDes = "复活甲";
                Singleton<CommandManager>.Instance.VQueueCommand(aSpeCmd);
            }
            else {
                m_aPlayerData.CurHP = 0;
                this.Die();
                return;
            }
        }
        if (m_aPlayerData.CurHP > m_aPlayerData.CurMaxHP) {
            m_aPlayerData.CurHP = m_aPlayerData.CurMaxHP;
        }
        float fPercent = nValue / m_aPlayerData.CurMaxHP;
        m_aPlayerData.AddAttributeByType(T_BaseCharacterAttribute.E_AllHurtPercentValue, fPercent, false);
        // E_HurtValue holds this hit only while BuffBeHurTick runs and is reset to 0 afterwards,
        // so buffs reading it see just the current hit.
        m_aPlayerData.SetTempAttributeByType(T_BaseCharacterAttribute.E_HurtValue, nValue);
        m_aPlayerData.AddAttributeByType(T_BaseCharacterAttribute.E_AllHurtValue, nValue, false);
        m_aPlayerData.BuffBeHurTick();
        m_aPlayerData.SetTempAttributeByType(T_BaseCharacterAttribute.E_HurtValue, 0);
    }

    /// <summary>
    /// Clamps at the maximum. A popup appears only for player characters and only when HP actually
    /// rose, and it shows the requested amount rather than the clamped gain.
    /// </summary>
    public void AddHP(int nValue) {
        int oldValue = (int)m_aPlayerData.CurHP;
        m_aPlayerData.CurHP += nValue;
        if (m_aPlayerData.CurHP >= m_aPlayerData.CurMaxHP) {
            m_aPlayerData.CurHP = m_aPlayerData.CurMaxHP;
        }
        int offset = (int)m_aPlayerData.CurHP - oldValue;
        if (offset > 0 && m_PlayerType == T_PlayerType.Player) {
            Cmd_ShowHurtValue aCmd = new Cmd_ShowHurtValue();
            aCmd.nType = Cmd_ShowHurtValue.HurtType.E_Add;
            aCmd.fValue = nValue;
            aCmd.vPos = this.transform.position;
            Singleton<CommandManager>.Instance.VQueueCommand(aCmd);
        }
    }

    public void AddMP(int nValue) {
        m_aPlayerData.CurMP += nValue;
        if (m_aPlayerData.CurMP >= m_aPlayerData.CurMaxMP) {
            m_aPlayerData.CurMP = m_aPlayerData.CurMaxMP;
        }
    }

    public virtual void Move(float fTime) {
        // ── 每帧运动学流水（必须保持顺序）──
        // 1. 读速度，跳过零速帧
        Vector2 movement = MoveVector;
        if (movement == Vector2.zero) return;

        // 2. 先旋转（view 平滑朝向移动方向）
        SetEffectParentRotation(movement, fTime);

        // 3. 算本帧位移，得到目标坐标
        movement *= fTime;
        Vector2 targetPos = GetPos() + movement;

        // 4. SDF 查询目标坐标到墙面距离
        NodeItem nearestNode = null;
        float sdfDist = Singleton<MapManager>.Instance.SDFStatic(targetPos, out nearestNode);

        // 5. 若进入碰撞盒（sdfDist < fPlayerR），启动逃逸
        if (sdfDist < fPlayerR) {
            if (bGlissade) {
                // 刮墙滑动：计算法向并投影速度消分量
                Vector2 vNormal = Singleton<MapManager>.Instance.GetBoxGradient(targetPos, nearestNode);

                // Removes the component of the direction along the wall normal: moving
                // (0.707,0.707) against normal (-1,0) leaves (0,0.707), a slide along the wall,
                // while moving straight into it leaves zero. The slide step uses CurMoveSpeed
                // rather than MoveVector's length.
                Vector2 dirNorm = movement.normalized;
                float dotAlongNormal = Vector2.Dot(vNormal, dirNorm);
                Vector2 slideDir    = MoveVector.normalized - vNormal * dotAlongNormal;
                targetPos = GetPos() + slideDir.normalized * fTime * m_aPlayerData.CurMoveSpeed;

                // 兜底：最多再沿法向推出 3 次
                for (int k = 0; k < 3; k++) {
                    sdfDist = Singleton<MapManager>.Instance.SDFStatic(targetPos, out nearestNode);
                    if (sdfDist >= fPlayerR) break;
                    vNormal = Singleton<MapManager>.Instance.GetBoxGradient(targetPos, nearestNode);
                    targetPos += vNormal * (fPlayerR - sdfDist);
                }
            } else {
                // 禁用滑动：停在原位，不位移
                targetPos = GetPos();
            }
        }

        // 6. 写回坐标
        SetPos(targetPos);
    }

    /// <summary>
    /// Only the rotating attach point turns. Unity's Slerp clamps its factor, so with fTime 0.02
    /// each call covers 20% of the remaining angle and at fTime 0.1 or more it snaps fully.
    /// </summary>
    private void SetEffectParentRotation(Vector2 movement, float fTime) {
        if (null != m_aEffectCenterRot) {
            float fDegress = MyTools.GetAngleByDir(movement);
            Quaternion quatTarget = Quaternion.Euler(0, 0, fDegress);
            m_aEffectCenterRot.transform.rotation = Quaternion.Slerp(m_aEffectCenterRot.transform.rotation, quatTarget, fTime * 10);
        }
    }
}
