/*
 * Shows a tooltip for one item. SetInfo fills in the name, type, level and description, then the
 * price, a quantity picker and up to three action buttons. Each block is stacked downward by
 * lowering the running cursor y, and the background is then sized to the final height and the
 * panel is placed near the clicked object. The chosen quantity is kept in the static curNum, which
 * is reset to 1 on load, on each full SetInfo and on destroy. It changes by tapping the +/-
 * buttons, by dragging, through the max button, and through OnUpdate's auto-repeat while a +/-
 * button is held. Clicking the scene root, the close button or any action button closes the scene
 * and hides the selection marker of ItemManagement.clickObj.
 */
using UnityEngine;
using System;
using Locale;
using Goods;
using Database;
using Common;

public class ItemTips : UIScene
{
    Transform m_offset;
    Transform topTrans;
    GameObject m_item;
    GameObject m_picture; 
    UILabel m_name;
    UILabel m_type;
    UILabel m_level;
    UILabel m_timeDesc;
    Color m_typeColor;
    Color m_levelColor;
    
    Transform m_useNum;
    GameObject m_addBtn;
    GameObject m_minusBtn;
    GameObject m_numObj;
    UILabel m_numLabel;
    GameObject m_maxBtn;
    
    Transform m_money;
    
    /// <summary>
    /// Static, so the count is shared by all instances and can be read without a reference to the
    /// tooltip. The handlers that change it clamp it to maxNum from above and to 1 from below.
    /// </summary>
    public static int curNum = 1;
    [HideInInspector]
    const float space = 10f;
    /// <summary>
    /// The smaller of the item's useMaxCount and the owned count, set in SetMoneyNum.
    /// </summary>
    int maxNum;
    /// <summary>
    /// Layout cursor that becomes more negative as blocks are added. Each block is placed at y and
    /// then subtracts its own height, and SetBackground uses -y as the panel height.
    /// </summary>
    float y;
    /// <summary>
    /// Time.time when a +/- press began. It separates a tap (released within 0.5 s) from a hold
    /// that ChangeBuyNum repeats.
    /// </summary>
    float curTime;
    /// <summary>
    /// Time of the last auto-repeat step. Add and minus share it.
    /// </summary>
    float chanegTime;
    bool addIsPress;
    bool minusIsPress;
    
    UISprite m_background;
    UISprite m_picBackground;
    
    GameObject m_baseAttribute;
    UILabel m_baseText;
    
    Transform m_buttonOne;
    UILabel m_buttonOneText;
    
    Transform m_buttonTwo;
    UILabel m_buttonTwoText;

    Transform m_buttonThree;
    UILabel m_buttonThreeText;
    
    Transform m_line;
    
    UIButton m_closeBtn;
    
    /// <summary>
    /// Config id of the item whose icon stands in as the price currency for pet feed items.
    /// </summary>
    int petCoinItemID = 2002;

    Transform lineAttribute;
    
    /// <summary>
    /// The last model passed to SetInfo, including null.
    /// </summary>
    ItemTipsModel itm;
    
    public ItemTipsModel Itm
    {
        get
        {
            return itm;
        }
    }
    
    /// <summary>
    /// Resolves children by path. If a path is not in the prefab, FindChild returns null and the
    /// following .gameObject or GetComponent call throws.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        m_offset = _rootTransform.FindChild("Anchor/Offset");
        topTrans = m_offset.FindChild("Top");
        m_picture = topTrans.FindChild("ItemPic").gameObject;
        m_name = topTrans.FindChild("Name").GetComponent<UILabel>();
        m_type = topTrans.FindChild("Type").GetComponent<UILabel>();
        m_level = topTrans.FindChild("Level").GetComponent<UILabel>();
        m_timeDesc = topTrans.FindChild("Time").GetComponent<UILabel>();
        // The original colours are cached so SetMes can restore them after it has marked an unmet
        // requirement in red.
        m_typeColor = m_type.color;
        m_levelColor = m_level.color;

        m_money = m_offset.FindChild("Money");
        
        m_useNum = m_offset.FindChild("UseNum");
        
        m_addBtn = m_useNum.FindChild("AddButton").gameObject;
        m_minusBtn = m_useNum.FindChild("MinusButton").gameObject;
        m_numObj = m_useNum.FindChild("Num").gameObject;
        m_numLabel = m_numObj.GetComponent<UILabel>();
        m_maxBtn = m_useNum.FindChild("MaxButton").gameObject;
        
