/*
 * Keeps the client-side arena state (own ladder info, challenger list, king list, battle notes,
 * worship count) and passes it to the UI through public delegate fields. Initialize registers four
 * server message handlers and hooks quitting to login to DoUnInit, which tears the state down and
 * rebuilds it empty. Each handler fills its cache and then invokes its callback if one is set. The
 * ladder and king handlers also request model data for each entry whose role ID passes
 * CheckRoleIDIsPlayer, and Recv_SendPropList later attaches that data to the matching cached
 * entry. The request, challenge and worship methods each build and send one outgoing message
 * without touching local state.
 */
using Database;
using Common;
using Common.CommonHelper;
using static Common.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using UICommon;
using Network;
using Network.Messages;
using Locale;
using Game;
using UICommon;

public partial class ArenaPanelManager : Singleton<ArenaPanelManager> 
{
	public delegate void SelfBattleInfoCallBack(SelfBattleInfo info);
	public delegate void ChallengersInfoCallBack(List<ChallengerInfo> list);
	public delegate void RecordCallBack(GS2U_BattleNotes msg);
	public delegate void UpdatePlayerModel(GS2U_SendPropList msg);
	public delegate void KingsInfoCallBack(List<KingInfo> list);
	public delegate void KingWorshipCountChanged(int count);

	public enum ArenaDailyCountType
	{
		Daily_KingWorship = 1,
	}

	public struct ChallengerInfo
	{
		public LadderTargetInfo battleInfo;
		public GS2U_SendPropList modelInfo;
	}

	public struct KingInfo
	{
		public KingRole baseInfo;
		public GS2U_SendPropList modelInfo;
	}

	public SelfBattleInfoCallBack selfBattleInfoCallBack;
	public ChallengersInfoCallBack challengersInfoCallBack;
	public RecordCallBack recordCallBack;
	public UpdatePlayerModel updatePlayerModel;
	public KingsInfoCallBack kingsInfoCallBack;
	public KingWorshipCountChanged kingWorshipCountChanged;

	private NetMessageReg m_msgReg;
	private bool m_inited;

	private SelfBattleInfo m_localBattleInfo = null;

	public SelfBattleInfo localBattleInfo
	{
		get { return m_localBattleInfo; }
	}

	private List<ChallengerInfo> m_challengers = null;

	public List<ChallengerInfo> challengers
	{
		get { return m_challengers; }
	}

	private GS2U_BattleNotes m_battleNotes = null;

	public GS2U_BattleNotes battleNotes
	{
		get 
		{
			return m_battleNotes;
		}
	}

	private List<KingInfo> m_kingList = null;

	public List<KingInfo> kingList
	{
		get { return m_kingList; }
	}

	/// <summary>
	/// Rank from the self info of the last ladder list that carried one, or 0 when none has arrived
	/// yet.
	/// </summary>
	public int oldRank
	{
		get
		{
			if( m_localBattleInfo != null )
				return (int)m_localBattleInfo.m_ranksort;
			else
				return 0;
		}
	}

	private int m_kingWorshipCount = 0;
	

	/// <summary>
	/// Setting the count fires kingWorshipCountChanged with the new value even when it is
	/// unchanged. Initialize and Uninitialize write the field directly, so those resets notify no
	/// one.
	/// </summary>
	public int kingWorshipCount
	{
		set
		{
			m_kingWorshipCount = value;

			if( kingWorshipCountChanged != null )
			{
				kingWorshipCountChanged(m_kingWorshipCount);
			}
		}
		get 
		{
			return m_kingWorshipCount;
		}
	}
	
	/// <summary>
	/// The m_inited guard keeps repeat calls from subscribing to QuitToLogin twice or rebuilding
	/// the lists. The lists must exist before any handler runs, since the handlers call Clear and
	/// Count on them directly.
	/// </summary>
	public override void Initialize()
	{
		if(!m_inited)
		{
			Game.Sig.scene.slot_QuitToLogin += DoUnInit;

			m_inited = true;
			
			m_kingWorshipCount = 0;
			
			m_challengers = new List<ChallengerInfo>();
			
			m_kingList = new List<KingInfo>();
			
			if (m_msgReg == null)
			{
				m_msgReg = new NetMessageReg(
				
					NetMessageReg.Bind<GS2U_LadderTargetList>(Recv_LadderTargetList),
					NetMessageReg.Bind<GS2U_ReturnKingList>(Recv_ReturnKingList),
					NetMessageReg.Bind<GS2U_SendPropList>(Recv_SendPropList),
					NetMessageReg.Bind<GS2U_BattleNotes>(Recv_BattleNotes)
				
				);
			}
		}
	}
	
