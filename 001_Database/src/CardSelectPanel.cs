/*
 * Lets the player pick one identity-card field (hometown, location, age, blood type, birth month
 * or day, or zodiac) from NGUI drop-down lists, then sends the choice to FriendsManager. Open
 * stores the layout and field kind in static fields before it opens or reactivates the scene, and
 * OnUIResLoaded finds the child objects, wires the clicks and calls Init to fill the grids. Each
 * list item is a clone of a template made by GetClickObj; clicking one records the value in a
 * selection field and collapses its list through ShowInfo. ShowInfo also shows the confirm
 * buttons, and ClickSureBtn sends the chosen values before closing the scene.
 */
using Common;
using UnityEngine;
using System.Collections.Generic;

public class CardSelectPanel : UIScene
{
    private Transform mTran;
    private GameObject one;
    private GameObject two;

    private GameObject clickBg;  //事件阻挡透明蒙层

    private GameObject closeBtn;
    #region 自定义名称

    //一个按钮
    private GameObject one_arrow; // 点击打开的按钮
    private UILabel one_label; // 自身的文字提示
    private GameObject one_tmp; // 对应的按钮子物体预设
    private UIGrid oneGrid; // OneGrid panel 预设对应UIGrid
    private TweenPosition oneTween; // oneGrid 物体上的移动脚本组件
    private UIScrollView oneScView; //  one对应的UIscrollview组件
    //二个按钮
    private GameObject leftArrow;
    private GameObject rightArrow;
    private UILabel leftLabel;
    private UILabel rightLabel;
    private GameObject twoTmp;  // 对应按钮的子物体预设
    private UIGrid leftGrid; // left 对应的UIGrid
    private UIGrid rightGrid; // right对应的UIGrid
    private TweenPosition leftTp; // left 物体对应的tween组件
    private TweenPosition rightTp; // right 物体对应的tween组件
    private UIScrollView leftScrollView; //left 关联UIScrollView
    private UIScrollView rightScrollview;  //right  关联UIScrollview

    //确认与取消按钮
    private GameObject buttons;
    private GameObject sureBtn;
    private GameObject cancelBtn;
    #endregion

    /// <summary>
    /// Static so that Open can set them before an instance exists; Init, the click handlers and
    /// ClickSureBtn read them afterward.
    /// </summary>
    private static CardSelectPanelTyp showType;
    private static InfoType mInfoType;
    /// <summary>
    /// The selection fields use null or 0 to mean nothing is chosen yet, and ShowInfo relies on
    /// that to decide whether to show the confirm buttons.
    /// </summary>
    private Database.Cfgidentity_area currentSelectProvince;
    private Database.Cfgidentity_area currentSelectCity;
    private int currentSelectAge;
    private Database.Cfgidentity_zodiac currentSelectZodiac;
    private int currentBirthMonth;
    private int currentBirthDay;
    private int currentSelectBlood;

    #region 方法
    /// <summary>
    /// The statics are written first, so the instance reads the new layout and field kind. An
    /// existing instance is only reactivated; otherwise the scene is loaded from its resource path.
    /// </summary>
    public static CardSelectPanel Open(CardSelectPanelTyp type, InfoType infoType)
    {
        mInfoType = infoType;
        showType = type;
        CardSelectPanel dlg = UIManager.Instance.FindUISceneByType<CardSelectPanel>();
        if (dlg == null)
        {
            dlg = UIManager.Instance.OpenScene<CardSelectPanel>("UI/Panel/PlayerInfoPanel/CardSelectPanel"); 
        }
        else
        {
            dlg.rootGameObject.SetActive(true);
        }      
        return dlg;
    }

    public static void Close()
    {
        // Does nothing when no instance of the panel is open.
        CardSelectPanel dlg = UIManager.Instance.FindUISceneByType<CardSelectPanel>();
        if (dlg != null)
        {
           UIManager.Instance.CloseScene(dlg);
        }
    }

    /// <summary>
    /// Caches children by fixed hierarchy paths. All three arrows share ClickArrow, which tells
    /// them apart by reference. Init runs last because it writes to the labels and grids looked up
    /// here.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        mTran = _rootTransform;
        one = mTran.Find("Anchor/one").gameObject;
        two = mTran.Find("Anchor/two").gameObject;

        clickBg = mTran.Find("Anchor/Title/BackSprite").gameObject;
        closeBtn = mTran.Find("Anchor/Title/Close").gameObject;
        if (closeBtn != null)
        {
            UIEventListener.Get(closeBtn).onClick = OnClose;
        }
        if (clickBg != null)
        {
            UIEventListener.Get(clickBg).onClick = ClickBg;
        }

