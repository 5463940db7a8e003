using Common;
using System.Collections.Generic;
using Common;
using Network;
using Network.Messages;

namespace Fashion
{
	/// <summary>
	/// 时装: keeps the fashions the role owns as the server tells them and sends the wish to show
	/// or hide them.
	/// </summary>
	public class FashionManager : Singleton<FashionManager>
	{
		private NetMessageReg m_msgReg;
		/// <summary>
		/// Set when a fashion is gained after the first list, until the data is cleared.
		/// </summary>
		private bool m_hasNew = false;
		private bool m_listReceived = false;

		public List<FashionInfo> FashionList = new List<FashionInfo>();

		public override void Initialize()
		{
			base.Initialize();
			m_msgReg = new NetMessageReg(
				NetMessageReg.Bind<GS2U_FashionList>(OnNetMessage));
		}

		public override void Uninitialize()
		{
			base.Uninitialize();
			if (m_msgReg != null)
			{
				m_msgReg.Dispose();
				m_msgReg = null;
			}
			ClearData();
		}

		public void ClearData()
		{
			FashionList.Clear();
			m_hasNew = false;
			m_listReceived = false;
		}

		/// <summary>
		/// The piece fits the race and sex: its table lists the pair, or lists none.
		/// </summary>
		public bool IsValidRace(FashionData data, int sex, int race)
		{
			if (data == null)
			{
				return false;
			}
			if (data.race == null || data.race.Length == 0)
			{
				return true;
			}
			for (int i = 0; i < data.race.Length; i++)
			{
				int[] pair = data.race[i];
				if (pair != null && pair.Length > 0 && pair[0] == race && (pair.Length < 2 || pair[1] == sex))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Asks to hide (true) or show the fashions; the role's FashionFlag comes back with the
		/// change.
		/// </summary>
		public void ChangeFashionFlag(bool hide)
		{
			U2GS_IsDisplayFashion msg = new U2GS_IsDisplayFashion();
			msg.m_flag = (sbyte)(hide ? 1 : 0);
			Networker.Instance.SendMessage(msg);
		}

		public bool UpdateRedPoint()
		{
			return m_hasNew;
		}

		private void OnNetMessage(GS2U_FashionList msg)
		{
			List<FashionInfo> datas = msg.m_datas ?? new List<FashionInfo>();
			if (m_listReceived)
			{
				for (int i = 0; i < datas.Count; i++)
				{
					if (!FashionList.Exists(f => f.m_fashionID == datas[i].m_fashionID))
					{
						m_hasNew = true;
					}
				}
			}
			m_listReceived = true;
			FashionList = new List<FashionInfo>(datas);
			Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Fashion);
		}
	}
}