        m_background = m_offset.FindChild("Background").GetComponent<UISprite>();
        m_picBackground = m_background.transform.FindChild("PicBack").GetComponent<UISprite>();
        
        m_baseAttribute = m_offset.FindChild("BaseAttribute").gameObject;
        m_baseText = m_baseAttribute.transform.FindChild("Text").GetComponent<UILabel>();
        
        m_buttonOne = m_offset.FindChild("btns/ButtonOne");
        m_buttonOneText = m_buttonOne.FindChild("Text").GetComponent<UILabel>();
        
        m_buttonTwo = m_offset.FindChild("btns/ButtonTwo");
        m_buttonTwoText = m_buttonTwo.FindChild("Text").GetComponent<UILabel>();

        m_buttonThree = m_offset.FindChild("btns/ButtonThree");
        m_buttonThreeText = m_buttonThree.FindChild("Text").GetComponent<UILabel>();
        
        m_closeBtn = m_offset.FindChild("ButtonClose").GetComponent<UIButton>();
        
        m_line = m_offset.FindChild("Line");
        lineAttribute = m_offset.FindChild("LineBaseAttribute");
        
        curNum = 1;

        // A click on the scene's own root object closes the tooltip, the same as OnClick_Close.
        UIEventListener.Get(this.gameObject).onClick = delegate(GameObject _go)
        {
            UIManager.Instance.CloseScene(this, true);
            if (ItemManagement.clickObj != null)
                ItemManagement.GetSelectObj(ItemManagement.clickObj.transform).SetActive(false);
        };
        EventDelegate.Add(m_closeBtn.onClick, OnClick_Close);
        
        
        
