/*
 * Shows the home menu scene. Open reactivates an existing HomePanel or loads a new one from its
 * prefab path. When the UI resources arrive, OnUIResLoaded finds the close button and four menu
 * buttons under fixed child paths and hooks their click handlers. It then asks HomeManager for
 * home info about the local role. The buttons open other panels, close this one, or send an
 * enter-home message to the server.
 */
using UnityEngine;
using Common;
public class HomePanel : UIScene
{
    
    private GameObject closeBtn = null;
    private GameObject infoBtn = null;
    private GameObject levelBtn = null;
    private GameObject friendBtn = null;
    private GameObject hangBtn = null;

    public static HomePanel Open()
    {
        HomePanel panel = UIManager.Instance.FindUISceneByType<HomePanel>(false);
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<HomePanel>("UI/Panel/Home/HomePanel", true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        return panel;
    }

    protected override void OnUIResLoaded()
    {
        closeBtn = rootTransform.Find("Static/ButtonClose").gameObject;
        UIEventListener.Get(closeBtn).onClick = OnClick_Close;

        infoBtn = rootTransform.Find("btns/infoBtn").gameObject;
        levelBtn = rootTransform.Find("btns/levelBtn").gameObject;
        friendBtn = rootTransform.Find("btns/friendBtn").gameObject;
        hangBtn = rootTransform.Find("btns/hangBtn").gameObject;

        UIEventListener.Get(infoBtn).onClick = ClickInfoBtn;
        UIEventListener.Get(levelBtn).onClick = ClickLevelBtn;
        UIEventListener.Get(friendBtn).onClick = ClickFriendBtn;
        UIEventListener.Get(hangBtn).onClick = ClickHangBtn;

        PelnoTra.RolePropertyComponent playerProp = PelnoTra.LPersistentData.props;
        // The role id falls back to 0 when there is no local property component, and the request
        // is still sent with that 0.
        ulong roleId = (playerProp == null) ? 0 : playerProp.GetBaseProp<ulong>(RolebaseAttribute.RoleID);

        HomeManager.Instance.RequestHomeInfo(roleId);
    }

    protected override void OnPreDestroy()
    {

    }

    void OnClick_Close(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
    }
    void ClickInfoBtn(GameObject obj)
    {
        HomeInfoPanel.Open(HomeInfoPanel.PanelType.Info);
    }

    void ClickLevelBtn(GameObject obj)
    {
        // Unlike the info and friend buttons, this one replaces the home menu: BreedPanel opens
        // and then this scene closes.
        BreedPanel.Open();

        UIManager.Instance.CloseScene(this);
    }

    void ClickFriendBtn(GameObject obj)
    {
        HomeFriendsPanel.Open();
    }
    void ClickHangBtn(GameObject obj)
    {
        Network.Messages.U2GS_EnterHome msg = new Network.Messages.U2GS_EnterHome();
        PelnoTra.RolePropertyComponent playerProp = PelnoTra.LPersistentData.props;
        // This is the same role-id lookup as in OnUIResLoaded, using 0 when the properties are
        // missing.
        msg.m_roleID = (playerProp == null) ? 0 : playerProp.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
        Debug.LogError("send U2GS_EnterHome:" + msg.m_roleID);
        msg.m_flag = 1;
        Network.Networker.Instance.SendMessage(msg);
    }
}
