/*
 * Builds one mail list row from a UI prefab: it fills the sender and title labels, stores the
 * MailInfoEx on the row for later lookup, and sets the attachment, read and checkmark indicators.
 * The row is named by its index, and the caller's click handler is attached only when both labels
 * are present.
 */
using UnityEngine;

class MailItemComponent : MonoBehaviour
{
	/// <summary>
	/// Returns null when the prefab cannot be loaded. Otherwise it returns the new row, already
	/// parented under parent at zero local position and unit scale.
	/// </summary>
	public GameObject CreatMailItem(string prefabPath,MailInfoEx mailInfoEx,int i,Transform parent,UIEventListener.VoidDelegate OnClick_MailItem)
	{
	    //先加载预设
        UnityEngine.Object asset_Item = Res.ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>(prefabPath);
        if (asset_Item != null)
        {
            GameObject itemPrefab = Object.Instantiate(asset_Item) as GameObject;
            itemPrefab.name = i.ToString();
            itemPrefab.transform.parent = parent.gameObject.transform;
            itemPrefab.transform.localPosition = new Vector3(0, 0, 0);
            itemPrefab.transform.localScale = new Vector3(1, 1, 1);
            //标题
            UILabel namelabel = itemPrefab.transform.Find("Name").GetComponent<UILabel>();
            UILabel themelabel = itemPrefab.transform.Find("Them").GetComponent<UILabel>();
            if (namelabel != null && themelabel != null)
            {
                WriteTitle(itemPrefab, namelabel, themelabel,mailInfoEx);
                
                UIEventListener.Get(itemPrefab.gameObject).onClick += OnClick_MailItem;
            }

            // The attachment marker mirrors m_ishaveAttach.
            if (mailInfoEx.m_mailInfo.m_ishaveAttach == true)
            {
                itemPrefab.transform.Find("ishaveAttach").gameObject.SetActive(true);                
            }
            else if (mailInfoEx.m_mailInfo.m_ishaveAttach == false)
            {
                itemPrefab.transform.Find("ishaveAttach").gameObject.SetActive(false);                
            }

            // A read time of 0 marks the mail as unread and hides the IsRead marker. Any other
            // value shows it.
            if (mailInfoEx.m_mailInfo.m_mailReadTime == 0)
            {
                itemPrefab.transform.Find("IsRead").gameObject.SetActive(false); 
            }
            else if (mailInfoEx.m_mailInfo.m_mailReadTime != 0)
            {
                itemPrefab.transform.Find("IsRead").gameObject.SetActive(true);
            }

            //不打钩
            itemPrefab.transform.Find("Checkmark").gameObject.SetActive(false); 
            return itemPrefab;
        }
        return null;

	}

    /// <summary>
    /// 设置标题
    /// </summary>
    /// <param name="go"></param>
    /// <param name="namelabel"></param>
    /// <param name="themelabel"></param>
    private void WriteTitle(GameObject go,UILabel namelabel, UILabel themelabel,MailInfoEx mailInfoEx)
    {
        // An empty sender name shows the localized system sender text instead.
        if (mailInfoEx.m_mailInfo.m_senderName == "")
        {
            namelabel.text = Locale.TextManager.GetText_S(Locale.TextDef.CnTextLuckyCoinSystem); ;
        }
        else
        {
            namelabel.text = mailInfoEx.m_mailInfo.m_senderName;
        }
        themelabel.text = null;
        themelabel.text = mailInfoEx.m_mailInfo.m_mailTitle;

        // Stores the mail on the row so that click handlers can recover it from the GameObject.
        Common.UICustomDataHolder.Get(go).data = mailInfoEx;
    }

    public void DeleteMailItem()
    {}

}
