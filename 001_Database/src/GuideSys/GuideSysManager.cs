#define WPT_TRIGGER_CHAIN
namespace GuideSys
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using PelnoTra;
  using Database;
  using UnityEngine;
  using Common;
  using Network;
  using Game;

  public class GuideSysManager :
    Singleton<GuideSysManager>,
    IGuideManager
    ,IGuideManagerInner
  {
    public static int ImpossibleGuideID = -1;

    #region 内部类型

    #endregion


    #region static 成员

    #endregion

    #region 枚举和常亮

    #endregion

    #region 字段

    IGuideUILayer mGuideUILayer = null;
    List<KeyValuePair<eGuideTriggerType, int>> mPushDataCacheInt = new List<KeyValuePair<eGuideTriggerType, int>>();
    List<KeyValuePair<eGuideTriggerType, string>> mPushDataCacheString = new List<KeyValuePair<eGuideTriggerType, string>>();
    Dictionary<eGuideTriggerType, List<CfgguideAction>> mDataHeap = new Dictionary<eGuideTriggerType, List<CfgguideAction>>();
    Queue<GuideAction> mGuideActionHeap = new Queue<GuideAction>();
    GuideAction mGuideAction = null;
    private CfgguideAction mLastGuideCfg = null;
    int mEnterSceneCount = 0;

    Action mAction = null;
    Vector3 mSelfMoveTarget = GameUtil.Impossible_3DPosition;

    SocketClient.Status mNetState = SocketClient.Status.Connected;

    int mPauseCount = 0;

    bool mIsPause = false;

    bool mIsEnterMap = false;

    #endregion

    #region 属性

    int mCurrentGuideID = 0;
    int mCurrentDoingGuideID = 0;

    public GuideAction CurGuideAction
    {
      get
      {
        return mGuideAction;
      }
    }

    #endregion

    #region 构造和析构

    #endregion

    #region Override Methods

    #endregion

    #region 公开方法

    #endregion

    #region Singleton<GuideSysManager>

    public override void Initialize()
    {
      CfgguideAction[] allGuideData = CfgguideAction.GetAll();

      DisposalData(allGuideData);


      Sig.property.slot_AttributeChange_int += OnCurrentGuideID;
      Sig.property.slot_LevelUpTo += OnLevelUp;
      Sig.task.slot_AcceptTask += OnAcceptMission;
      Sig.task.slot_CompleteTask += OnCompletedMission;
      Sig.scene.slot_ChangeMap += OnEnterMap;
      Sig.scene.slot_RoleDead += OnKillMonster;

      //main
      Sig.scene.slot_EnterScene += Scene_slot_EnterScene;
      Sig.scene.slot_OpenLoadingPanel += Scene_slot_OpenLoadingPanel;

      UIManager.OpenOrCloseUIEvent += UI_slot_OpenUI;
      UIManager.OpenOrCloseUIEvent += UI_slot_CloseUI;
      Sig.scene.slot_FunctionOpen += Scene_slot_FunctionOpen;
      FloatingStoneManager.Instance.m_PieceUnlock += FloatingStoneSliceGot;

      //断线重连
      Networker.Instance.onStateChanged += Instance_onStateChanged;
    }

    public override void Uninitialize()
    {
      Sig.property.slot_AttributeChange_int -= OnCurrentGuideID;
      Sig.property.slot_LevelUpTo -= OnLevelUp;
      Sig.task.slot_AcceptTask -= OnAcceptMission;
      Sig.task.slot_CompleteTask -= OnCompletedMission;
      Sig.scene.slot_ChangeMap -= OnEnterMap;
      Sig.scene.slot_RoleDead -= OnKillMonster;

      Sig.scene.slot_EnterScene -= Scene_slot_EnterScene;
      Sig.scene.slot_OpenLoadingPanel -= Scene_slot_OpenLoadingPanel;

      UIManager.OpenOrCloseUIEvent -= UI_slot_OpenUI;
      UIManager.OpenOrCloseUIEvent -= UI_slot_CloseUI;
      Sig.scene.slot_FunctionOpen -= Scene_slot_FunctionOpen;
      if (FloatingStoneManager.Instance != null)
      {
        FloatingStoneManager.Instance.m_PieceUnlock -= FloatingStoneSliceGot;
      }
      Networker.Instance.onStateChanged -= Instance_onStateChanged;

      BackToLoginClearData();
    }

    public void BackToLoginClearData()
    {
      mGuideActionHeap.Clear();
      mIsPause = false;
      mIsEnterMap = false;
      mEnterSceneCount = 0;
      mCurrentDoingGuideID = 0;
      mCurrentGuideID = 0;
      mGuideUILayer = null;
      mGuideAction = null;
      mPushDataCacheInt.Clear();
      mPushDataCacheString.Clear();
      SetViewPanel.OpenCount = 0;
    }

    internal void CheckGuideValidity()
    {
      if (mGuideAction != null && !mGuideAction.CheckTargetValidity())
      {
        Debug.LogError("Guide not Validity,ForceFinishCurAction");
        mGuideAction.ForceFinishCurAction();
      }
    }
    public void Refrash()
    {
      if (mGuideUILayer == null)
      {
        mGuideUILayer = GuideSysPanel.Instance();
      }

      // 处理外插需求，无视条件和模式
      if (mAction != null)
      {
        mAction();
      }

      {
        if (mGuideAction == null)
        {
          if (!mIsPause)
          {
            mGuideAction = ActionPullOut();
          }
          else if (mGuideUILayer != null)
          {
            mGuideUILayer.Show(false);
          }

          // 新手引导暂停行为
          if (mGuideAction != null)
          {
            PauseGameSomeFunc();
            mGuideAction.DoAction();
          }
        }
        else
        {
          mGuideAction.Refrash();
          if (mGuideAction.IsFinished())
          {
            // 暂时恢复

            RestartGameSomeFunc();

            mGuideAction = null;
          }
        }

        if (mIsPause || mNetState != SocketClient.Status.Connected)
        {
          if (mGuideUILayer != null)
          {
            mGuideUILayer.Show(false);
          }
        }
      }

      if (mGuideUILayer != null)
      {
        mGuideUILayer.Refrash();
      }
    }

    public void SaveCurrentGuideID(int id)
    {
      CfgguideAction g = CfgguideAction.Get(id);

      if (g != null && g.is_Speacial == 1)
      {
        return;
      }

      mCurrentDoingGuideID = GuideSysManager.ImpossibleGuideID;
      mCurrentGuideID = id;

      GameSettingData.Instance.SwitchServerData((ushort)KeyShortCutEnum.NewbieGuide, (uint)mCurrentGuideID, true);
      GameSettingData.Instance.SwitchServerData((ushort)KeyShortCutEnum.NewbieGuideOther, (uint)mCurrentDoingGuideID, true);
    }

    public void SaveCurrentDoingID(int id)
    {
      mCurrentDoingGuideID = id;
      GameSettingData.Instance.SwitchServerData((ushort)KeyShortCutEnum.NewbieGuideOther, (uint)mCurrentDoingGuideID, true);
    }
    // 数据先导
    void OnCurrentGuide()
    {
      uint currentGuideID = 0;
      uint currentDoingGuideID = 0;
      GameSettingData.Instance.TryGetServerDataFromDict((ushort)KeyShortCutEnum.NewbieGuide, out currentGuideID);
      GameSettingData.Instance.TryGetServerDataFromDict((ushort)KeyShortCutEnum.NewbieGuideOther, out currentDoingGuideID);

      if (currentDoingGuideID == 0)
      {
        currentDoingGuideID = 1001;
      }

      // 如果当前需要指引的唯一ID为0，则从1001开始指引
      mCurrentGuideID = (int)currentGuideID;
      mCurrentDoingGuideID = (int)currentDoingGuideID;
    }

    void OnCurrentGuideID(Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
    }
    #endregion
    #region IGuideManager

    int IGuideManager.IsDoingGuideAction()
    {
      if (mGuideAction == null)
      {
        return -1;
      }

      return mGuideAction.CfgGuideAction.id;
    }

    void IGuideManager.Pause(UnityEngine.Object sender)
    {
      mPauseCount++;

      mIsPause = true;

      if (mGuideUILayer != null)
      {
        mGuideUILayer.Show(false);
      }

      if (sender != null)
      {
        string name = sender.name;
      }
    }

    void IGuideManager.ReStart(UnityEngine.Object sender)
    {
      if (sender != null)
      {
        string name = sender.name;
      }

      mPauseCount--;

      if (mPauseCount < 0)
      {
        mPauseCount = 0;
      }

      if (mPauseCount > 0)
      {
        return;
      }


      mIsPause = false;

      if (mGuideUILayer != null)
      {
        mGuideUILayer.Show(true);
      }
    }
    bool IGuideManager.IsPaused()
    {
      return mIsPause;
    }

    void IGuideManager.Show(bool isShow)
    {
      if (mGuideUILayer != null)
      {
        mGuideUILayer.Show(isShow);
      }
    }

    void IGuideManager.RefrashUI()
    {
      if (mGuideUILayer != null)
      {
        mGuideUILayer.Refrash();
      }
    }
    #endregion

    #region IGuideManagerInner
    bool IGuideManagerInner.Pasue
    {
      get
      {
        return mIsPause;
      }
      set
      {
        mIsPause = value;
      }
    }
    void IGuideManagerInner.PushInNext(CfgguideAction cfg)
    {
      if (cfg == null)
      {
        return;
      }

      ActionPushIn(cfg);
    }

    void IGuideManagerInner.SetGuideUILayer(IGuideUILayer iguideUiLayer)
    {
      mGuideUILayer = iguideUiLayer;
    }

    bool IGuideManagerInner.FunctionOpen(CfgguideAction cfg)
    {
      CfgmainMenu menu = CfgmainMenu.Get(cfg.module);

      if (menu == null)
      {
        return true;
      }

      return FunctionIsOpen(menu.id);
    }
    #endregion

    //------------newguide------------>>
    public static IGuideManager GetInstance()
    {
      return GuideSysManager.Instance;
    }

    public static IGuideManagerInner GetInstanceInner()
    {
      return GuideSysManager.Instance;
    }
    //------------newguide------------<<

    #region 私有方法

    #region 输入分析

    void OnLevelUp(int level)
    {
      PushGuideAction(eGuideTriggerType.LevelUp, level);
    }

    void OnAcceptMission(int taskID)
    {
      PushGuideAction(eGuideTriggerType.GotMission, taskID);
    }

    void OnCompletedMission(int taskID)
    {
      PushGuideAction(eGuideTriggerType.CompletedMission, taskID);
    }

    void OnEnterMap(Database.Cfgmapsetting mapInfo)
    {
      PushGuideAction(eGuideTriggerType.EnterLevel
                , mapInfo.id);

      List<CfgguideAction> firstInMaps = GetAppointActions(eGuideTriggerType.FirstIntoMap);
      if (firstInMaps != null && firstInMaps.Count > 0)
      {
        CfgguideAction g = firstInMaps.Find((CfgguideAction cfg) => { return cfg.triggerParam == mapInfo.id; });
        if (g != null)
        {
          string firstKey = GameUtil.GetLocalPlayer().GetProp_RoleID() + "_GuideType_FirstIntoMap_" + g.triggerParam;
          if (!PlayerPrefs.HasKey(firstKey))
          {
            PlayerPrefs.SetInt(firstKey, 1);
            PlayerPrefs.Save();
            PushGuideAction(eGuideTriggerType.FirstIntoMap, g.triggerParam);
          }
          return;
        }
      }
    }

    void OnKillMonster(Character character, Character.DeadInfo deadInfo)
    {
      // 击杀
      Monster monster = character as Monster;
      if (monster == null)
      {
        return;
      }

      PushGuideAction(eGuideTriggerType.KillMonster
                 , monster.id);
    }

    void OnHPPercent(Character character, RolebaseAttribute type, int value, bool relativeValue)
    {

      if (type != RolebaseAttribute.HpPerecnt)
      {
        return;
      }

      if (!character.IsLocalPlayer())
      {
        return;
      }


      PushGuideAction(eGuideTriggerType.HPPercent, value);
    }

    void OnGodItem()
    {

    }

    void UseAccessoire()
    {

    }

    void Scene_slot_EnterScene(int mapid)
    {
      if (GameSettingData.Instance.gameSettingData == null)
      {
        return;
      }

      if (GameSettingData.Instance.gameSettingData.Count == 0)
      {
        return;
      }

      mIsPause = false;
      mPauseCount = 0;

      (this as IGuideManager).ReStart(null);

      if (mEnterSceneCount > 0)
      {
        return;
      }

      // 进入地图成功
      mIsEnterMap = true;

      OnCurrentGuide();


      // 外围数据填入
      if (mPushDataCacheInt.Count > 0)
      {
        for (int i = 0; i < mPushDataCacheInt.Count; i++)
        {
          PushGuideAction(mPushDataCacheInt[i].Key, mPushDataCacheInt[i].Value);
        }

        mPushDataCacheInt.Clear();
      }

      if (mPushDataCacheString.Count > 0)
      {
        for (int i = 0; i < mPushDataCacheString.Count; i++)
        {
          PushGuideAction(mPushDataCacheString[i].Key, mPushDataCacheString[i].Value);
        }

        mPushDataCacheString.Clear();
      }

      mCurrentDoingGuideID = AnalyzeDoingGuideID(mCurrentDoingGuideID);

      CfgguideAction g = Database.CfgguideAction.Get(mCurrentDoingGuideID);
      if (g == null)
      {
        return;
      }

      PushGuideAction((eGuideTriggerType)g.trigger, g.triggerParam);

      mAction = () =>
      {
        // 确保列表里应该存在了引导内容
        if (mEnterSceneCount < 1)
        {
          mEnterSceneCount++;
          return;
        }

        if (mGuideAction != null)
        {
          mGuideAction.RefrashUI();
        }

        mAction = null;
      };
    }

    void Scene_slot_ExitScene(int mapid)
    {
    }

    void Scene_slot_OpenLoadingPanel()
    {
      (this as IGuideManager).Pause(null);
    }

    void UI_slot_CloseUI(string uiscene, bool isOpen)
    {
      if (string.IsNullOrEmpty(uiscene) | isOpen)
      {
        return;
      }

      List<CfgguideAction> firstOpenUIs = GetAppointActions(eGuideTriggerType.CloseUI);
      if (firstOpenUIs != null && firstOpenUIs.Count > 0)
      {
        List<CfgguideAction> ges = firstOpenUIs.FindAll((CfgguideAction cfg) => { return cfg.triggerParam_UI == uiscene; });
        if (ges != null)
        {
          foreach (var g in ges)
          {
            if (!GuideMainRule(g))
            {
              PushGuideAction(eGuideTriggerType.CloseUI, g.triggerParam_UI, true);
            }
          }
        }
      }
    }

    void UI_slot_OpenUI(string uiscene, bool isOpen)
    {
      if (string.IsNullOrEmpty(uiscene) || !isOpen)
      {
        return;
      }

      // 打开特定界面
      List<CfgguideAction> firstOpenUIs = GetAppointActions(eGuideTriggerType.FirstOpenUI);
      if (firstOpenUIs != null && firstOpenUIs.Count > 0)
      {
        CfgguideAction g = firstOpenUIs.Find((CfgguideAction cfg) => { return cfg.triggerParam_UI == uiscene; });
        if (g != null)
        {
          string firstKey = GameUtil.GetLocalPlayer().GetProp_RoleID() + "_GuideType_FirstOpenUI_" + g.triggerParam_UI;
          if (!PlayerPrefs.HasKey(firstKey))
          {
            PlayerPrefs.SetInt(firstKey, 1);
            PushGuideAction(eGuideTriggerType.FirstOpenUI, g.triggerParam_UI);
          }
          return;
        }
      }
    }

    void Scene_slot_FunctionOpen(int functionid)
    {
      PushGuideAction(eGuideTriggerType.FunctionOpen, functionid);
    }

    void FloatingStoneSliceGot(int piece)
    {
      PushGuideAction(eGuideTriggerType.GotFloatingStoneSlice, piece);
    }

    void Instance_onStateChanged(SocketClient.Status status)
    {
      mNetState = status;
    }
    #endregion
    #region 数据处理
    void DisposalData(CfgguideAction[] allGuideData)
    {
      if (allGuideData == null)
      {
        return;
      }

      if (allGuideData.Length == 0)
      {
        return;
      }

      for (int i = 0; i < allGuideData.Length; i++)
      {
        CfgguideAction cfg = allGuideData[i];

        if (cfg == null)
        {
          continue;
        }

        eGuideTriggerType key = (eGuideTriggerType)cfg.trigger;

        if (mDataHeap.ContainsKey((eGuideTriggerType)cfg.trigger))
        {
          mDataHeap[key].Add(cfg);
        }
        else
        {
          List<CfgguideAction> values = new List<CfgguideAction>();
          values.Add(cfg);
          mDataHeap.Add(key, values);
        }
      }
    }

    public void GuideActionPushIn(GuideAction guideAction)
    {
      if (guideAction == null)
      {
        return;
      }

      mGuideActionHeap.Enqueue(guideAction);
      GuideSysPanel.Instance();
    }

    void ActionPushIn(CfgguideAction guideData)
    {
      if (guideData == null)
      {
        return;
      }

      GuideAction[] actions = mGuideActionHeap.ToArray();

      if (actions != null)
      {
        foreach (var item in actions)
        {
          if (item.CfgGuideAction.id == guideData.id)
          {
            return;
          }
        }
      }

      CfgmainMenu menu = CfgmainMenu.Get(guideData.module);

      if (menu != null && !FunctionIsOpen(menu.id))
      {
        return;
      }

      if (mGuideAction != null &&
        (guideData.condition == 0 || guideData.condition == mCurrentGuideID))
      {
        if (!mGuideAction.IsStarted)
        {
          mGuideAction.ForceFinishCurAction();
        }
        else if (guideData.condition != 0)
        {
          mGuideAction.ForceFinishCurAction();
        }
      }

      if (guideData.condition == 0 ||
        guideData.condition == mCurrentGuideID)
      {
        GuideAction newAction = new GuideAction(guideData);
        mGuideActionHeap.Enqueue(newAction);
      }

      GuideSysPanel.Instance();
    }

    GuideAction ActionPullOut()
    {
      if (mGuideActionHeap.Count == 0)
      {
        return null;
      }

      return mGuideActionHeap.Dequeue();
    }

    List<CfgguideAction> GetAppointActions(eGuideTriggerType trigger)
    {
      if (!mDataHeap.ContainsKey(trigger))
      {
        return null;
      }

      List<CfgguideAction> values = mDataHeap[trigger];

      if (values == null)
      {
        return null;
      }

      if (values.Count == 0)
      {
        return null;
      }

      if (mGuideUILayer == null)
      {
        mGuideUILayer = GuideSysPanel.Instance();
      }

      return values;
    }

    bool FunctionIsOpen(int functionID)
    {
      switch (functionID)
      {
        case 53:
          return GameSettingData.Instance.TryGetEnumIndexedServerDataFromDict_Bool(PelnoTra.eOpenUiPower.newSkill);
        default:
          break;
      }
      return true;
    }

    void PushGuideAction(eGuideTriggerType tiggerType, int triggerValue)
    {
      if (tiggerType == eGuideTriggerType.Undfine)
      {
        return;
      }

      if (!mIsEnterMap)
      {
        mPushDataCacheInt.Add(new KeyValuePair<eGuideTriggerType, int>(tiggerType, triggerValue));
        return;
      }

      List<CfgguideAction> actions = GetAppointActions(tiggerType);

      if (actions == null)
      {
        return;
      }

      List<CfgguideAction> values = actions.FindAll((CfgguideAction item) =>
      {
        if (item.triggerParam == triggerValue)
        {
          return true;
        }
        return false;
      });

      foreach (var item in values)
      {
        if (item == null || GuideMainRule(item))
        {
          continue;
        }

        ActionPushIn(item);

        break;
      }
    }

    void PushGuideAction(eGuideTriggerType tiggerType, string triggerValue, bool ignoreSpeacialRule = false)
    {
      if (tiggerType == eGuideTriggerType.Undfine)
      {
        return;
      }

      if (!mIsEnterMap)
      {
        mPushDataCacheString.Add(new KeyValuePair<eGuideTriggerType, string>(tiggerType, triggerValue));
        return;
      }

      List<CfgguideAction> actions = GetAppointActions(tiggerType);

      if (actions == null)
      {
        return;
      }

      List<CfgguideAction> values = actions.FindAll((CfgguideAction item) =>
      {
        if (item.triggerParam_UI == triggerValue)
        {
          return true;
        }
        return false;
      });

      foreach (var item in values)
      {
        if (item == null || GuideMainRule(item, ignoreSpeacialRule))
        {
          continue;
        }

        ActionPushIn(item);

        break;
      }
    }

    void PauseGameSomeFunc()
    {
      NpcShowTwoPanel.Paused = true;
      if (PelnoTra.LPersistentData.backboard != null)
      {
        TimerUtil.AddSpecialAction(() =>
        {
          GameUtil.GetLocalPlayer().animation.IsPlaying("run");
        }
        , () =>
        {
          return GameUtil.GetLocalPlayer() != null;
        });
      }

      NoticePanel notice = UIManager.Instance.FindUISceneByType<NoticePanel>();

      if (notice != null)
      {
        UIManager.Instance.CloseScene(notice, true);
      }

      ChatPanel.Close();
    }

    void RestartGameSomeFunc()
    {
      NpcShowTwoPanel.Paused = false;
    }

    int AnalyzeDoingGuideID(int id)
    {
      if (CfgguideAction.Get(id) == null)
      {
        return id;
      }

      List<CfgguideAction> ids = new List<CfgguideAction>();
      ADGRecursion(id, ids);

      if (ids.Count == 0)
      {
        return id;
      }

      CfgguideAction impossible = ids.Find((CfgguideAction item) => { return item == null ? false : item.mainStep == 1; });

      if (impossible != null)
      {
        return ImpossibleGuideID;
      }

      CfgguideAction last = ids[ids.Count - 1];

#if WPT_TRIGGER_CHAIN
      if (last != null)
      {
        mCurrentGuideID--;
      }
#endif


      return last == null ? ImpossibleGuideID : last.id;
    }

    void ADGRecursion(int id, List<CfgguideAction> idList)
    {
      CfgguideAction current = CfgguideAction.Get(id);

      if (current == null)
      {
        return;
      }

      if (current.trigger != (int)eGuideTriggerType.EnterLevel)
      {
        return;
      }

      CfgguideAction next = CfgguideAction.GetNextGuide(id);

      if (next == null)
      {
        return;
      }

      idList.Add(next);

      ADGRecursion(next.id, idList);
    }

    bool GuideMainRule(CfgguideAction cfg, bool ignoreSpeacialRule = false)
    {
      if (!ignoreSpeacialRule)
      {
        return mCurrentGuideID >= cfg.id && cfg.is_Speacial == 0;
      }

      return mCurrentGuideID >= cfg.id;
    }
    #endregion
    #endregion

    #region 测试方法

    #endregion
  }
}
