/*
 * Displays the player's force changes and pet force changes in a UI scene that is found or opened
 * through UIManager. When its resources load, the panel attaches a ForceChange counter to each of
 * the role and pet slots. It also prepares a "RoleNew" area: a counter for the original force plus
 * up to four reusable delta labels. Attribute events first show the current force. After m_init is
 * set, they are handed to ShowEffectUIController. PlayForceChange queues the previous force and
 * the delta. Each OnUpdate passes through UpdateInfos, which starts a ShowForceChange coroutine at
 * most every half second while entries are queued. Each coroutine counts toward the new value,
 * then fades out unless a newer change has taken over the display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Database;
using PelroTo;
using MountAndPet;
using Goods;
using static Common.Global;
using PelnoTra;

class ForceChangePanel : UIScene {

    Color red = new Color(0.9647059f, 0.2f, 0.2f, 1f);
    Color yellow = new Color(0.95686275f, 0.95686275f, 0.05490196f, 1f);
    Color green = new Color(0x00 / 255f, 0xFF / 255f, 0x02 / 255f);
    /// <summary>
    /// Set true only by the first pet force report and reset when the panel is destroyed; until
    /// then attribute events just refresh the shown force.
    /// </summary>
    static public bool m_init = false;
    /// <summary>
    /// Previous force used for the first PlayForceChange, when no earlier value is stored; set to
    /// -1 after that.
    /// </summary>
    public static int forceOfLogin = 0;
    Vector2 m_offChangeSmall = new Vector2(0f, 180f);
    Vector2 m_offChangeMid = new Vector2(0f, 400f);
    /// <summary>
    /// Last known force per slot, indexed by TValueType: 0 for the role, 1 for the pet.
    /// </summary>
    long[] m_forceArr = new long[2];
    enum TValueType
    {
        Role,
        Pet,
        End,
    }
    ForceChange[]   m_script = new ForceChange[2];

	static public ForceChangePanel Open()
	{
		ForceChangePanel panel = UIManager.Instance.FindUISceneByType<ForceChangePanel>();

		if (panel == null)
			panel = UIManager.Instance.OpenScene<ForceChangePanel>("UI/Panel/MainPanel/ForceChangePanel", false, true);
        else
            panel.gameObject.SetActive(true);

		return panel;
	}
	
	static public void Close()
	{
		if (UIManager.Instance != null)
        {
			ForceChangePanel panel = UIManager.Instance.FindUISceneByType<ForceChangePanel>();
			if (panel != null)
				panel.OnClose(null);
		}
	}
	
	protected override void OnUIResLoaded() 
	{
        // roleName is stored here; arrow shows the direction of each queued change.
        arrow = rootTransform.Find("New/RoleNew/OriginalForce/arrow").GetComponent<UISprite>();
        roleName = Locale.TextManager.GetText_S(Locale.TextDef.common_FightingForce) + ": ";
        InitShowInfo();
        Transform tran = rootTransform.FindChild("Change/Role");
		if (tran)
        {
            m_script[0] = tran.gameObject.AddComponent<ForceChange>();
            LocalPlayer player = WorldState.activeScene.GetLocalPlayer();
            // Starts the role slot from the player's current force, or 0 when no local player
            // exists yet.
            long force = (long)(player != null ? player.GetForce() : 0);
            AddShowInfo(force, 0);
            m_script[0].Init(force, Locale.TextManager.GetText_S(Locale.TextDef.force_total));
        }
        tran = rootTransform.FindChild("Change/Pet");
        if (tran)
        {
            m_script[1] = tran.gameObject.AddComponent<ForceChange>();
            m_script[1].Init(0, Locale.TextManager.GetText_S(Locale.TextDef.mount_force_main));
        }
        // Unsubscribed in OnPreDestroy.
        Game.Sig.property.slot_AttributeChange_UInt64 += OnAttributeChange_UInt64;

    }

    public override void OnUpdate()
    {
        UpdateInfos();
    }

    void OnEnable()
    {
        // Shows the next queued change, if any, as soon as the panel becomes active.
        StartCoroutine(ShowForceChange());
    }

    void OnDisable()
    {
        // Hiding the area and moving every delta label to the far-off position leaves nothing
        // visible when the panel is shown again.
        if (forceNewObj != null)
        {
            forceNewObj.SetActive(false);
        }
        if (showItem.Count > 0)
        {
            for (var i = showItem.Begin(); i; i.Next())
            {
                ForceValue item = i.Value;
                Transform tran = null;
                if (item != null && (tran = item.trs) != null)
                {
                    tran.localPosition = improssiblePos;
                }
            }
        }
    }

	override protected void OnPreDestroy()
	{
        Game.Sig.property.slot_AttributeChange_UInt64 -= OnAttributeChange_UInt64;
        // Resets the static flag so a new panel starts with the initial-value behaviour.
        m_init = false;
        ClearInfos();
        StopAllCoroutines();
        if (forceNewObj != null)
        {
            forceNewObj.SetActive(false);
        }
    }
	
	void OnClose(GameObject go)
	{
		UIManager.Instance.CloseScene(this);
	}

    void OnChatWindowChanged(Int32 type)
    {
        UIAnchor anchor = rootTransform.FindChild("Change").GetComponent<UIAnchor>();
        if (anchor != null)
        {
            // Type 0 moves the change area to offset (0, 400), any other type to (0, 180); the
            // anchor is enabled so it applies the new offset.
            if (type == 0)
                anchor.pixelOffset = m_offChangeMid;
            else
                anchor.pixelOffset = m_offChangeSmall;
            anchor.enabled = true;
        }
    }

    void OnPetForceChanged(int id, int force)
    {
        MAPNode info = Singleton<MAndPManager>.Instance.CurBattleInfo;
        // Only reports for the current battle pet, compared as a ushort, are used.
        if (info == null || info.ID != (ushort)id)
            return;
        if (!m_init)
        {
            // The first report only records a baseline, e.g. 300, without showing a change.
            m_forceArr[1] = force;
            m_init = true;
        }
        else
        {
            long v = m_forceArr[1];
            m_forceArr[1] = force;
            // Later reports show the difference, e.g. 300 to 350 shows +50.
            if (force != v)
                OnForceChanged(force - v, (int)TValueType.Pet);
        }
    }

    public void PlayForceChange(Character owner, RolebaseAttribute type, ulong value)
    {
        LocalPlayer player = owner as LocalPlayer;
        if (player != null)
        {
            long curForce = (long)player.GetForce();
            long preForce = m_forceArr[0];
            // Without a stored value the login value is the starting point: with forceOfLogin 4800
            // and current force 5000, the panel queues 4800 with +200 and stores 5000.
            if (preForce == 0)
            {
                preForce = forceOfLogin;
            }
            else
            {
                forceOfLogin = -1;
            }
            AddShowInfo(preForce, (int)(curForce - preForce)) ;
            m_forceArr[0] = curForce;
        }
    }

	
	void OnAttributeChange_UInt64(Character owner, RolebaseAttribute type, ulong value)
    {
        if (type == RolebaseAttribute.PriProp_PlayerForce || type == RolebaseAttribute.PriProp_PetForce)
        {
            if (!m_init)
            {
                LocalPlayer player = owner as LocalPlayer;
                if (player != null)
                {
                    
                    AddShowInfo((long)player.GetForce(), 0);
                }
            }
            else
            {
                if (owner is LocalPlayer)
                {
                    // After initialization the change is handed to the shared effect controller
                    // together with the attribute type and value.
                    ShowEffectNeedInfo info = new ShowEffectNeedInfo();
                    info.type = ShowType.ForceChange;
                    info.character = owner;
                    info.bute = type;
                    info.value = value;
                    ShowEffectUIController.Instance.AddShowType(info);
                }
            }
        }
	}
	
	void OnForceChanged(long val, int type)
	{
		if (val == 0 || m_script[type] == null)
			return ;
		
		// The slot's counter receives the post-change value before the delta, as ForceChange
		// counts from value minus delta up to it.
		m_script[type].SetForce(m_forceArr[type]);
		m_script[type].OnForceChanged(val);
	}

    #region new


    private class ForceValue
    {
        public Transform trs;
        public UILabel lab;

        public ForceValue(Transform trans)
        {
            trs = trans;
            lab = trs.GetComponent<UILabel>();
        }
    }

    private class ChangeInfo
    {
        public long original;
        public int change;

        public ChangeInfo(long original, int change)
        {
            this.original = original;
            this.change = change;
        }
    }
    /// <summary>
    /// Labels are moved to this far-off position instead of being deactivated.
    /// </summary>
    private Vector3 improssiblePos = new Vector3(0, 10000, 0);
    Queue<ChangeInfo> changeInfos = new Queue<ChangeInfo>();

    /// <summary>
    /// Pool of delta labels used in rotation; ShowForceChange dequeues one and puts it back at the
    /// end.
    /// </summary>
    Common.Collections.Generic.Queue<ForceValue> showItem = new Common.Collections.Generic.Queue<ForceValue>(maxShowNum);

    Vector3 labelPos = new Vector3(0, 0, 0);

    UISprite arrow;
    UILabel changeLabel;
    const int maxShowNum = 4;
    string roleName;

    /// <summary>
    /// The label used by the newest change; older coroutines compare against it and stop fading
    /// once it changes.
    /// </summary>
    ForceValue lastInfo;
    GameObject forceNewObj;
    /// <summary>
    /// 改变前的战力值显示
    /// </summary>

    GameObject m_originalObj;
    UIArrayTexture m_originalLab;

    /// <summary>
    /// Earliest time UpdateInfos may start the next coroutine.
    /// </summary>
    float lastShowTime = 0;

    private void InitShowInfo()
    {
        Transform tran = rootTransform.FindChild("New/RoleNew");
        forceNewObj = tran.gameObject;
        m_originalObj = tran.FindChild("OriginalForce").gameObject;
        m_originalLab = m_originalObj.GetComponent<UIArrayTexture>();
        m_originalObj.SetActive(false);
        Transform root = tran.FindChild("OriginalForce/Value");
        for (int i = 0; i < maxShowNum; ++i)
        {
            // Looks for children named "0" to "3"; missing names are skipped, so the pool can hold
            // fewer than four labels.
            Transform trans = root.FindChild(i.ToString());
            if (trans != null)
            {
                trans.localPosition = improssiblePos;
                showItem.Enqueue(new ForceValue(trans));
            }
        }
    }

    /// <param name="original">改变之前的值</param>
    /// <param name="change">改变的值</param>
    private void AddShowInfo(long original, int change)
    {
        // A nonzero change is queued for animation; zero just writes the value directly.
        if (change != 0)
        {
            changeInfos.Enqueue(new ChangeInfo(original, change));
        }
        else
        {
            m_originalLab.SetStrContent(original.ToString(), Color.white, '!');
        }
    }

    private void UpdateInfos()
    {
        if (changeInfos.Count > 0 && lastShowTime < Time.time)
        {
            // Several coroutines can overlap, but each one starts at least 0.5 s after the
            // previous.
            lastShowTime = Time.time + 0.5f;
            StartCoroutine(ShowForceChange());
        }
    }

    private void SetForceValue(bool show, long value)
    {
        m_originalObj.SetActive(show);
        if (show)
            m_originalLab.SetStrContent(value.ToString(), Color.white, '!');
    }

    private void ClearInfos()
    {
        changeInfos.Clear();
    }

    IEnumerator ShowForceChange()
    {
        if (changeInfos.Count <= 0)
            yield break;
        forceNewObj.SetActive(true);
        ChangeInfo info = changeInfos.Dequeue();
        if (info == null)
            yield break;
        ForceValue value = showItem.Dequeue();
        if (lastInfo != null && value != lastInfo)
            lastInfo.trs.localPosition = improssiblePos;
        lastInfo = value;
        showItem.Enqueue(value);
        m_originalObj.SetActive(true);
        m_originalLab.alpha = 1f;

        if (info.change >= 0)
        {
            value.lab.text = info.change.ToString();
            value.lab.color = green;
            arrow.spriteName = "Arrow_LevelUp";
        }
        else
        {
            value.lab.text = info.change.ToString();
            value.lab.color = red;
            arrow.spriteName = "Arrow_RankDown";
        }
        value.trs.localPosition = labelPos;

        float tempValue = 0;
        uint vfxObj = Singleton<VFXManager>.Instance.PlayAt("ui/vfx_25_47", m_originalObj.transform.position, LayerUtils.UITop, null);
        var obj = Singleton<VFXManager>.Instance.Get(vfxObj);
        if (obj != null)
        {
            Common.UnityUtils.SetRenderOrder(obj.transform , 3 , true);
        }
        tempValue = 0;
        // Counts for about half a second: with original 1000 and change +200, tempValue 0.25 shows
        // 1050. After the loop the exact final value, 1200, is written.
        while (tempValue <= 0.5f)
        {
            tempValue += Time.deltaTime;
            m_originalLab.SetStrContent(((int)(info.original + info.change * tempValue)).ToString(), Color.white, '!');
            yield return new WaitForEndOfFrame();
        }
        SetForceValue(true, info.original + info.change);
        if (value == lastInfo)
        {
            // A newer change arriving during this wait or during the fade takes over, and this
            // coroutine leaves the display alone.
            yield return new WaitForSeconds(1f);
            // Opacity starts at 2 and drops by elapsed time, reaching 0 after about two seconds.
            tempValue = 2f;
            while (tempValue > 0f && value == lastInfo)
            {
                tempValue -= Time.deltaTime;
                m_originalLab.alpha = tempValue;
                yield return new WaitForEndOfFrame();
            }
            if (value == lastInfo)
            {
                SetForceValue(false, 0);
                value.trs.localPosition = improssiblePos;
            }
        }
    }

    #endregion
}
