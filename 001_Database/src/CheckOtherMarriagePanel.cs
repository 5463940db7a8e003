/*
 * Shows the marriage status of another player being inspected. It has two layouts: a single view
 * with the player's name, sex and portrait, and a couple view with both partners, the wedding date
 * and how long they have been together. When resources finish loading, the panel copies roleInfo
 * and marriageInfo from CheckOtherManager, so that data must already be there when the scene is
 * opened. It then picks the layout from marriageInfo. All artwork is loaded asynchronously through
 * InitBgTexture, and the EquipCamera opened at load is closed again in OnPreDestroy.
 */
using System;
using Common;
using Locale;
using Network.Messages;
using UnityEngine;

public class CheckOtherMarriagePanel : UIScene
{
    /// <summary>
    /// Resource paths for the left-side artwork. The male and female textures are reused by every
    /// single and couple slot that shows a figure.
    /// </summary>
    private string bgPath = "Textures/UI/Marriage_Bg_1";
    private string coupleTexPath = "Textures/UI/Marriage_Bg_2";
    private string maleTexture = "Textures/UI/Marriage_Man";
    private string femaleTexture = "Textures/UI/Marriage_Woman";

    private Transform mTrans;
    private GameObject singlePanel;
    private GameObject couplePanel;
    private UITexture bgTexture;
    private UITexture coupleTexture;
    private UILabel singleName;
    private UISprite singleSex;
    private UILabel wifeName;
    private UILabel husbandName;
    private UILabel marriageTime;
    private UILabel handInHandTime;
    private UILabel singleTip;
    private UILabel coupleTip;
    private UISprite sexSprite1;
    private UISprite sexSprite2;
    private GameObject femaleAndFemale;
    private GameObject maleAndMale;
    private GameObject maleAndFemale;

    private UITexture femaleAndFemale_left;
    private UITexture femaleAndFemale_right;
    private UITexture maleAndMale_left;
    private UITexture maleAndMale_right;
    private UITexture maleAndFemale_left;
    private UITexture maleAndFemale_right;
    private UITexture singleMaleTexture;
    private UITexture singleFemaleTexture;
    private UISprite singlePhoto;
    private UISprite coupleMyPhoto;
    private UISprite coupleOtherPhoto;

    /// <summary>
    /// Snapshots taken once in OnUIResLoaded. Data that arrives later in the manager is not picked
    /// up by this panel.
    /// </summary>
    private GS2U_LookRPInfo_Marriage marriageInfo;
    private GS2U_LookRPInfo_Result roleInfo;

    /// <summary>
    /// Resolves every widget first, because InitMarriagePanel and its helpers write to these fields
    /// without null checks and depend on every path below existing in the prefab.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        roleInfo = Singleton<CheckOtherManager>.Instance.roleInfo;
        marriageInfo = Singleton<CheckOtherManager>.Instance.marriageInfo;

        mTrans = rootTransform.Find("Anchor");
        singlePanel = mTrans.Find("couplePanel/right/single").gameObject;
        couplePanel = mTrans.Find("couplePanel/right/couple").gameObject;
        bgTexture = mTrans.Find("couplePanel/left/bg").GetComponent<UITexture>();
        coupleTexture = mTrans.Find("couplePanel/left/couple").GetComponent<UITexture>();

        singleName = mTrans.Find("couplePanel/right/single/name").GetComponent<UILabel>();
        singleSex = mTrans.Find("couplePanel/right/single/sex").GetComponent<UISprite>();

        wifeName = mTrans.Find("couplePanel/right/couple/wife/name").GetComponent<UILabel>();
        husbandName = mTrans.Find("couplePanel/right/couple/husband/name").GetComponent<UILabel>();

        sexSprite1 = mTrans.Find("couplePanel/right/couple/wife/sex").GetComponent<UISprite>();
        sexSprite2 = mTrans.Find("couplePanel/right/couple/husband/sex").GetComponent<UISprite>();
        marriageTime = mTrans.Find("couplePanel/right/couple/proposeTime/value").GetComponent<UILabel>();
        handInHandTime = mTrans.Find("couplePanel/right/couple/togetherTime/value").GetComponent<UILabel>();

        singleTip = mTrans.Find("couplePanel/right/single/tips/tip").GetComponent<UILabel>();
        coupleTip = mTrans.Find("couplePanel/right/couple/tips/tip").GetComponent<UILabel>();

        femaleAndFemale = mTrans.Find("couplePanel/left/femaleAndFemale").gameObject;
        maleAndMale = mTrans.Find("couplePanel/left/maleAndMale").gameObject;
        maleAndFemale = mTrans.Find("couplePanel/left/maleAndFemale").gameObject;

