/*
 * Shows a darkness-land ranking panel with three lists: one per camp, and a third that merges both
 * camps and sorts them. Open stores the server ranking message and switches on the toggle for the
 * player's camp. Each toggle's onChange calls OnChoiceType, which picks the list and hands it to
 * DisplayList. DisplayList fills rows cloned from a hidden template, then fills a separate "My"
 * row with the local player's entry through DisplayOne. OnPreDestroy removes the rows and drops
 * the merged list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using Database;
using UI;
using Res;
using Goods;
 
 
namespace DarkLand
{
	public class DarkLandRankPanel : UIScene
	{
		/// <summary>
		/// Row containers, index-aligned with toggleAry: 0 and 1 hold the camps, and 2 holds the
		/// merged list.
		/// </summary>
		private Transform[] m_listAry = new Transform[3];
		private Transform m_node;
		public UIToggle[] toggleAry = new UIToggle[3];
		private GS2U_DarknessRank RankInfo;

		/// <summary>
		/// Merged, sorted copy of both camp lists. It is built the first time toggle 2 is selected
		/// and reused afterwards; only OnPreDestroy clears it.
		/// </summary>
		private List<DarknessPlayerRank> m_rankListAll = new List<DarknessPlayerRank>();
		
		public static DarkLandRankPanel Open( GS2U_DarknessRank rankInfo )
		{
			DarkLandRankPanel scene = UIManager.Instance.FindUISceneByType<DarkLandRankPanel>();
			if ( scene == null )
			{
				scene = UIManager.Instance.OpenScene<DarkLandRankPanel>("UI/Panel/DarkLand/DarkLandRankPanel" );
			}
			else
			{
				scene.gameObject.SetActive( true );
			}

			// RankInfo must be assigned before the toggle is set below, because OnChoiceType
			// returns at once while RankInfo is null.
			scene.RankInfo = rankInfo;
			// Camp defaults to 1 when no camp data is held. Camp 1 selects toggle 0, and any other
			// value selects toggle 1.
			byte camp = 1;
			GS2U_DarknessCamp MyInfo = DarkLandLogic.Instance.MyDarkCamp;
			if( MyInfo != null )
            {
				camp = MyInfo.m_camp;
			}

			//显示当前的阵营排行
			scene.toggleAry[(camp == 1) ? 0 : 1].value = true;

			return scene;
		}
		
		protected override void OnUIResLoaded ()
		{
			UIEventListener.Get(rootTransform.Find("Anchor/ButtonClose").gameObject).onClick = OnClose;
			
			m_node = rootTransform.Find("Anchor/Content/Templet");
			// The template row is hidden; DisplayList clones it for each ranking entry.
			m_node.gameObject.SetActive(false);

			for ( int i = 0; i < 3; i++ )
			{
				m_listAry[i] = rootTransform.Find(string.Format("Anchor/Content/List{0}", i));
				toggleAry[i] = rootTransform.Find(string.Format("Anchor/Option/{0}", i)).GetComponent<UIToggle>();
				toggleAry[i].GetComponent<UIToggle>().onChange.Add(new EventDelegate(OnChoiceType));
			}

			rootTransform.Find("Anchor/Option/0/Checkmark/Label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.darkLandCampName1);
			rootTransform.Find("Anchor/Option/0/Background/Label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.darkLandCampName1);
			rootTransform.Find("Anchor/Option/1/Checkmark/Label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.darkLandCampName2);
			rootTransform.Find("Anchor/Option/1/Background/Label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.darkLandCampName2);
		}

		protected override void OnPreDestroy()
		{
			// Destroys every row cloned into the three lists, then clears and drops the merged
			// list.
			for ( int i = 0; i < m_listAry.Length; i++ )
			{
				Transform aryTemp = m_listAry[i];
				for ( int j = aryTemp.childCount - 1; j >= 0; j-- )
				{
					UnityEngine.Object.Destroy( aryTemp.GetChild( j ).gameObject );
				}
			}
			m_rankListAll.Clear();
			m_rankListAll = null;
		}

		void OnClose(GameObject go)
		{
			UIManager.Instance.CloseScene(this);
		}

		void OnChoiceType()
		{
			if ( RankInfo == null )
			{
				return;
			}

			// UIToggle.current is the toggle whose change fired this handler. Only a toggle being
			// switched on redraws; the one being switched off is ignored.
			UIToggle type = UIToggle.current;
			if( type.value )
            {
				if ( type == toggleAry[0] )
				{
					DisplayList(m_listAry[0], RankInfo.m_camp1);
					return;
				}
				else if( type == toggleAry[1] )
                {
					DisplayList(m_listAry[1], RankInfo.m_camp2);
					return;
				}
				else if ( type == toggleAry[2] )
				{
					// Built only while empty, so later selections of toggle 2 reuse the list as it
					// stands, even after Open assigns a different RankInfo.
					if ( m_rankListAll.Count == 0 )
					{
						if ( RankInfo.m_camp1 != null )
						{
							m_rankListAll.AddRange( RankInfo.m_camp1 );
						}
						if ( RankInfo.m_camp2 != null )
						{
							m_rankListAll.AddRange( RankInfo.m_camp2 );
						}
						m_rankListAll.Sort( new DarkLandRankComparer() );
					}
					DisplayList( m_listAry[2], m_rankListAll );
				}
			}
		}

		//创建列表信息
		void DisplayList( Transform list, List< DarknessPlayerRank > ary )
        {
			// Only the merged list numbers rows by position (index + 1); the camp lists pass -1 so
			// that DisplayOne shows the server's m_rank.
			bool showRank = ( list == m_listAry[2] );

			//获取自己信息
			ulong roleID = PelnoTra.LPersistentData.props.GetBaseProp<ulong>( RolebaseAttribute.RoleID );
			DarknessPlayerRank myInfo = null;
			int myIndex = 0;
			int index = 0;
			for ( int i = 0; ary != null && i < ary.Count; i++ )
			{
				DarknessPlayerRank info = ary[i];
				// Rows are reused by name: the child named after the index is looked up first, and
				// a template clone is created only when it is missing.
				Transform temp = list.Find( index.ToString() );
				if ( temp == null )
				{
					temp = UnityEngine.Object.Instantiate<GameObject>( m_node.gameObject ).transform;
					temp.name = index.ToString();
					temp.parent = list;
					temp.localScale = Vector3.one;
				}
				temp.localPosition = Vector3.one;
				temp.gameObject.SetActive(true);
				DisplayOne( temp, info, ( roleID == info.m_roleID), showRank ? ( index + 1 ) : -1 );
				// Remembers the entry with the local role ID so the "My" row can repeat it. If no
				// entry matches, myInfo stays null and that row shows placeholders in green.
				if ( roleID == info.m_roleID )
				{
					myIndex = index;
					myInfo = info;
				}
				index++;
			}
			list.GetComponent<UIGrid>().Reposition();
			DisplayOne( rootTransform.Find("Anchor/Content/My"), myInfo, true, showRank ? ( myIndex + 1 ) : -1 );
		}

		void DisplayOne( Transform node, DarknessPlayerRank info, bool changeColor, int index )
		{
			string comonText = "---";
			Color effectColor = Color.green;
			UILabel rank = node.Find("Rank").GetComponent<UILabel>();
			{
				if ( info == null )
				{
					rank.text = comonText;
				}
				else
				{
					// Index -1 means show the entry's own m_rank; any other value is the position
					// computed in DisplayList.
					rank.text = ( index == -1 ) ? info.m_rank.ToString() : index.ToString();
				}
				if ( changeColor )
				{
					rank.color = effectColor;
				}
			}

			UILabel name = node.Find("Name").GetComponent<UILabel>();
			{
				name.text = info != null ? info.m_roleName : comonText;
				if ( changeColor )
				{
					name.color = effectColor;
				}
			}

			UILabel level = node.Find("Level").GetComponent<UILabel>();
			{
				level.text = info != null ? info.m_roleLevel.ToString() : comonText;
				if ( changeColor )
				{
					level.color = effectColor;
				}
			}

			UILabel integral = node.Find("Value").GetComponent<UILabel>();
			{
				integral.text = info != null ? info.m_integral.ToString() : comonText;
				if ( changeColor )
				{
					integral.color = effectColor;
				}
			}

			UILabel mapPos = node.Find("Pos").GetComponent<UILabel>();
			{
				if ( changeColor )
				{
					mapPos.color = effectColor;
				}
				// A map position of 255 shows the placeholder, 0 shows the ready text, and any
				// other value is formatted into the level text.
				if ( info == null || info.m_mapPos == 255 )
				{
					mapPos.text = comonText;
				}
				else
				{
					mapPos.text = info.m_mapPos == 0 ? TextManager.GetText_S(TextDef.darkLandReady) : string.Format( TextManager.GetText_S(TextDef.darkLandLevel), info.m_mapPos );
				}
			}
		}

		private class DarkLandRankComparer : IComparer< DarknessPlayerRank >
		{
			/// <summary>
			/// Orders by m_integral descending, then by m_rank descending on ties. Example:
			/// integrals 50 and 80 give 80 - 50 = 30, so the 50 entry sorts after the 80 entry.
			/// With equal integrals and ranks 2 and 5, the result is 3, so rank 5 comes first.
			/// </summary>
			public int Compare( DarknessPlayerRank x, DarknessPlayerRank y )
			{
				if ( x.m_integral == y.m_integral )
				{
					return (int)( y.m_rank - x.m_rank );
				}
				return (int)( y.m_integral - x.m_integral );
			}
		}
	}
}
