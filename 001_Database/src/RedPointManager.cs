using System;
using System.Collections.Generic;
using UnityEngine;
using PelnoTra;

// 红点管理器
public class RedPointManager : Singleton<RedPointManager>
{
    private bool m_isInit = false;
    private bool isCrossFlag = false;
    public delegate bool UpdateRedPoint();
    /// <summary>
    /// One checker per type. It returns whether the badge should show. Types without an entry are
    /// never rechecked, and their state stays false.
    /// </summary>
    Dictionary<RedPointType, UpdateRedPoint> redPointUpdateState = new Dictionary<RedPointType, UpdateRedPoint>();

    public delegate void UpdateRedPointUI(RedPointType type);
    /// <summary>
    /// Screens watching each type. The lists exist only after Initialize, for types 1 to 57.
    /// </summary>
    Dictionary<RedPointType, List<UpdateRedPointUI>> redPointUpdateUI = new Dictionary<RedPointType, List<UpdateRedPointUI>>();

    /// <summary>
    /// Indexed by (int)RedPointType. Both arrays are null before Initialize and after Uninitialize.
    /// </summary>
    private bool[] redPointState = null;
    /// <summary>
    /// True means the type waits for its next recheck in Update. Setting a flag asks for a recheck
    /// and does not change the state itself.
    /// </summary>
    private bool[] redPointUpdateFlag = null;

    /// <summary>
    /// Call this only after Initialize. Before that, or for None, the dictionary indexer throws
    /// KeyNotFoundException. The same callback registered twice is called twice.
    /// </summary>
    public void AddRedPointUpdateUI(UpdateRedPointUI onUpdate, params RedPointType[] types)
    {
        for (int i = 0; i < types.Length; i++)
        {
            redPointUpdateUI[types[i]].Add(onUpdate);
        }
    }

    /// <summary>
    /// List.Remove drops one registration per call, and it is a no-op if the callback is absent.
    /// </summary>
    public void RemoveRedPointUpdateUI(UpdateRedPointUI onUpdate, params RedPointType[] types)
    {
        for (int i = 0; i < types.Length; i++)
        {
            redPointUpdateUI[types[i]].Remove(onUpdate);
        }
    }

