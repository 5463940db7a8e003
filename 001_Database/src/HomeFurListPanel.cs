/*
 * Lists the furniture placed in the house as name and count rows. UpdateList groups
 * FurnitureDataManager's houseFurInfoList by item ID, then reuses existing child rows, clones the
 * Clone template for extra ones and hides leftovers. Init builds the list once and subscribes to
 * FurInfoChangeHandle so each change rebuilds it; OnDestroy unsubscribes.
 */
using UnityEngine;
using Furniture;
using Network.Messages;
using System.Collections.Generic;
using Database;

public class HomeFurListPanel : MonoBehaviour {

	Transform m_FurListParent;
	Transform m_FurListClone;
	List<UpgradeHomeData> m_FurDataList = new List<UpgradeHomeData>();


	FurnitureDataManager m_DataManager;
	public void Init()
	{
		m_FurListParent = transform.FindChild("Panel");
		m_FurListClone = transform.FindChild("Clone");
		
		m_DataManager = FurnitureDataManager.Instance;
		UpdateList();
		m_DataManager.FurInfoChangeHandle += OnSaveResult;
	}


	private void UpdateList()
	{
		m_FurDataList.Clear();

		for(int i = 0; i < m_DataManager.houseFurInfoList.Count; i++)
		{
			HomeLayoutInfo furBase = m_DataManager.houseFurInfoList[i];
			// Linear search by item ID: entries with IDs 5, 5, 7 give {5: 2} and {7: 1}, in
			// first-seen order.
			UpgradeHomeData temp = m_FurDataList.Find(delegate(UpgradeHomeData _a) {
				if(_a.m_itemID == furBase.m_itemID)
					return true;
				return false;
			});
			if(temp != null)
			{
				temp.m_num ++;
			}
			else
			{
				temp = new UpgradeHomeData();
				temp.m_itemID = furBase.m_itemID;
				temp.m_num = 1;
				m_FurDataList.Add(temp);
			}
		}

		if(m_FurListParent == null)
			return;

		// Loops over the larger of row count and item count: surplus existing rows are hidden,
		// missing ones are cloned.
		int childCount = m_FurListParent.childCount > m_FurDataList.Count ? 
			m_FurListParent.childCount : m_FurDataList.Count;
		Transform item = null;

		for(int i = 0; i < childCount; i++)
		{
			if(i < m_FurListParent.childCount)
			{
				item = m_FurListParent.GetChild (i);
				if(i >= m_FurDataList.Count)
				{
					item.gameObject.SetActive (false);
					continue;
				}
			}
			else 
				item = NGUITools.AddChild (m_FurListParent.gameObject, m_FurListClone.gameObject).transform;
			item.gameObject.SetActive (true);

			Cfghome_furniture localFur = Cfghome_furniture.Get( m_FurDataList[i].m_itemID );
			// Even rows use a grey NGUI colour tag and show their background, odd rows use white
			// without one, giving alternating stripes.
			string localColor = i%2 == 0 ? "[A6A6A6]" : "[FFFFFF]";
			item.localPosition = new Vector3(0, -27 * i, 0);

			item.FindChild("Name").GetComponent<UILabel>().text = localColor  + localFur.name + "[-]";
			item.FindChild("Num").GetComponent<UILabel>().text = localColor  + m_FurDataList[i].m_num.ToString() + "[-]";
			item.FindChild("Bg").gameObject.SetActive( i%2 == 0 );
		}
		m_FurListParent.GetComponent<UIGrid>().Reposition();
	}


	void OnSaveResult ()
	{
		UpdateList ();
	}
	void OnDestroy(){
		if(m_DataManager != null)
			m_DataManager.FurInfoChangeHandle -= OnSaveResult;
	}
}