	/// <summary>
	/// Mirrors Initialize. The registration is disposed and nulled because Initialize only creates
	/// a new one when the field is null.
	/// </summary>
	public override void Uninitialize()
	{
		if( m_inited )
		{
			Game.Sig.scene.slot_QuitToLogin -= DoUnInit;
			
			m_inited = false;
			
			m_kingWorshipCount = 0;
			
			m_challengers = null;
			
			m_kingList = null;
			
			if (m_msgReg != null)
			{
				m_msgReg.Dispose();
				m_msgReg = null;
			}
		}
	}
	
	/// <summary>
	/// Static so it can be attached to the quit-to-login signal. Uninitialize runs first so that
	/// Initialize's m_inited guard lets the state be rebuilt empty for the next login.
	/// </summary>
	public static void DoUnInit()
	{
		Singleton<ArenaPanelManager>.Instance.Uninitialize();
		
		Singleton<ArenaPanelManager>.Instance.Initialize();
	}

	/// <summary>
	/// True only for IDs strictly greater than 100000000; entries that fail this check get no model
	/// request.
	/// </summary>
	public bool CheckRoleIDIsPlayer(UInt64 roleID)
	{
		return roleID > 100000000;
	}
	
	public bool isArena
	{
		get 
		{
			return WorldState.activeScene!=null && MapUtil.MapIsArena(WorldState.activeScene.mapId);
		}
	}

	/// <summary>
	/// The challenger list is cleared even when m_targets is null, but the challengers callback
	/// fires only when targets were sent. Each player entry triggers RequestPlayerInfo, whose
	/// answer reaches Recv_SendPropList; until then that entry's modelInfo stays null.
	/// </summary>
	void Recv_LadderTargetList(GS2U_LadderTargetList msg)
	{
		if( msg == null )					
		    return;

		m_challengers.Clear();

		if( msg.m_targets != null )
		{
			for( int i = 0 ; i < msg.m_targets.Count; ++ i )
			{
				ChallengerInfo challenger = new ChallengerInfo();

				challenger.battleInfo = msg.m_targets[i];

				if( CheckRoleIDIsPlayer(challenger.battleInfo.m_roleID) )
					RequestPlayerInfo(challenger.battleInfo.m_roleID);
				
				m_challengers.Add(challenger);
			}

			if (challengersInfoCallBack != null)
			{
				challengersInfoCallBack(m_challengers);
			}
		}

		// Self info is cached on its own, so oldRank reflects the latest list that included it.
		if( msg.m_selfInfo != null )
		{
			m_localBattleInfo = msg.m_selfInfo;

			if( selfBattleInfoCallBack != null )
				selfBattleInfoCallBack( msg.m_selfInfo);
		}
	}

	/// <summary>
	/// Follows the ladder-list pattern, except that kingsInfoCallBack fires even when no kings were
	/// sent, passing the emptied list.
	/// </summary>
	void Recv_ReturnKingList(GS2U_ReturnKingList msg)
	{
		if( msg == null )					
			return;

		m_kingList.Clear();

		// m_kings may be null when there are no kings; the list then stays empty.
		for( int i = 0 ; msg.m_kings != null && i < msg.m_kings.Count; ++ i )
		{
			KingInfo king = new KingInfo();

			king.baseInfo = msg.m_kings[i];

			//player
			if( CheckRoleIDIsPlayer(king.baseInfo.m_roleID) )
				RequestPlayerInfo(king.baseInfo.m_roleID);

			m_kingList.Add(king);
		}
		
		if (kingsInfoCallBack != null)
		{
			kingsInfoCallBack(m_kingList);
		}
	}



	/// <summary>
	/// Matches the message's role ID against both caches and attaches the model data to the first
	/// match in each. A List&lt;T&gt; indexer returns a copy of a struct, so a new struct is built
	/// and written back; assigning modelInfo on the indexed element would not compile.
	/// updatePlayerModel fires even when nothing matched.
	/// </summary>
	void Recv_SendPropList(GS2U_SendPropList msg)
	{
		if( msg == null )					
			return;

		for( int i = 0 ; i < m_challengers.Count; ++ i )
		{
			if( m_challengers[i].battleInfo != null && m_challengers[i].battleInfo.m_roleID == msg.m_roleID )
			{
				ChallengerInfo info = new ChallengerInfo();

				info.battleInfo = m_challengers[i].battleInfo;

				info.modelInfo = msg;

				m_challengers[i] = info;

				break;
			}
		}

		for( int i = 0 ; i < m_kingList.Count; ++ i )
		{
			if( m_kingList[i].baseInfo != null && m_kingList[i].baseInfo.m_roleID == msg.m_roleID )
			{
				KingInfo info = new KingInfo();
				
				info.baseInfo = m_kingList[i].baseInfo;
				
				info.modelInfo = msg;
				
				m_kingList[i] = info;
				
				break;
			}
		}
		
		if( updatePlayerModel != null )
		{
			updatePlayerModel(msg);
		}
	}
	