    public override void Initialize()
    {
        // The guard keeps a second call from adding duplicate keys, which Dictionary.Add would
        // reject with an exception.
        if (m_isInit == false)
        {
            m_isInit = true;

            redPointUpdateFlag = new bool[58];
            redPointState = new bool[58];
            // New bool arrays are already false. The loop starts at 1, so slot 0 (None) is never
            // touched.
            for (int i = 1; i < 58; i++)
            {
                redPointUpdateFlag[i] = false;
                redPointState[i] = false;
            }

            // None gets no list, so watching None is not possible.
            for (int i = 1; i < 58; i++)
            {
                redPointUpdateUI.Add((RedPointType)i, new List<UpdateRedPointUI>());
            }

            redPointUpdateState.Add(RedPointType.Copy, Singleton<CopyManager>.Instance.UpdateRedPoint);
            redPointUpdateState.Add(RedPointType.Fashion, Singleton<Fashion.FashionManager>.Instance.UpdateRedPoint);
            redPointUpdateState.Add(RedPointType.Friend, Singleton<FriendsManager>.Instance.UpdateRedPoint);
            redPointUpdateState.Add(RedPointType.PushFirend, Singleton<FriendsManager>.Instance.GetPushFriendState);
            redPointUpdateState.Add(RedPointType.ApplayFriend, Singleton<FriendsManager>.Instance.UpdateApplayRedPoint);
            redPointUpdateState.Add(RedPointType.Email, Singleton<MailPanelLogic>.Instance.UpdateRedPoint);
            redPointUpdateState.Add(RedPointType.Skill, Singleton<SkillManager>.Instance.ShowSkillRedPoint);
            redPointUpdateState.Add(RedPointType.Package, Singleton<Goods.BackpackInfoManager>.Instance.HaveNewGoods);
            redPointUpdateState.Add(RedPointType.EquipRefining, Singleton<EquipRefiningManager>.Instance.EquipStrengthRedPoint);
            redPointUpdateState.Add(RedPointType.EquipUpStar, Singleton<EquipUpStarManager>.Instance.CheckCanEquipStar);
            redPointUpdateState.Add(RedPointType.EquipInlay, Singleton<InlayGemManager>.Instance.CheckRedPointShow);
            redPointUpdateState.Add(RedPointType.EquipSmelt, Singleton<EquipSmeltManager>.Instance.CheckRedPoint);
            redPointUpdateState.Add(RedPointType.EquipRecast, Singleton<EquipRecastManager>.Instance.CheckRedPoint);
            redPointUpdateState.Add(RedPointType.Goddess, Singleton<TransformManager>.Instance.GoddessUpgradeAble);
            redPointUpdateState.Add(RedPointType.GoddessRes, Singleton<TransformManager>.Instance.RetrieveResAble);
            redPointUpdateState.Add(RedPointType.WeaponImprove, Singleton<WeaponImproveManager>.Instance.SomeWeaponLevelUpAble);
            redPointUpdateState.Add(RedPointType.RunePlayer, Singleton<Rune.RuneManager>.Instance.HasBetterRuneThanPlayerEquip);
            redPointUpdateState.Add(RedPointType.RunePet, Singleton<Rune.RuneManager>.Instance.HasBetterRuneThanPetEquip);
            redPointUpdateState.Add(RedPointType.PetRebron, Singleton<MountAndPet.MAndPManager>.Instance.HasPetCanRebron);
            redPointUpdateState.Add(RedPointType.Welfare, Singleton<Welfare.WelfareManager>.Instance.GetAllVfxState);
            redPointUpdateState.Add(RedPointType.SecretShop, Singleton<Shop.ShopManager>.Instance.NeedShowSecretShopRedPoint);
            redPointUpdateState.Add(RedPointType.Daily, Singleton<Daily.DailyManager>.Instance.HasAnyDailyCanEnter);
            redPointUpdateState.Add(RedPointType.Guild, Singleton<Guild.GuildManager>.Instance.HasApply);
            redPointUpdateState.Add(RedPointType.ActiveReward, Singleton<DailyActiveManager>.Instance.ActiveReward);
            redPointUpdateState.Add(RedPointType.Treasurehouse, Singleton<TreasurehouseManager>.Instance.NeedShowTreasurehouseRedPoint);
            redPointUpdateState.Add(RedPointType.Wing, Singleton<WingPanelLogic>.Instance.CheckCanAddExp);
            redPointUpdateState.Add(RedPointType.Achievement, Singleton<AchievementManager>.Instance.CheckComlateAchievement);
            redPointUpdateState.Add(RedPointType.SevenDayTarget, Singleton<ThirtyDaysLandingManager>.Instance.CheckSevenTagertRedPiont);
            redPointUpdateState.Add(RedPointType.ThirtyDayTarget, Singleton<ThirtyDaysLandingManager>.Instance.CheckThirtyDayRedPiontHandler);
            redPointUpdateState.Add(RedPointType.ResourceMake, Singleton<ResourceMakeManager>.Instance.UpdateRedPointHandler);
            redPointUpdateState.Add(RedPointType.Closet, Closet.Model.ClosetManager.GetInterface().FashionActivate);
            redPointUpdateState.Add(RedPointType.MonsterHandbook,Singleton<MonsterHandbook.Model.MonsterHandbookMgr>.Instance.HaveUnlockObject);
            redPointUpdateState.Add(RedPointType.FoodsGets, Singleton<Welfare.WelfareManager>.Instance.IsCanGetsFoods);
            redPointUpdateState.Add(RedPointType.GuildGodBless, Singleton<Guild.GuildManager>.Instance.GuildGodBless);
            redPointUpdateState.Add(RedPointType.GuildUpgrade, Singleton<Guild.GuildManager>.Instance.GuildUpgrade);
            redPointUpdateState.Add(RedPointType.GuildPray, Singleton<Guild.GuildManager>.Instance.GuildPray);
            redPointUpdateState.Add(RedPointType.MarriageRingUpgrade, Singleton<NewMarriageManager>.Instance.RingUpgrade);
            redPointUpdateState.Add(RedPointType.MarriageSkillUpgrade, Singleton<NewMarriageManager>.Instance.SkillUpgrade);
            redPointUpdateState.Add(RedPointType.PetLand, Singleton<MountAndPet.MAndPManager>.Instance.CheckViold);       
            redPointUpdateState.Add(RedPointType.HomeLevelUp, Singleton<HomeManager>.Instance.CanLevelUp);
            redPointUpdateState.Add(RedPointType.BraveRoad, Singleton<AchievementManager>.Instance.CheckbraveRoad);
            redPointUpdateState.Add(RedPointType.EndlessWealth, Singleton<AchievementManager>.Instance.CheckendlessWealth);
            redPointUpdateState.Add(RedPointType.Peak_of_perfection, Singleton<AchievementManager>.Instance.Checkpeak_of_perfection);
            redPointUpdateState.Add(RedPointType.Sociality, Singleton<AchievementManager>.Instance.Checksociality);
            redPointUpdateState.Add(RedPointType.LifeSkill, Singleton<LifeSkillManager>.Instance.CheckRedPointShow);
            #region 运营活动
            redPointUpdateState.Add(RedPointType.FirstRecharge, OperationActivity.OperationActivityManager.CRS_FirstRecharge);
            redPointUpdateState.Add(RedPointType.OperationAction, OperationActivity.OperationActivityManager.CRS_OperationAction);
            redPointUpdateState.Add(RedPointType.GrowMoney, OperationActivity.OperationActivityManager.CRS_GrowMoney);
            redPointUpdateState.Add(RedPointType.CumulativeRecharge, OperationActivity.OperationActivityManager.CRS_CumulativeRecharge);
            redPointUpdateState.Add(RedPointType.RechargeRebate, OperationActivity.OperationActivityManager.CRS_RechargeRebate);
            redPointUpdateState.Add(RedPointType.DialDiamond, OperationActivity.OperationActivityManager.CRS_DialDiamond);
            #endregion
            redPointUpdateState.Add(RedPointType.FloatStone, Singleton<FloatingStoneManager>.Instance.CheckStoneRedPoint);
            redPointUpdateState.Add(RedPointType.CollectFont, Singleton<CollectFontManager>.Instance.CheckRedPointCollectFont);
            redPointUpdateState.Add(RedPointType.GloryPraise,OperationActivity.OperationActivityManager.CRS_GloryPraise);
            redPointUpdateState.Add(RedPointType.Home_Pick, Singleton<HomeManager>.Instance.CheckPlantPick);
            redPointUpdateState.Add(RedPointType.Home_Insert, Singleton<HomeManager>.Instance.CheckPlantInsert);

            // 注册通用信号处理
            Game.Sig.property.slot_AttributeChange_int += OnBasePropertyChanged;
        }
    }

