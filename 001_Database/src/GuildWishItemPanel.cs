/*
 * Lists configured pets that the mount-and-pet manager knows and lets the player post a guild wish
 * for one of them. UpdateUI walks the pet config table and fills one row per known pet with the
 * fragments held against the fragments needed. Rows are pooled under the grid by name and reused
 * on later calls. Clicking a row opens a confirm dialog whose OK button asks the guild manager to
 * post a wish for that pet's fragment item. Closing only deactivates the panel, so the owner can
 * show it again and call UpdateUI.
 */
using UnityEngine;
using Common;
using Goods;
using Database;

public class GuildWishItemPanel : UIScene
{
    private GameObject tmp;
    private UILabel tips;
    private UIScrollView scrol;
    private UIGrid grid;

    private GameObject close;

    private Guild.GuildManager mgr;

    protected override void OnUIResLoaded()
    {
        mgr = Guild.GuildManager.Instance;
        tmp = rootTransform.Find("tmp").gameObject;
        close = rootTransform.Find("mask").gameObject;
        tips = rootTransform.Find("tips").GetComponent<UILabel>();
        tips.text = Locale.TextManager.GetText_S(Locale.TextDef.guild_wishstrings_5);
        scrol = rootTransform.Find("panel").GetComponent<UIScrollView>();
        grid = rootTransform.Find("panel/grid").GetComponent<UIGrid>();

       // The mask object acts as the close area; clicking it hides the panel rather than
       // destroying it.
       UIEventListener.Get(close).onClick = ClosePanel;

       UpdateUI();
    }

    protected override void OnPreDestroy()
    {
    }

    public void ClosePanel(GameObject obj)
    {
        // Resetting the scroll here means the list starts at the top the next time it is shown.
        scrol.ResetPosition();
        gameObject.SetActive(false);
    }

    public void UpdateUI()
    {
        Transform child = null;
        Transform pGrid = grid.transform;
        Cfgpet[] cfgPets = Cfgpet.GetAll();
        Cfgpet cfg = null;
        MountAndPet.MAPNode node = null;
        for (int i = 0; i < cfgPets.Length; i++)
        {
            cfg = cfgPets[i];
            // Pets with no entry in the mount-and-pet manager get no row at all.
            node = MountAndPet.MAndPManager.Instance.GetInfoByID((ushort)cfg.PetID);
            if (node != null)
            {
                // Rows are named by the config index i, not the visible position, so each pet
                // always lands in the same pooled row across calls.
                child = pGrid.Find(i.ToString());
                if (child == null)
                {
                    child = NGUITools.AddChild(pGrid.gameObject, tmp).transform;
                    child.name = i.ToString();
                }
                child.gameObject.SetActive(true);

                // need_fragment holds the fragment item ID at index 0 and the required count at
                // index 1.
                int need = cfg.need_fragment[1];
                int curFragment = Goods.BackpackInfoManager.Instance.GetItemCountInBag(cfg.need_fragment[0]);
                child.Find("text").GetComponent<UILabel>().text = curFragment + "/" + need;
                // The float cast avoids integer division; with 7 held and 20 needed the label
                // reads "7/20" and the bar 0.35, where integer division would give 0.
                child.Find("progress").GetComponent<UIProgressBar>().value = curFragment / (float)need;
                UIResourPath.SetAllIcon(ResourceType.Item, child.Find("Item/Icon").GetComponent<UISprite>(), node.Icon.ToString());
                child.Find("Item/qulality").GetComponent<UISprite>().spriteName = "PetFrame" + cfg.Petquality;
                // The config row is attached to the row object so ClickPet can read it back.
                UICustomDataHolder.Get(child.gameObject).data = cfg;
                UIEventListener.Get(child.gameObject).onClick = ClickPet;
            }
        }

        grid.Reposition();
    }

    private void ClickPet(GameObject obj)
    {
        UIButtonDefine define = obj.GetComponent<UIButtonDefine>();
        if (define != null)
        {
            EventSound.play((int)define.type);
        }

        // This reads back the Cfgpet stored in UpdateUI; any other data ends the click with no
        // dialog.
        Cfgpet cfg = UICustomDataHolder.Get(obj).data as Cfgpet;
        if (cfg == null)
            return;

        ButtonInformation ok = new ButtonInformation(), cancel = new ButtonInformation();
        ok.buttonName = Locale.TextManager.Instance.GetText(Locale.TextDef.C_4);
        cancel.buttonName = Locale.TextManager.Instance.GetTextCancel();

        ok.buttonDelegate = (GameObject o) => {
            mgr.RequestGuildSupplicate((ushort)cfg.need_fragment[0]);
        };

        // The target count depends on pet quality and is formatted into the prompt together with
        // the pet name.
        int goodN = mgr.GetGuildWishValueN(cfg.Petquality);
        string showInfo = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.guild_wishstrings_4), goodN, cfg.PetName);
        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, showInfo, ok, cancel, 0, MsgPriority.Low, true, true);
    }
}
