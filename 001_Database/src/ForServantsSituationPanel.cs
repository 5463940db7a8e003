/*
 * Lists lottery draw records and can switch between all-server records and the player's own. Open
 * reuses or loads the panel and stores the GS2U_LotteryNote message. The record can also be
 * replaced through SetLotteryNote or through a GS2U_LotteryNote network message registered in
 * OnUIResLoaded, and each replacement rebuilds the list. m_isServerNote selects which notes are
 * shown, and the two tab buttons change it, move the Sel highlight and rebuild the list. The
 * network registration is disposed in OnPreDestroy.
 */
using System;
using UnityEngine;
using static Common.Utils;
using Common;
using Database;
using Network.Messages;
using Locale;
using System.Collections.Generic;
using Network;

/// <summary>天命奖池记录界面</summary>
public class ForServantsSituationPanel : UIScene
{
    GameObject m_SalveItemParent = null;
    GameObject m_AllSlaveBtn = null;
    GameObject m_MySalveBtn = null;
    Transform m_selectSlave = null;

    /// <summary>
    /// A value of 1 shows all-server notes and 0 the player's own; each note's m_isServerNote is
    /// compared against it.
    /// </summary>
    int m_isServerNote = 1;
    Network.Messages.GS2U_LotteryNote m_LotteryNote = null;
    /// <summary>
    /// Vertical spacing between rows, so row n sits at y = 108 - n * 33; for example, the third row
    /// (n = 2) sits at 42.
    /// </summary>
    int m_ItemHight = 33;
    private NetMessageReg m_msgReg;


    public static ForServantsSituationPanel Open(Network.Messages.GS2U_LotteryNote msg)
    {
        ForServantsSituationPanel gui = UIManager.Instance.FindUISceneByType<ForServantsSituationPanel>();
        if (gui == null)
        {
            gui = UIManager.Instance.OpenScene<ForServantsSituationPanel>("UI/Panel/ForServantsPanel/ForServantsSituationPanel", true, true);
        }
        else
        {
            gui.rootGameObject.SetActive(true);
        }
        gui.m_LotteryNote = msg;
        return gui;
    }

