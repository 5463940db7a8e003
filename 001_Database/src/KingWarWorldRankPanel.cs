/*
 * Shows a ranking panel that sorts the received entries by value, fills reusable rows and asks for
 * fresh data once a second while it is open. Open reuses an existing instance or loads the prefab,
 * then GenList fills the rows from the message. The player's own rank and damage come from the
 * static m_myRank and m_myHurt when the UI loads, and from the Set* methods after that. A button
 * toggles the panel between a hidden and a shown offset.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Common;
using Network;
using Locale;
using Network.Messages;

public class KingWarWorldRankPanel : UIScene
{
	public static KingWarWorldRankPanel Open ( GS2U_ActivityMapRankData msg )
	{
		var panel = UIManager.Instance.FindUISceneByType<KingWarWorldRankPanel> ();
		if ( panel == null )
		{
			panel = UIManager.Instance.OpenScene<KingWarWorldRankPanel> ( "UI/Panel/Daily/BossBattleRankPanel", false );
		}
		else
		{
			panel.rootGameObject.SetActive ( true );
		}
		panel.GenList ( msg );
		return panel;
	}
	
	public static void Close ()
	{
		var panel = UIManager.Instance.FindUISceneByType<KingWarWorldRankPanel> ();
		if ( panel != null )
		{
			UIManager.Instance.CloseScene ( panel );
		}
	}
	
	/// <summary>
	/// Makes GenList reset the scroll view only on the first fill after the panel is created.
	/// </summary>
	private bool isNewOpen = true;

	private Transform m_offset;
	private Transform m_showBtn;
	private const float IntervalTime = 1.0f;//攻打排行榜获取数据的时间间隔
	/// <summary>
	/// Countdown to the next rank request, starting at IntervalTime.
	/// </summary>
	private float m_intervalTime = IntervalTime;
	/// <summary>
	/// Starts true, but OnUIResLoaded calls OnClick_Show once, so the panel first appears shown
	/// with the button rotated 180 degrees.
	/// </summary>
	private bool m_hide = true;//攻击榜的现实与隐藏标志
	private Vector3 m_hidePos = new Vector3 ( -121.0f, 0.0f, 0.0f );
	private Vector3 m_showPos = new Vector3 ( 121.0f, 0.0f, 0.0f );
	private Transform m_list;
	private Transform m_node;
	private UILabel m_myRankLabel;
	public static int m_myRank;//我的排名
	private UILabel m_myName;
	private UILabel m_myHurtLabel;
	public static int m_myHurt;//我自己造成的伤害
	protected override void OnUIResLoaded ()
	{
		m_offset = rootTransform.Find ( "Anchor/Offset" );
		UIEventListener.Get ( m_offset.gameObject ).onClick += OnClick_Show;
		m_showBtn = m_offset.Find ( "showBtn/Btn" );
		UIEventListener.Get ( m_showBtn.gameObject ).onClick = OnClick_Show;
		
		rootTransform.Find ( "Anchor/Offset/Toggles/Family" ).gameObject.SetActive ( false );
		m_list = rootTransform.Find ( "Anchor/Offset/List" );
		m_node = rootTransform.Find ( "Anchor/Offset/List/0" );
		
		m_myRankLabel = rootTransform.Find ( "Anchor/Offset/MyRank/Rank" ).GetComponent<UILabel> ();
		m_myName = rootTransform.Find ( "Anchor/Offset/MyRank/Name" ).GetComponent<UILabel> ();
		m_myHurtLabel = rootTransform.Find ( "Anchor/Offset/MyRank/Value" ).GetComponent<UILabel> ();
		// A rank of 0 or less shows the no-rank text instead of a number.
		m_myRankLabel.text = m_myRank > 0 ? m_myRank.ToString () : TextManager.GetText_S ( TextDef.rank_noTop );
		m_myName.text = PelnoTra.LPersistentData.props.GetBaseProp<string> ( RolebaseAttribute.Name );
		m_myHurtLabel.text = UIData.FormatNum ( m_myHurt, 2 );

		OnClick_Show ( null );
	}
	
	public override void OnUpdate ()
	{
		base.OnUpdate ();

		// Counts down by frame time. At zero it sends a type 5 rank request and restarts at 1
		// second, which at 60 fps means about 60 frames between requests.
		m_intervalTime -= Time.deltaTime;
		if ( m_intervalTime <= 0 )
		{
			U2GS_RequestActivityMapRank msg = new U2GS_RequestActivityMapRank();
			msg.m_type = 5;
			Networker.Instance.SendMessage ( msg );

			m_intervalTime = IntervalTime;
		}
	}
	
	private void GenList ( GS2U_ActivityMapRankData msg )
	{
		// Null data hides every row, including the template row.
		if ( msg == null || msg.m_data == null )
		{
			for ( int i = 0; i < m_list.childCount; i++ )
			{
				m_list.GetChild ( i ).gameObject.SetActive ( false );
			}
			return; 
		}
		List<ActivityMapRankData> list = msg.m_data;
		// 排序
		list.Sort ( ( ActivityMapRankData a, ActivityMapRankData b ) =>
		{
			return b.m_value.CompareTo ( a.m_value );
		} );
		var index = 0;
		for ( int i = 0; i < list.Count; i++ )
		{
			Transform item = m_list.Find ( index.ToString () );
			if ( item == null )
			{
				item = ( Instantiate ( m_node.gameObject ) as GameObject ).transform;
				item.name = index.ToString ();
				item.parent = m_list;
			}
			item.Reset ();
			item.gameObject.SetActive ( true );
			var data = list[i];
			var rank = item.Find ( "Rank" ).GetComponent<UILabel> ();
			rank.gameObject.SetActive ( true );
			rank.text = ( index + 1 ).ToString ();
			item.Find ( "Name" ).GetComponent<UILabel> ().text = data.m_name;
			item.Find ( "Value" ).GetComponent<UILabel> ().text = UIData.FormatNum ( ( int )data.m_value, 2 );
			index++;
		}
		for ( int i = index; i < m_list.childCount; i++ )
		{
			m_list.GetChild ( i ).gameObject.SetActive ( false );
		}
		
		var grid = m_list.GetComponent<UIGrid> ();
		if ( grid != null )
			grid.Reposition ();

		if ( isNewOpen )
		{
			var sv = m_list.GetComponent<UIScrollView> ();
			if ( sv != null )
				sv.ResetPosition ();
			isNewOpen = false;
		}
	}
	
	/// 设置我的排名
	public void SetMyRankingAndDamage ( GS2U_MyRankingAndDamage msg )
	{
		if ( msg == null )
			return;
		m_myRankLabel.text = msg.m_ranking.ToString ();
		m_myHurtLabel.text = UIData.FormatNum ( ( int )msg.m_damage, 2 );
	}

	public void SetMyKillNumber ( GS2U_MyKillNumber msg )
	{
		// Puts the kill count in the value label and a kill caption in the rank label.
		if ( msg == null )
			return;
		m_myHurtLabel.text = msg.m_killNumber.ToString ();
		m_myRankLabel.text = TextManager.GetText_S ( TextDef.task_kill ) + ": ";
	}

	protected override void OnPreDestroy ()
	{
		// Stops before index 0, so the first child is kept.
		for ( int i = m_list.childCount - 1; i > 0; i-- )
		{
			Destroy ( m_list.GetChild ( i ).gameObject );
		}
	}
	private void OnClick_Show ( GameObject go )
	{
		m_hide = !m_hide;
		m_showBtn.localRotation = Quaternion.Euler ( 0f, 0f, m_hide ? 0 : 180 );
		m_offset.localPosition = m_hide ? m_hidePos : m_showPos;
	}
}