        // onPress fires on both press and release, and the add and minus handlers use both edges.
        UIEventListener.Get(m_addBtn).onPress += OnClick_Add;
        UIEventListener.Get(m_minusBtn).onPress += OnClick_Minus;
        UIEventListener.Get(m_maxBtn).onClick += OnClick_Max;
        UIEventListener.Get(m_numObj).onDrag += OnDrag_Num;
    }
    

    /// <summary>
    /// Resets the shared static count so the next tooltip starts at 1.
    /// </summary>
    protected override void OnPreDestroy()
    {        
        curNum = 1;
    }

    /// <summary>
    /// Runs every frame. ChangeBuyNum does nothing unless its button is held.
    /// </summary>
    public override void OnUpdate()
    {
        ChangeBuyNum(addIsPress, true);
        ChangeBuyNum(minusIsPress, false);
    }
    
    void SetName()
    {
        topTrans.FindChild("Type/Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.tips_type);
        topTrans.FindChild("Level/Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.A_11);
        m_offset.FindChild("Money/Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.tips_price);
    }
    
    /// <summary>
    /// A null model is only stored. A model without an item shows an empty icon and a position, and
    /// skips layout. Otherwise SetMes, SetMoneyNum, SetButton and SetBackground must run in this
    /// order, because each uses the y cursor the previous one left behind.
    /// </summary>
    public void SetInfo(ItemTipsModel m, ButtonInformation buttonOne, ButtonInformation buttonTwo, ButtonInformation buttonThree)
    {
        itm = m;
        
        if(m == null)
        { 
            return;
        }
        else if(m.item == null)
        {
            if(m_item != null)
            {
                GameObject.DestroyImmediate(m_item);
            }
            
            m_item = ItemSet.SetItem(m_picture, null, 0, m.isBind, false);
            
            TipsSet.SetPos(m.clickObj, m_offset, m_background);
            
            return;
        }
        
        curNum = 1;
        
        // The cursor starts 5 px below the line marker; for example, a line at -120 gives y =
        // -125.
        y = m_line.localPosition.y - 5;

        // When only button two is given, it moves into slot one and slot two becomes empty,
        // because temp holds the null button one.
        if(buttonOne == null)
        { 
            if(buttonTwo != null)
            {
                ButtonInformation temp = buttonOne;
                buttonOne = buttonTwo;
                buttonTwo = temp;
            }
        }

        SetMes(m);

        SetMoneyNum(m.item, m.itemNum, buttonOne, buttonTwo);

        SetButton(buttonOne, buttonTwo, buttonThree);
        
        SetBackground();
        
        TipsSet.SetPos(m.clickObj, m_offset,m_background);
    }

    /// <summary>
    /// The previous icon object is destroyed first, so repeated SetInfo calls do not stack icons
    /// under m_picture.
    /// </summary>
    void SetMes(ItemTipsModel m)
    {
        Database.Cfgitem item = m.item;
        
        if(m_item != null)
        {
            GameObject.DestroyImmediate(m_item);
        }
        
        m_name.text = item.name;
        Color color = GoodsValue.GetTipsNameColor(item.quality);
        m_name.color = color;
        
        m_item = ItemSet.SetItem(m_picture, item, 0, m.isBind, false, true, false);
        
        m_type.text = GoodsValue.GetItemType(item.itemType);
        // Red marks a requirement the player does not meet; otherwise the view's colour is put
        // back.
        m_type.color = m_typeColor;
        // Each check resets the colour first and turns it red only on failure, so a red warning
        // from an earlier item does not carry over.
        if(!ItemCheck.CheckItemCareer(item.usePlayerClass))
        {
            m_type.color = Color.red;
        }

        m_level.text = item.level.ToString();
        m_timeDesc.text = m.timeDesc;
        m_level.color = m_levelColor;
        
        if(!ItemCheck.CheckLevel(item.level))
        {
            m_level.color = Color.red;
        }

        // Ride items get a remaining-time line appended through a format string from the text
        // table. The time is 0 when there is no itemInfo.
        string str = item.desc;
        if (item.itemType == (int)UICommon.ItemType.dress_ride)
        {
            //骑乘有使用时间
            int leftTime = m.itemInfo == null ? 0 : Singleton<Guild.GuildManager>.Instance.GetRideItemLeftTime(m.itemInfo.m_uid);
            string ss = TextManager.GetText_S(TextDef.using_number);
            str = str + string.Format("\n" + ss, leftTime);
        }

        SetAttribute(str, m_baseText, m_baseAttribute);
    }
    
    /// <summary>
    /// A null string hides the block and leaves y unchanged. Otherwise the text is wrapped and the
    /// sprite's height is set to the label height minus twice the label's local y. For example,
    /// height 60 at y -8 gives 76, and the cursor then drops by 76 + 10 = 86.
    /// </summary>
    void SetAttribute(string str, UILabel text, GameObject spriteObj)
    {
        if(str == null)
        {
            spriteObj.SetActive(false);
            return;
        }
        
        UISprite sprite = spriteObj.transform.GetComponent<UISprite>();
        
        spriteObj.transform.localPosition = new Vector3(0, y, 0);
        WordwrapUtil.WrappedUILabel(text, str);
        sprite.height = text.height - 2 * (int)text.transform.localPosition.y;
        y -= (sprite.height + space);
    }
    
    /// <summary>
    /// Sets the currency icon and the price row, computes maxNum, and shows or hides the quantity
    /// picker while advancing y.
    /// </summary>
    void SetMoneyNum(Database.Cfgitem item, int num, ButtonInformation buttonOne, ButtonInformation buttonTwo)
    {
        UISprite sprite = m_money.FindChild("Icon").GetComponent<UISprite>();
        if (item.itemType == (int)UICommon.ItemType.PetFeed)
        {
            Database.Cfgitem cfg = Database.Cfgitem.Get(petCoinItemID);
            UIResourPath.SetAllIcon(ResourceType.Item, sprite, cfg != null ? cfg.iconPath.ToString() : "");
        }
        else
        {
            SetMoneyIcon(WealthType.Gold, sprite);
        }
        
        float spriteHeight = m_money.FindChild("Bg").GetComponent<UISprite>().height;
        float buttonHeight = m_addBtn.GetComponent<UISprite>().height;
        
        // The price row is centred half its background height below the cursor. The cursor then
        // drops by height + space + height/1.5; for example, a height of 30 gives 30 + 10 + 20 =
        // 60.
        m_money.localPosition = new Vector3(0, y - spriteHeight/2, 0);
        y -= (spriteHeight + space + spriteHeight/1.5f);
        
        if (item.itemType == (int)UICommon.ItemType.PetFeed)
        {
            // Pet feed shows the item count from the pet exchange shop entry instead of
            // item.price.
            Database.Cfgsourceshop cfgsourceshop = Database.Cfgsourceshop.GetPetExchangeSourceshop(item.id);
            m_money.FindChild("Value").GetComponent<UILabel>().text = cfgsourceshop.itemNumber.ToString();
        }
        else
        {
            m_money.FindChild("Value").GetComponent<UILabel>().text = item.price.ToString();
        }
        // For example, useMaxCount 99 with 12 owned gives maxNum 12.
        maxNum = (item.useMaxCount > num) ? num : item.useMaxCount;
        
        // When price is 0 or less, the row is hidden and the cursor moves back up by all it
        // reserved except space; for example, 30 + 20 = 50 back, which leaves a 10 px gap.
        m_money.gameObject.SetActive(item.price > 0);
        y+= item.price > 0 ? 0 : spriteHeight + spriteHeight/1.5f;
        //如果可以使用的个数大于1 且 有按钮的情况 才会显示现象数量框
        if (maxNum <= 1 || (buttonOne == null && buttonTwo == null) || (item.itemType == (int)UICommon.ItemType.MatPieceType))
        {
            m_useNum.gameObject.SetActive(false);
            return;
        }

        // The label is reset to "1" to match the reset of curNum in SetInfo.
        m_useNum.localPosition = new Vector3(space, y + buttonHeight / 4 - 15, 0);
        m_numLabel.text = "1";
        m_useNum.gameObject.SetActive(true);
        y -= (buttonHeight + space);
    }
    
    /// <summary>
    /// Only the four listed currencies change the sprite. Any other type leaves the sprite name it
    /// already had.
    /// </summary>
    void SetMoneyIcon(WealthType type, UISprite sprite)
    {
        switch(type)
        {
            case WealthType.Gold:
                sprite.spriteName = "Gold";
                break;
            case WealthType.BindGold:
                sprite.spriteName = "GoldLock";
                break;
            case WealthType.Diamond:
                sprite.spriteName = "Diamond";
                break;
            case WealthType.BindDiamond:
                sprite.spriteName = "Diamond_lock";
                break;
            case WealthType.Prestige:
            case WealthType.Honor:
            default:
                break;
        }
    }
    
    /// <summary>
    /// With no buttons at all, all three slots are hidden. Otherwise each slot is shown and wired
    /// only if its information is non-null.
    /// </summary>
    void SetButton(ButtonInformation buttonOne, ButtonInformation buttonTwo, ButtonInformation buttonThree)
    {
        if(buttonOne == null && buttonTwo == null && buttonThree == null)
        {
            m_buttonOne.gameObject.SetActive(false);
            m_buttonTwo.gameObject.SetActive(false);
            m_buttonThree.gameObject.SetActive(false);
            return;
        }
        
        float buttonHeight = m_buttonOne.GetComponent<UISprite>().height;
        
        if(buttonOne != null)
        { 
            m_buttonOne.gameObject.SetActive(true);
            
            Vector3 pos = m_buttonOne.transform.localPosition;
            pos.y = y;
            
            m_buttonOneText.text = buttonOne.buttonName;
            // Each SetInfo replaces the earlier item's handlers; each press also closes the
            // tooltip after the caller's handler.
            UIEventListener.Get(m_buttonOne.gameObject).onClick = buttonOne.buttonDelegate;
            EventDelegate.Set(m_buttonOne.GetComponent<UIButton>().onClick, buttonOne.buttonFunc);
            EventDelegate.Add(m_buttonOne.GetComponent<UIButton>().onClick, OnClick_Close);
        }
        else
        {
            m_buttonOne.gameObject.SetActive(false);
        }
        
        if(buttonTwo != null)
        {
            m_buttonTwo.gameObject.SetActive(true);
            
            Vector3 pos = m_buttonTwo.transform.localPosition;
            pos.y = y;
            
            m_buttonTwoText.text = buttonTwo.buttonName;
            UIEventListener.Get(m_buttonTwo.gameObject).onClick = buttonTwo.buttonDelegate;
            EventDelegate.Set(m_buttonTwo.GetComponent<UIButton>().onClick, buttonTwo.buttonFunc);
            EventDelegate.Add(m_buttonTwo.GetComponent<UIButton>().onClick, OnClick_Close);
        }
        else
        {
            m_buttonTwo.gameObject.SetActive(false);
        }

        if (buttonThree != null)
        {
            m_buttonThree.gameObject.SetActive(true);

            m_buttonThreeText.text = buttonThree.buttonName;
            UIEventListener.Get(m_buttonThree.gameObject).onClick = buttonThree.buttonDelegate;
            EventDelegate.Set(m_buttonThree.GetComponent<UIButton>().onClick, buttonThree.buttonFunc);
            EventDelegate.Add(m_buttonThree.GetComponent<UIButton>().onClick, OnClick_Close);
        }
        else
        {
            m_buttonThree.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// After layout y is negative, so -y is the height. For example, y = -310 gives height 310, and
    /// a collider centred at -155 with that height covers 0 down to -310.
    /// </summary>
    void SetBackground()
    {
        m_background.height = -(int)y;
        m_picBackground.height = -(int)y;
        
        BoxCollider boxCollider = m_picBackground.transform.GetComponent<BoxCollider>();
        
        boxCollider.center = new Vector3(0, y/2, 0);
        boxCollider.size = new Vector3(m_picBackground.width, m_picBackground.height, 0);
    }
    
    /// <summary>
    /// A release within 0.5 s of the press adds one. Longer holds are stepped by ChangeBuyNum
    /// instead, so releasing after a hold adds nothing extra.
    /// </summary>
    void OnClick_Add(GameObject go, bool isPressed)
    { 
        if(isPressed)
            curTime = Time.time;
        addIsPress = isPressed;
        if(isPressed == false)
        {
            if(Time.time - curTime <= 0.5)
            { 
                curNum += 1;
                curNum = (curNum > maxNum) ? maxNum : curNum;

                ShowMoneyNum();
            }
        }
    }
    
    void OnClick_Minus(GameObject go, bool isPressed)
    {
        if(isPressed)
            curTime = Time.time;
        minusIsPress = isPressed;
        
        if(isPressed == false)
        {
            if(Time.time - curTime <= 0.5)
            { 
                curNum -= 1;
                curNum = (curNum < 1) ? 1 : curNum;

                ShowMoneyNum();
            }
        }
    }
    
    void OnClick_Max(GameObject go)
    {
        curNum = maxNum;
        ShowMoneyNum();
    }
    
    /// <summary>
    /// The horizontal delta is truncated to an int, so moves smaller than a pixel do nothing. For
    /// example, curNum 3 with a delta of 4.7 becomes 7, then is clamped to the range 1 to maxNum.
    /// </summary>
    void OnDrag_Num(GameObject go, Vector2 num)
    {
        curNum += (int)num.x;
        
        curNum = (curNum > maxNum) ? maxNum : curNum;
        curNum = (curNum < 1) ? 1 : curNum;
        ShowMoneyNum();
    }
    
    void ShowMoneyNum()
    {
        m_numLabel.text = Convert.ToString(curNum);
    }
    
    /// <summary>
    /// From 0.5 to 1.5 s into a hold, the count steps once more than 0.1 s has passed since the
    /// last step. After 1.5 s the gap drops to 0.01 s, so it steps on nearly every frame.
    /// </summary>
    void ChangeBuyNum(bool isPress, bool isAdd)
    {
        if(isPress && Time.time - curTime > 0.5 && Time.time - curTime <= 1.5)
        {
            if(Time.time - chanegTime > 0.1)
            { 
                if(isAdd)
                { 
                    curNum += 1;
                    curNum = (curNum > maxNum) ? maxNum : curNum;
                }
                else
                {
                    curNum -= 1;
                    curNum = (curNum < 1) ? 1 : curNum;
                }
                
                ShowMoneyNum();
        
                chanegTime = Time.time;
            }
        }
        if(isPress && Time.time - curTime > 1.5)
        {
            if(Time.time - chanegTime > 0.01)
            { 
                if(isAdd)
                { 
                    curNum += 1;
                    curNum = (curNum > maxNum) ? maxNum : curNum;
                }
                else
                {
                    curNum -= 1;
                    curNum = (curNum < 1) ? 1 : curNum;
                }
                ShowMoneyNum();
        
                chanegTime = Time.time;
            }
        }
    }
    
    /// <summary>
    /// Public; it is added to the close button and to every action button in SetButton.
    /// </summary>
    public void OnClick_Close()
    {
        UIManager.Instance.CloseScene(this, true);
        if (ItemManagement.clickObj != null)
            ItemManagement.GetSelectObj(ItemManagement.clickObj.transform).SetActive(false);
        
    }
}