    /// <summary>
    /// 角色一般属性变化 (属性, 新值, 是否相对值)
    /// </summary>
    public void OnBasePropertyChanged(Character character, RolebaseAttribute type, int value, bool isrelative) 
    {
        // Only the local player's attributes affect the badges.
        if (character != null && character.IsLocalPlayer())
        {
            // Reaching the cross-server state flags every type, slot 0 included. The next pass
            // then recomputes them all with isCrossFlag applied.
            if (type == RolebaseAttribute.CrossFlag && value == 1)
            {
                // A change can arrive after Uninitialize, when the flag array is null.
                if (redPointUpdateFlag == null)
                {
                    return;
                }

                for (int i = 0; i < 58; i++)
                {
                    redPointUpdateFlag[i] = true;
                }

                return;
            }
            else if (type == RolebaseAttribute.CrossFlaging)
            {
                // While true, every recomputed state becomes false whatever its checker returns.
                isCrossFlag = (value == 1);
            }


        }
    }

	
	/// <summary>
	/// Unsubscribing here means a later Initialize can subscribe again without a double handler.
	/// </summary>
	public override void Uninitialize()
	{
		if(m_isInit)
		{
            redPointState = null;
			redPointUpdateState.Clear();
			redPointUpdateFlag = null;
			redPointUpdateUI.Clear();
			m_isInit = false;
			Game.Sig.property.slot_AttributeChange_int -= OnBasePropertyChanged;
        }

    }

    /// <summary>
    /// The states are cleared silently. Screens are not notified, and no recheck is queued.
    /// </summary>
    public void ClearData()
    {
        for (int i = 1; i < redPointState.Length; i++)
        {
            redPointState[i] = false;
        }
    }

    /// <summary>
    /// Queues all types for the next pass. Because of the 50-per-pass cap, the full set takes two
    /// passes, about four seconds.
    /// </summary>
    public void SetAllRedPointIsUpdate()
    {
        for (int i = 1; i < 58; i++)
        {
            redPointUpdateFlag[i] = true;
        }
    }