	/// <summary>
	/// Localizes role and target names in both note lists in place, changing the received message
	/// itself, before caching and forwarding it.
	/// </summary>
	void Recv_BattleNotes(GS2U_BattleNotes msg)
	{
		if( msg == null )					
			return;

		if( msg.m_lsInfo != null )
		{
			for( int i = 0; i < msg.m_lsInfo.Count; ++ i )
			{
				msg.m_lsInfo[i].m_roleName = Cfgserverstrings.Localize( msg.m_lsInfo[i].m_roleName);
				msg.m_lsInfo[i].m_targetName = Cfgserverstrings.Localize( msg.m_lsInfo[i].m_targetName );
			}
		}

		if( msg.m_selfInfo != null )
		{
			for( int i = 0; i < msg.m_selfInfo.Count; ++ i )
			{
				msg.m_selfInfo[i].m_roleName = Cfgserverstrings.Localize( msg.m_selfInfo[i].m_roleName );
				msg.m_selfInfo[i].m_targetName = Cfgserverstrings.Localize( msg.m_selfInfo[i].m_targetName );
			}
		}

		m_battleNotes = msg;

		if(recordCallBack != null)
			recordCallBack(m_battleNotes);
	}


	public void RequestLadderTargetList()//ChallengerInfo
	{
		U2GS_FreshLadderTargetList req = new U2GS_FreshLadderTargetList ();

		Networker.Instance.SendMessage (req);
	}

	public void RequestRecord()//ChallengeRecord
	{
		U2GS_RequestBattleNotes req = new U2GS_RequestBattleNotes ();

		Networker.Instance.SendMessage (req);
	}

	public void ChallengeByRoleID(UInt64 roleID)//PK，player target
	{
		U2GS_ChallengeTargetByRoleID req = new U2GS_ChallengeTargetByRoleID ();

		req.m_roleID = roleID;

		Networker.Instance.SendMessage (req);
	}

	public void ChallengeByRank(UInt32 arenaRank, string monsterName)
	{
		U2GS_ChallengeTargetByRank req = new U2GS_ChallengeTargetByRank();

		req.m_ranksort = arenaRank;
		req.m_name = monsterName;

		Networker.Instance.SendMessage (req);
	}

	public void RequestKingList()//kings
	{
		U2GS_RequestKingList req = new U2GS_RequestKingList ();

		Networker.Instance.SendMessage (req);
	}

	/// <summary>
	/// Compares against the local role's ID, so only the player's own ID is refused.
	/// </summary>
	public bool canWorshipTarget(UInt64 targetID)
	{
		UInt64 mySelf = PelnoTra.LPersistentData.props.GetBaseProp<UInt64>(RolebaseAttribute.RoleID);

		return targetID != mySelf;
	}

	public void WorshipTarget(UInt64 playerID,string playerName)
	{
		U2GS_WorshipTarget req = new U2GS_WorshipTarget();

		req.m_roleID = playerID;
		req.m_roleName = playerName;

		Networker.Instance.SendMessage(req);
	}


	public void RequestPlayerInfo(UInt64 playerID)//Pk，display played model
	{
		U2GS_RequestPlayerInfo req = new U2GS_RequestPlayerInfo();
		
		req.m_roleID = playerID;
		
		Networker.Instance.SendMessage(req);
	}

	/// <summary>
	/// Shows a confirm/cancel system message. Only the confirm button carries a callback, and that
	/// callback sends the give-up request.
	/// </summary>
	public void OnClick_GiveUpChallenge()
	{
		ButtonInformation OK_ButtonInfo = new ButtonInformation();
		OK_ButtonInfo.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();

		OK_ButtonInfo.buttonFunc = delegate()
		{
			Send_U2GS_GiveUpChallenge();
		};

		ButtonInformation Cancl_ButtonInfo = new ButtonInformation();
		Cancl_ButtonInfo.buttonName = Singleton<TextManager>.Instance.GetTextCancel();

		string msg = TextManager.GetText_S(TextDef.common_Arena_ChallengeGiveUpConfirm);
		
		Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msg, OK_ButtonInfo, Cancl_ButtonInfo, 0, MsgPriority.Low, true, true);
	}

	private void Send_U2GS_GiveUpChallenge()
	{
		U2GS_GiveUpChallenge req = new U2GS_GiveUpChallenge ();
		
		Networker.Instance.SendMessage (req);		
	}
}