    protected override void OnUIResLoaded()
    {
        m_SalveItemParent = rootTransform.Find("Offset/SlaveInfolist/SlaveItemparent").gameObject;
        m_AllSlaveBtn = rootTransform.Find("Offset/Btns/btnAllSituation/Bg").gameObject;
        m_MySalveBtn = rootTransform.Find("Offset/Btns/btnPreview/Bg").gameObject;

        //默认奖池记录,全服召唤
        m_MySalveBtn.transform.FindChild("Sel").gameObject.SetActive(false);
        // The all-server tab starts selected, which matches the initial m_isServerNote value of 1.
        m_selectSlave = m_AllSlaveBtn.transform;
        if (m_selectSlave != null)
        {
            m_selectSlave.FindChild("Sel").gameObject.SetActive(true);
        }

        UIEventListener.Get(m_AllSlaveBtn).onClick = btnAllSlaveHandler;
        UIEventListener.Get(m_MySalveBtn).onClick = btnMySalveHandler;

        UIEventListener.Get(rootTransform.Find("Offset/Btns/CloseBtn").gameObject).onClick = btnCloseHandler;

        // Routes GS2U_LotteryNote messages to OnNetMessage until OnPreDestroy disposes the
        // registration.
        m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[]
        {
            NetMessageReg.Bind<Network.Messages.GS2U_LotteryNote>(OnNetMessage),
        });
    }


    void btnCloseHandler(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
    }

    void btnAllSlaveHandler(GameObject go)
    {
        m_isServerNote = 1;
        if (m_selectSlave != null)
        {
            m_selectSlave.FindChild("Sel").gameObject.SetActive(false);
        }
        // m_selectSlave remembers the highlighted tab so the next click can turn off its Sel
        // child.
        m_selectSlave = go.transform;
        m_selectSlave.FindChild("Sel").gameObject.SetActive(true);
        UpdateSlaveInfo();
    }

    void btnMySalveHandler(GameObject go)
    {
        m_isServerNote = 0;
        if (m_selectSlave != null)
        {
            m_selectSlave.FindChild("Sel").gameObject.SetActive(false);
        }
        m_selectSlave = go.transform;
        m_selectSlave.FindChild("Sel").gameObject.SetActive(true);
        UpdateSlaveInfo();
    }

    protected override void OnStart()
    {
        base.OnStart();
        TextureLoader.AsyncLoadTexture("Textures/UI/BG_Diamond", (retObject) =>
        {
            var gui = UIManager.Instance.FindUISceneByType<ForServantsSituationPanel>();
            Texture2D tex = retObject as Texture2D;
            if (gui != null)
            {
                UITexture uiTexture_bg = gui.rootTransform.FindChild("Offset/SlaveInfolist/FrameBg").GetComponent<UITexture>();
                if (uiTexture_bg != null && tex != null)
                {
                    uiTexture_bg.mainTexture = tex;
                }
                m_dynaUsedTextures.Add(tex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex);
            }
        });
        UpdateSlaveInfo();
    }

    private void UpdateSlaveInfo()
    {
        int iCnt = 0;
        // Destroy is deferred to the end of the frame, so looping by index over the unchanged
        // childCount removes every old row.
        for (int i = 0; i < m_SalveItemParent.transform.childCount; i++)
        {
            Destroy(m_SalveItemParent.transform.GetChild(i).gameObject);
        }
        if (m_LotteryNote != null && m_LotteryNote.m_notes != null)
        {
            for (int i = 0; i < m_LotteryNote.m_notes.Count; i++)
            {
                // iCnt counts only matching notes, so the visible rows stay contiguous however
                // many notes are filtered out.
                if (m_LotteryNote.m_notes[i].m_isServerNote == m_isServerNote)
                {
                    // The row prefab is loaded synchronously and added as a child once for each
                    // matching note.
                    GameObject SalveItem = Res.ResManager.Instance.SyncLoadUIAsset<GameObject>("UI/Panel/SlaveDrawPanel/SlaveItem");
                    GameObject SalveItem_mode = (GameObject)NGUITools.AddChild(m_SalveItemParent, SalveItem);
                    SalveItem_mode.SetActive(true);
                    SalveItem_mode.transform.localPosition = new Vector3(-144, 108 - iCnt * m_ItemHight, 0);
                    ((SalveItem_mode.transform.Find("Value/Bg")).GetComponent<UISprite>()).depth = 8;
                    UILabel txtitem = SalveItem_mode.transform.Find("Value/Label").GetComponent<UILabel>();

                    string tempStr = Locale.TextManager.GetText_S(Locale.TextDef.divine_getTips);
                    var t = m_LotteryNote.m_notes[i].m_zbTime;
                    // The note's timestamp is converted by GameTime and formatted as month, day,
                    // hour and minute into the localized template, together with the role name,
                    // item name and count. If the item id has no Cfgitem entry, the row keeps its
                    // prefab text but still takes a slot.
                    DateTime stampTime = GameTime.GetYouWantTime(m_LotteryNote.m_notes[i].m_zbTime);
                    Database.Cfgitem itemdata = Database.Cfgitem.GetFromDict((int)m_LotteryNote.m_notes[i].m_itemID);
                    if (itemdata != null)
                    {
                        txtitem.text = string.Format(tempStr, GameTime.GetTimeMDHM(stampTime), m_LotteryNote.m_notes[i].m_roleName, itemdata.name, m_LotteryNote.m_notes[i].m_itemNumber);
                    }
                    iCnt++;
                }
            }
        }
    }

    /// <summary>
    /// Uses the same rule as OnNetMessage, so a null message or a null notes list leaves the
    /// current record and list unchanged.
    /// </summary>
    public void SetLotteryNote(Network.Messages.GS2U_LotteryNote msg)
    {
        if (msg != null && msg.m_notes != null)
        {
            m_LotteryNote = msg;
            UpdateSlaveInfo();
        }
    }

    #region 网络消息
    private void OnNetMessage(Network.Messages.GS2U_LotteryNote msg)
    {
        if (msg != null && msg.m_notes != null)
        {
            m_LotteryNote = msg;
            UpdateSlaveInfo();
        }
    }
    #endregion
    protected override void OnPreDestroy()
    {
        // Releases the registration created in OnUIResLoaded and clears the field so it is
        // disposed only once.
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }
}