    float time = 0f;
    float markTime = 0f;
    /// <summary>
    /// Runs every frame, but only rechecks every two seconds. The timer resets to 0, so any
    /// overshoot past 2.0 is dropped.
    /// </summary>
    public void Update(float deltaTime)
    {
        time += deltaTime;
        if (time >= 2.0f)
        {
            time = 0f;

            int updateCnt = 0;
            for (int i = 1; i < 58; i++)
            {
                RedPointType redPoint = (RedPointType)i;
                // A type is rechecked only when it is flagged, has a checker and the checker is
                // not null.
                if (redPointUpdateFlag[i] && redPointUpdateState.ContainsKey(redPoint) && null != redPointUpdateState[redPoint])
                {
                    updateCnt++;

                    // 重置更新标识
                    redPointUpdateFlag[i] = false;

                    bool oldState = redPointState[i];
                    // Example: a checker returning true while isCrossFlag is true stores false.
                    redPointState[i] = redPointUpdateState[redPoint]() && !isCrossFlag;

                    // Screens hear about a type only when its state flips. ApplayFriend is the
                    // exception.
                    if (redPoint != RedPointType.ApplayFriend && oldState != redPointState[i] && redPointUpdateUI.ContainsKey(redPoint))
                    {
                        // 通知界面更新红点状态
                        for (int key = 0; key < redPointUpdateUI[redPoint].Count; key++)
                        {
                            // Null entries in the list are skipped rather than invoked.
                            if (redPointUpdateUI[redPoint][key] != null)
                            {
                                redPointUpdateUI[redPoint][key](redPoint);
                            }
                        }
                    }
                    else if (redPoint == RedPointType.ApplayFriend && redPointUpdateUI.ContainsKey(redPoint))
                    {
                        for (int key = 0; key < redPointUpdateUI[redPoint].Count; key++)
                        {
                            if (redPointUpdateUI[redPoint][key] != null)
                            {
                                redPointUpdateUI[redPoint][key](redPoint);
                            }
                        }
                    }
                }

                // 减少每帧更新的数量
                if (updateCnt >= 50)
                {
                    break;
                }
            }
        }


        markTime += deltaTime;
        // Every ten seconds these types are queued for a recheck even if nothing marked them. They
        // are then picked up by the next two-second pass.
        if (markTime > 10f)
        {
            markTime = 0f;

            // 部分强制刷新一次
            MarkRedPointChange(RedPointType.SecretShop);            // 神秘商店
            MarkRedPointChange(RedPointType.Treasurehouse);         //宝箱
            MarkRedPointChange(RedPointType.Fashion);                // 时装
            MarkRedPointChange(RedPointType.ResourceMake);     // 资源大厅 全局刷新
            MarkRedPointChange(RedPointType.MonsterHandbook);//怪物大百科红点
            MarkRedPointChange(RedPointType.Closet);				//衣橱 时装
            MarkRedPointChange(RedPointType.LifeSkill); //生产技能
        }
    }

    /// <summary>
    /// Call this only after Initialize, while the flag array exists. Marking the same type twice
    /// has the same effect as marking it once.
    /// </summary>
    public void MarkRedPointChange(params RedPointType[] types)
    {
        for (int i = 0; i < types.Length; i++)
        {
            redPointUpdateFlag[(int)types[i]] = true;
        }
    }

    /// <summary>
    /// Returns true if any given type is lit. With no types passed, it returns false.
    /// </summary>
    public bool GetRedPointState(params RedPointType[] types)
    {
        for (int i = 0; i < types.Length; i++)
        {
            if (redPointState[(int)types[i]])
            {
                return true;
            }
        }
        return false;
    }

    UnityEngine.Object redPoint;
    const string RedPointName = "xy_redPoint";
    UnityEngine.GameObject redPointObj;
    /// <summary>
    /// Puts one badge on the top-right corner of the parent sprite. A parent that already has a
    /// child named RedPointName is left alone.
    /// </summary>
    public void AddRedPoint(UISprite parent, int depth = 1)
    {
        if (parent.transform.Find(RedPointName) != null)
        {
            return;
        }
        // The asset is loaded once and kept for later calls.
        if (redPoint == null)
        {
            redPoint = Res.ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/RedPoint/RedPoint");
        }
        // One inactive template copy is kept. Each badge is cloned from it, so the template itself
        // is never shown.
        if (redPointObj == null)
        {
            redPointObj = MonoBehaviour.Instantiate(redPoint) as UnityEngine.GameObject;
        }
		redPointObj.SetActive(false);
        // Example: a 100x40 parent with a 20x20 badge gives (30, 0). That puts the badge's centre
        // 20 in from the right edge and level with the parent's centre.
        UnityEngine.Transform pointTransform = NGUITools.AddChild(parent.gameObject, redPointObj).transform;
        pointTransform.gameObject.SetActive(true);
        // The fixed name is what both the duplicate check and DeletRedPoint search for.
        pointTransform.name = RedPointName;
        UISprite pointSprite = pointTransform.GetComponent<UISprite>();
        float x = parent.width/2 - pointSprite.width;
        float y = parent.height/2 - pointSprite.height;
        pointTransform.localPosition = new UnityEngine.Vector3(x, y, 0);
        // The depth is set above the parent so the badge draws over it.
        pointSprite.depth = parent.depth + depth;
    }

    /// <summary>
    /// Removes only the first child found with RedPointName. A parent without a badge is ignored.
    /// </summary>
    public void DeletRedPoint(UISprite parent)
    {
        UnityEngine.Transform trans =  parent.transform.Find(RedPointName);
        if (trans == null)
        {
            return;
        }
        MonoBehaviour.Destroy(trans.gameObject);
    }
}