        femaleAndFemale_left = mTrans.Find("couplePanel/left/femaleAndFemale/left").GetComponent<UITexture>();
        femaleAndFemale_right = mTrans.Find("couplePanel/left/femaleAndFemale/right").GetComponent<UITexture>();
        maleAndMale_left = mTrans.Find("couplePanel/left/maleAndMale/left").GetComponent<UITexture>();
        maleAndMale_right = mTrans.Find("couplePanel/left/maleAndMale/right").GetComponent<UITexture>();
        maleAndFemale_left = mTrans.Find("couplePanel/left/maleAndFemale/left").GetComponent<UITexture>();
        maleAndFemale_right = mTrans.Find("couplePanel/left/maleAndFemale/right").GetComponent<UITexture>();
        singleMaleTexture = mTrans.Find("couplePanel/left/singleMale").GetComponent<UITexture>();
        singleFemaleTexture = mTrans.Find("couplePanel/left/singleFemale").GetComponent<UITexture>();
        singlePhoto = mTrans.Find("couplePanel/right/single/photo").GetComponent<UISprite>();
        coupleMyPhoto = mTrans.Find("couplePanel/right/couple/husband/photo").GetComponent<UISprite>();
        coupleOtherPhoto = mTrans.Find("couplePanel/right/couple/wife/photo").GetComponent<UISprite>();
        InitBgTexture(bgPath, bgTexture);
        // Paired with CloseCamera in OnPreDestroy.
        UIManager.Instance.OpenCamera(CameraType.EquipCamera);
        InitMarriagePanel();
    }

    /// <summary>
    /// Click handler for item widgets. It opens the item tips panel only when the widget's attached
    /// data is a Cfgitem, so widgets holding other data are ignored.
    /// </summary>
    void ClickItem(GameObject obj)
    {
        Database.Cfgitem item = UICustomDataHolder.Get(obj).data as Database.Cfgitem;
        if (item != null)
        {
            Singleton<global::UICommon.BaseTips>.Instance.TipsPanelShow(item.id, obj, true, null, null, null, true);
        }
    }

    /// <summary>
    /// An m_id of 0 is taken to mean the player has no marriage record, which selects the single
    /// layout. Any other id selects the couple layout.
    /// </summary>
    private void InitMarriagePanel()
    {
        if (marriageInfo.m_id == 0)
            InitSinglePanel();
        else
            InitCouplePanel();
    }

    /// <summary>
    /// Fills the single layout from roleInfo alone. It hides the couple artwork and panel so
    /// leftovers of the other layout stay hidden, then picks the single figure by sex.
    /// </summary>
    private void InitSinglePanel()
    {
        int sex = roleInfo.m_sex;
        singleTip.text = TextManager.GetText_S(TextDef.marriage_single);
        singleName.text = roleInfo.m_roleName;
        singleSex.spriteName = PlayerCareer.GetSexIcon(sex);
        singlePhoto.spriteName = GetPhotoSpriteName(sex);
        coupleTexture.gameObject.SetActive(false);
        couplePanel.SetActive(false);
        singlePanel.SetActive(true);
        InitSingleTexture();
    }

    /// <summary>
    /// Any nonzero sex value maps to Marriage_Head_1 and only 0 maps to Marriage_Head_2. For
    /// example, 1 or 2 both give Head_1.
    /// </summary>
    private string GetPhotoSpriteName(int sex)
    {
        if (sex != 0)
        {
            return "Marriage_Head_1";
        }
        return "Marriage_Head_2";
    }

    /// <summary>
    /// The inspected player is always written to the husband widgets and the partner to the wife
    /// widgets, whatever either one's sex is.
    /// </summary>
    private void InitCouplePanel()
    {
        coupleTip.text = TextManager.GetText_S(TextDef.characters_countdown1);
        InitBgTexture(coupleTexPath,coupleTexture);
        int sex = roleInfo.m_sex;
        husbandName.text = roleInfo.m_roleName;
        wifeName.text = marriageInfo.m_name;
        sexSprite2.spriteName = PlayerCareer.GetSexIcon(sex);
        sexSprite1.spriteName = PlayerCareer.GetSexIcon(marriageInfo.m_sex);
        coupleMyPhoto.spriteName = GetPhotoSpriteName(sex);
        coupleOtherPhoto.spriteName = GetPhotoSpriteName(marriageInfo.m_sex);
        // m_weddingDay is a second offset from GameTime.beginAt. Adding it gives the calendar date
        // shown in marriageTime.
        DateTime updateTime = GameTime.beginAt.AddSeconds(marriageInfo.m_weddingDay);
        // Elapsed seconds since the wedding, computed as unsigned and then split into days, hours
        // and minutes by GetTogtherTime.
        uint time = (uint)GameTime.GetCurTime - marriageInfo.m_weddingDay;
        handInHandTime.text = GetTogtherTime(time);
        marriageTime.text = string.Format(TextManager.GetText_S(TextDef.marriage_marrytime), updateTime.Year, updateTime.Month, updateTime.Day);
        coupleTexture.gameObject.SetActive(true);
        couplePanel.SetActive(true);
        singlePanel.SetActive(false);
        InitCoupleTexture();
    }

    /// <summary>
    /// Chooses which pair of figures to show. Mixed sexes always get the male figure on the left
    /// and the female figure on the right. Same-sex couples use the female pair when the sex is
    /// Female, otherwise the male textures.
    /// </summary>
    private void InitCoupleTexture()
    {
        singleMaleTexture.gameObject.SetActive(false);
        singleFemaleTexture.gameObject.SetActive(false);
        int sex = roleInfo.m_sex;
        if (marriageInfo.m_sex != sex)
        {
            maleAndFemale.SetActive(true);
            femaleAndFemale.SetActive(false);
            maleAndMale.SetActive(false);
            InitBgTexture(maleTexture, maleAndFemale_left);
            InitBgTexture(femaleTexture, maleAndFemale_right);
        }
        else
        {
            maleAndFemale.SetActive(false);
            // When both share a sex value that is neither Female nor Male, neither group is
            // activated, yet the else branch below still loads the male textures into the hidden
            // group.
            femaleAndFemale.SetActive(sex == (int)Sex.Female);
            maleAndMale.SetActive(sex == (int)Sex.Male);
            if (sex == (int)Sex.Female)
            {
                InitBgTexture(femaleTexture, femaleAndFemale_left);
                InitBgTexture(femaleTexture, femaleAndFemale_right);
            }
            else
            {
                InitBgTexture(maleTexture, maleAndMale_left);
                InitBgTexture(maleTexture, maleAndMale_right);
            }
        }
    }

    /// <summary>
    /// Hides all three couple groups, then shows one single figure: female for Sex.Female, male for
    /// every other value.
    /// </summary>
    private void InitSingleTexture()
    {
        maleAndFemale.SetActive(false);
        femaleAndFemale.SetActive(false);
        maleAndMale.SetActive(false);
        if (roleInfo.m_sex == (int)Sex.Female)
        {
            singleMaleTexture.gameObject.SetActive(false);
            singleFemaleTexture.gameObject.SetActive(true);
            InitBgTexture(femaleTexture, singleFemaleTexture);
        }
        else
        {
            singleMaleTexture.gameObject.SetActive(true);
            singleFemaleTexture.gameObject.SetActive(false);
            InitBgTexture(maleTexture, singleMaleTexture);
        }
    }

    /// <summary>
    /// Worked example: 90061 seconds gives 1 day (90061/86400), leaving 3661, which gives 1 hour,
    /// leaving 61, which gives 1 minute. Leftover seconds are dropped.
    /// </summary>
    private string GetTogtherTime(uint time)
    {
        uint day = time / 86400;
        time %= 86400;
        uint hour = time / 3600;
        time %= 3600;
        uint minute = time / 60;
        return string.Format(TextManager.GetText_S(TextDef.marriage_handtime), day, hour, minute);
    }

    /// <summary>
    /// The UIManager null check covers teardown when the manager is already gone.
    /// </summary>
    protected override void OnPreDestroy()
    {
        if (UIManager.Instance != null)
        {
            UIManager.Instance.CloseCamera(CameraType.EquipCamera);
        }
    }

    /// <summary>
    /// Loads a texture by path and assigns it in the load callback, which may fire after the panel
    /// is gone.
    /// </summary>
    void InitBgTexture(string bgPath, UITexture uiTexture)
    {
        TextureLoader.AsyncLoadTexture(bgPath, delegate(UnityEngine.Object retObject)
        {
            Texture2D tmpTexture = retObject as Texture2D;
            // Unity's overloaded null check: if the panel was destroyed while loading, the texture
            // is unloaded instead of being assigned.
            if (this != null)
            {
                if (uiTexture != null && tmpTexture != null)
                {
                    uiTexture.mainTexture = tmpTexture;
                }
                // Each texture loaded while the panel is alive is recorded in m_dynaUsedTextures,
                // even when the target widget is null.
                m_dynaUsedTextures.Add(tmpTexture);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tmpTexture);
            }
        });

    }
}