        #region 查找
        //1
        one_arrow = mTran.Find("Anchor/one/arrow").gameObject;
        if (one_arrow != null)
        {
            UIEventListener.Get(one_arrow).onClick = ClickArrow;
        }
        one_label = mTran.Find("Anchor/one/Label").GetComponent<UILabel>();
        one_tmp = mTran.Find("Anchor/one/tmp").gameObject;
        oneGrid = mTran.Find("Anchor/one/detailPanel/detail/panel/grid").GetComponent<UIGrid>();
        oneTween = mTran.Find("Anchor/one/detailPanel/detail").GetComponent<TweenPosition>();
        oneScView = mTran.Find("Anchor/one/detailPanel/detail/panel").GetComponent<UIScrollView>();
        //2
        leftArrow = mTran.Find("Anchor/two/left/arrow").gameObject;
        if (leftArrow != null)
        {
            UIEventListener.Get(leftArrow).onClick = ClickArrow;
        }
        rightArrow = mTran.Find("Anchor/two/right/arrow").gameObject;
        if (rightArrow != null)
        {
            UIEventListener.Get(rightArrow).onClick = ClickArrow;
        }

        leftLabel = mTran.Find("Anchor/two/left/Label").GetComponent<UILabel>();
        rightLabel = mTran.Find("Anchor/two/right/Label").GetComponent<UILabel>();
        twoTmp = mTran.Find("Anchor/two/tmp").gameObject;
        leftGrid = mTran.Find("Anchor/two/left/detailPanel/detail/panel/grid").GetComponent<UIGrid>();
        rightGrid = mTran.Find("Anchor/two/right/detailPanel/detail/panel/grid").GetComponent<UIGrid>();
        leftTp = mTran.Find("Anchor/two/left/detailPanel/detail").GetComponent<TweenPosition>();
        rightTp = mTran.Find("Anchor/two/right/detailPanel/detail").GetComponent<TweenPosition>();
        leftScrollView = mTran.Find("Anchor/two/left/detailPanel/detail/panel").GetComponent<UIScrollView>();
        rightScrollview = mTran.Find("Anchor/two/right/detailPanel/detail/panel").GetComponent<UIScrollView>();

        //button
        buttons = mTran.Find("Anchor/buttons").gameObject;
        sureBtn = mTran.Find("Anchor/buttons/sure").gameObject;
        if (sureBtn != null)
        {
            UIEventListener.Get(sureBtn).onClick = ClickSureBtn;
        }
        cancelBtn = mTran.Find("Anchor/buttons/cancel").gameObject;
        if (cancelBtn != null)
        {
            // Cancel closes without sending anything; OnClose ignores its argument, so null is
            // passed.
            UIEventListener.Get(cancelBtn).onClick = (o) => { OnClose(null); };
        }
        #endregion

        Init();
    }

    // 按钮处理
    private void ClickSureBtn(GameObject obj)
    {
        // Each branch casts the chosen values to byte. For area types a missing province or city
        // is sent as 0; for example, province id1 3 with city id2 12 sends EditHometown(3, 12).
        if (mInfoType == InfoType.Hometown)
        {
            byte id1 = currentSelectProvince == null ? (byte)0 : (byte)currentSelectProvince.id1;
            byte id2 = currentSelectCity == null ? (byte)0 : (byte)currentSelectCity.id2;
            FriendsManager.Instance.EditHometown(id1,id2);
        }
        else if (mInfoType == InfoType.Location)
        {
            byte id1 = currentSelectProvince == null ? (byte)0 : (byte)currentSelectProvince.id1;
            byte id2 = currentSelectCity == null ? (byte)0 : (byte)currentSelectCity.id2;
            FriendsManager.Instance.EditLocation(id1, id2);
        }
        else if (mInfoType == InfoType.Age)
        {
            FriendsManager.Instance.EditAge((byte)currentSelectAge);
        }
        else if (mInfoType == InfoType.Blood)
        {
            FriendsManager.Instance.EditBlood((byte)currentSelectBlood);
        }
        else if (mInfoType == InfoType.BirthMonth)
        {
            // The month and day are always sent together, whichever of the two fields opened the
            // panel.
            FriendsManager.Instance.EditBirth((byte)currentBirthMonth, (byte)currentBirthDay);
        }
        else if (mInfoType == InfoType.BirthDay)
        {
            // The month sent is the one currently chosen on this panel, which starts as the one
            // on the stored card.
            FriendsManager.Instance.EditBirth((byte)currentBirthMonth,(byte)currentBirthDay);
        }
        else if (mInfoType == InfoType.Constellation)
        {
            // Sends the id of the zodiac entry that ClicZodiac stored.
            FriendsManager.Instance.EditZodiac((byte)currentSelectZodiac.id);
        }
        // Runs after every branch, so the panel closes once the edit call is made.
        OnClose(null);
    }


    /// <summary>
    /// Shows only the layout chosen by showType, then fills the grid or grids for mInfoType. For
    /// area types only the left column is filled here; city lists are built later by ClickProvince.
    /// </summary>
    private void Init()
    {
        one.SetActive(showType == CardSelectPanelTyp.One);
        two.SetActive(showType == CardSelectPanelTyp.Two);
        if (mInfoType == InfoType.Hometown || mInfoType == InfoType.Location)
        {
            leftLabel.text = Locale.TextManager.GetText_S(Locale.TextDef.friend_6);
            rightLabel.text = Locale.TextManager.GetText_S(Locale.TextDef.friend_7);
            // Each key maps to an array of area entries for one province. The first entry supplies
            // the province id and name, and the whole array is stored on the button for
            // ClickProvince.
            List<int> keys = Database.Cfgidentity_area.GetKeys();
            for (int i = 0; i < keys.Count; i++)
            {
                Database.Cfgidentity_area[] configs = Database.Cfgidentity_area.GetById(keys[i]);
                if (configs != null)
                {
                    Database.Cfgidentity_area info = configs[0];
                   GameObject go =  GetClickObj(leftGrid, twoTmp, info.id1.ToString(), info.area1,leftScrollView);
                   UICustomDataHolder.Get(go).data = configs;
                   UIEventListener.Get(go).onClick = ClickProvince;
                }
            }
        }
        else if (mInfoType == InfoType.Age)
        {//年龄
            one_label.text = Locale.TextManager.GetText_S(Locale.TextDef.friend_8);
            // Read as an inclusive [min, max] pair; for example, [18, 60] creates 43 buttons, each
            // named and labelled with its age.
            int[] ary = Database.Cfgglobalsetup.GetIntArray("identity_age_limit");
            if (ary != null)
            {
                for (int i = ary[0]; i <= ary[1]; i++)
                {
                    UIEventListener.Get(GetClickObj(oneGrid,one_tmp,i.ToString(),i.ToString(),oneScView)).onClick = ClicAge;
                }
            }
        }
        else if (mInfoType == InfoType.BirthDay || mInfoType == InfoType.BirthMonth)
        {//生日
			// Starts from the stored card so that confirming without changes keeps the current
			// birthday. A missing card or a 0 value counts as unset, and the prompt text is shown
			// instead.
			Network.Messages.GS2U_Identity_Ack info = FriendsManager.Instance.playerCardInfo;
			int month = info == null ? 0 : info.m_idi_birthmonth;
			currentBirthMonth = month;
            
            int day = info == null ? 0 : info.m_idi_birthday;
            currentBirthDay = day;

            leftLabel.text = month == 0 ? Locale.TextManager.GetText_S(Locale.TextDef.friend_9) : month.ToString() ;
            // The day label shows a prompt if either value is 0, because a day is meaningless
            // without a month.
            rightLabel.text = month == 0  || day == 0 ? Locale.TextManager.GetText_S(Locale.TextDef.friend_10) : day.ToString();

            for (int i = 1; i <= 12; i++)
            {
                UIEventListener.Get(GetClickObj(leftGrid,twoTmp,i.ToString(),i.ToString(),leftScrollView)).onClick = ClicMonth;
            }

            // The day list is built only when a month is known. Otherwise the right column stays
            // empty, and ClickArrow refuses to open it.
            if (month > 0)
            {//选择了月份
                // The day variable is reused here as the number of days to list; the stored day is
                // already in currentBirthDay.
                day = GetDayByMonth(month);
                for (int i = 1; i <= day; i++)
                {
                    UIEventListener.Get(GetClickObj(rightGrid, twoTmp, i.ToString(), i.ToString(), rightScrollview)).onClick = ClickDay;
                }
            }
        }
        else if (mInfoType == InfoType.Blood)
        {//血型
            one_label.text = Locale.TextManager.GetText_S(Locale.TextDef.friend_11);
            // Blood ids run from 1 to 4. The item name is the id, so ClickBlood can parse it back,
            // while the label shows the name from FriendsManager.
            for (int i = 1; i <= 4; i++)
            {
                UIEventListener.Get(GetClickObj(oneGrid, one_tmp, i.ToString(), FriendsManager.Instance.GetBloodName(i), oneScView)).onClick = ClickBlood;
            }
        }
        else if (mInfoType == InfoType.Constellation)
        {//星座
            one_label.text = Locale.TextManager.GetText_S(Locale.TextDef.friend_12);
            Database.Cfgidentity_zodiac[] list = Database.Cfgidentity_zodiac.GetAll();
            foreach (var l in list)
            {
                // Null entries are skipped. The zodiac entry itself is stored on the button, so
                // ClicZodiac needs no lookup.
                if (l != null)
                {
                    GameObject go = GetClickObj(oneGrid, one_tmp, l.id.ToString(), l.name, oneScView);
                    UICustomDataHolder.Get(go).data = l;
                    UIEventListener.Get(go).onClick = ClicZodiac;
                }
            }
        }
    }


   //克隆对应预设得到按钮，并赋值参数
    private GameObject GetClickObj(UIGrid parent,GameObject tmp,string name,string text,UIScrollView scrollView)
    {
        // The clone's name carries the value that the handlers parse back, and the value label
        // shows the text.
        GameObject obj = NGUITools.AddChild(parent.gameObject, tmp);
        obj.SetActive(true);
        obj.name = name;
        obj.transform.Find("value").GetComponent<UILabel>().text = text;
        UIDragScrollView dscv =  obj.transform.Find("bg").GetComponent<UIDragScrollView>();
        // Linking the drag component to the scroll view lets the player drag the list by its
        // items.
        dscv.scrollView = scrollView;
        parent.repositionNow = true;
        // Returns the bg child rather than the clone. That is why the handlers read
        // obj.transform.parent.name and why the data holders sit on bg.
        return dscv.gameObject;
    }

    //年龄点击处理
    private void ClicAge(GameObject obj)
    {
        // The clicked bg's parent is the clone, whose name was set to the age string, so int.Parse
        // below gets a number.
        one_label.text = obj.transform.parent.name;
        currentSelectAge = int.Parse(one_label.text);
        ShowInfo(oneTween,false);
    }
    //血型点击处理
    private void ClickBlood(GameObject obj)
    {
        int bloodId = int.Parse(obj.transform.parent.name);
        one_label.text = FriendsManager.Instance.GetBloodName(bloodId);
        currentSelectBlood = bloodId;
        ShowInfo(oneTween,false);
    }

    //月份点击处理
    private void ClicMonth(GameObject obj)
    {
        leftLabel.text = obj.transform.parent.name;
        currentBirthMonth = int.Parse(leftLabel.text);
        // The day list is cleared and rebuilt for the new month; for example, month 2 gives 29 day
        // buttons.
        rightScrollview.ResetPosition();
        // Destroy takes effect at the end of the frame, so childCount does not change during the
        // loop and forward indexing reaches every child.
        for (int j = 0; j < rightGrid.transform.childCount; j++)
        {
            GameObject.Destroy(rightGrid.transform.GetChild(j).gameObject);
        }
        // The day is reset to 1 so that, for example, day 31 from a previous month cannot stay
        // selected after picking a 30-day month.
        currentBirthDay = 1;
        rightLabel.text = "1";
        int day = GetDayByMonth(currentBirthMonth);
        for (int i = 1; i <= day; i++)
        {
            UIEventListener.Get(GetClickObj(rightGrid, twoTmp, i.ToString(), i.ToString(), rightScrollview)).onClick = ClickDay;
        }
        ShowInfo(leftTp, false);
    }

    private void ClickDay(GameObject obj)
    {
        rightLabel.text = obj.transform.parent.name;
        currentBirthDay = int.Parse(rightLabel.text);
        ShowInfo(rightTp, false);
    }


    //星座点击
    private void ClicZodiac(GameObject obj)
    {
        // Reads the entry that Init stored on this bg object. Without one, the click is ignored.
        Database.Cfgidentity_zodiac info = UICustomDataHolder.Get(obj).data as Database.Cfgidentity_zodiac;
        if (info == null)
        {
            return;
        }
        one_label.text = info.name;
        currentSelectZodiac = info;
        ShowInfo(oneTween, false);
    }

    //省级点击处理
    private void ClickProvince(GameObject obj)
    {
        // The old city list is cleared and the city is set to null before reading the data, so an
        // invalid click leaves no stale city selected.
        rightScrollview.ResetPosition();
        for (int j = 0; j < rightGrid.transform.childCount; j++)
        {
            GameObject.Destroy(rightGrid.transform.GetChild(j).gameObject);
        }
        currentSelectCity = null;
        Database.Cfgidentity_area[] areas = UICustomDataHolder.Get(obj).data as Database.Cfgidentity_area[];
        if (areas == null)
        {
            return;
        }
        leftLabel.text = areas[0].area1;
        currentSelectProvince = areas[0];
        // Builds one city button per area entry of the province and selects the first by default.
        // For example, a province with 5 entries gives 5 buttons, and the first entry is selected.
        for (int i = 0; i < areas.Length; i++)
        {
            GameObject go =  GetClickObj(rightGrid, twoTmp, areas[i].id2.ToString(), areas[i].area2, rightScrollview);
            UIEventListener.Get(go).onClick = ClickCity;
            UICustomDataHolder.Get(go).data = areas[i];
            if (i == 0)
            {//默认选中第一个子市
                rightLabel.text = areas[i].area2;
                currentSelectCity = areas[i];
            }
        }
        ShowInfo(leftTp, false);
    }
    
    //城市点击处理
    private void ClickCity(GameObject obj)
    {
        // Reads the area entry that ClickProvince stored on this button.
        currentSelectCity = UICustomDataHolder.Get(obj).data as Database.Cfgidentity_area;
        rightLabel.text = currentSelectCity.area2;
        ShowInfo(rightTp, false);
    }

    //箭头处理
    private void ClickArrow(GameObject obj)
    {
        // Each arrow toggles its own list. The right arrow first checks that the left column has a
        // value and shows a prompt instead of opening an empty list.
        if (obj == one_arrow)
        {
            ShowInfo(oneTween,!oneTween.gameObject.activeSelf);
        }
        else
        {
            if (obj == leftArrow)
            {
                ShowInfo(leftTp, !leftTp.gameObject.activeSelf);
            }
            else if (obj == rightArrow)
            {
                if (mInfoType == InfoType.Hometown || mInfoType == InfoType.Location)
                {//判断是否有选择
                    if (currentSelectProvince == null)
                    {
                        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.friend_6), null, null);
                        return;
                    }
                }
                if (mInfoType == InfoType.BirthDay || mInfoType == InfoType.BirthMonth)
                {//出生日期
                    if (currentBirthMonth == 0)
                    {
                        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.friend_9), null, null);
                        return;
                    }
                }
                ShowInfo(rightTp, !rightTp.gameObject.activeSelf);

            }
        }
    }

    private void ClickBg(GameObject obj)
    {
        // The transparent backdrop collapses every list of the current layout; in the two-column
        // layout both lists close.
        if (showType == CardSelectPanelTyp.One)
        {
            ShowInfo(oneTween,false);
        }
        else
        {
            ShowInfo(leftTp, false);
            ShowInfo(rightTp, false);
        }
    }


    //显示列表与确认按钮
    private void ShowInfo(TweenPosition tp,bool isOpen)
    {
        // Every selection field is checked whatever the field kind, so the buttons appear once any
        // of them holds a non-default value.
        tp.gameObject.SetActive(isOpen);
        buttons.SetActive(currentSelectProvince != null || currentSelectCity != null || currentSelectAge != 0 || currentSelectZodiac != null || currentBirthDay != 0 || currentBirthMonth != 0 || currentSelectBlood != 0);
    }

    // 根据月份得到天
    private int GetDayByMonth(int month) 
    {
        // February returns 29 so that a leap-day birthday can be picked. Any value outside 1 to 12
        // falls to the default of 30; for example, 4 gives 30 and 7 gives 31.
        int day = 0;
        switch(month)
        {
            case 1:
            case 3:
            case 5:
            case 7:
            case 8:
            case 10:
            case 12:day = 31;break;
            case 2:day = 29;break;
            default: day = 30; break;
        }
        return day;
    }

    protected override void OnPreDestroy()
    {

    }

    private void OnClose(GameObject go)
    {
        // Closes this instance directly; the argument is ignored, so handlers can pass null.
        UIManager.Instance.CloseScene(this);
    }
    #endregion
    #region 类型枚举

    // 点击类型：一个或者二个按钮(一个按钮为点击展开类型  二个按钮为 点击展开第一列显示二列子项)
    public enum CardSelectPanelTyp
    {
        /// <summary>
        /// Uses the single-column list under Anchor/one.
        /// </summary>
        One,
        /// <summary>
        /// Uses the two-column lists under Anchor/two, where picking on the left fills the right.
        /// </summary>
        Two
    }

    // 哪一行的显示数据 InfoType
    public enum InfoType
    {
        Hometown, // 家乡  两列
        Age, //年龄 一列
        Location, //所在地 两列
        Constellation, // 星座 一列
        /// <summary>
        /// BirthMonth and BirthDay are handled the same way in Init, ClickArrow and ClickSureBtn.
        /// </summary>
        BirthMonth, //生日 月 两列
        BirthDay, // 生日 日 两列
        Blood // 血型 一列
    }
    #endregion
}
