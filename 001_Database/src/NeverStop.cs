using Daily;
using Locale;
using UnityEngine;
using UICommon;

/// <summary>
/// Shows today's gained experience against its cap and sends the player toward a random monster
/// from the level-based config.
/// </summary>
public class NeverStop : MonoBehaviour
{
    /// <summary>
    /// 升级副本时间领取经验数值的最大值
    /// </summary>
    uint todayMaxExp = 1;
    /// <summary>
    /// 升级副本当前持有的经验
    /// </summary>
    uint gotExp;

    private UIProgressBar expProcessbar;
    private UILabel expGotLabel;
    private UILabel expTodayMaxLabel;
    private UILabel mapNameLabel;

    private GameObject gotoBtn;


    /// <summary>
    /// Holds the most recently started instance so outside code can push experience updates.
    /// </summary>
    public static NeverStop Instance;

    void Start()
    {
        Instance = this;
        this.expProcessbar = this.transform.FindChild("Middle/Process").gameObject.GetComponent<UIProgressBar>();
        this.expGotLabel = this.transform.FindChild("Middle/GotExp/Value").gameObject.GetComponent<UILabel>();
        this.expTodayMaxLabel = this.transform.FindChild("Middle/TodayMaxExp/Value").gameObject.GetComponent<UILabel>();
        this.mapNameLabel = this.transform.FindChild("Botton/MapName/Value").gameObject.GetComponent<UILabel>();
        this.gotoBtn = this.transform.FindChild("Botton/GotoBtn").gameObject;
        this.expGotLabel.parent.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.neverstop_expgot);
        this.expTodayMaxLabel.parent.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.neverstop_explimit);
        this.mapNameLabel.parent.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.neverstop_mapname);

        Database.Cfgmapsetting.Get(Database.CfgDailyInterface.Get(105).mapid[0][1]);

        Database.CfgindexFunction indexFunctionCfg = Database.CfgindexFunction.Get(GameUtil.GetLocalPlayer().GetProp_Level());
        if (indexFunctionCfg != null)
        {
            this.mapNameLabel.text = indexFunctionCfg.map_name;
        }

        UIEventListener.Get(this.gotoBtn).onClick = delegate (GameObject go)
        {
            // The config row is fixed by the player's level at Start; a level gained while the
            // panel is open is not picked up.
            if (indexFunctionCfg != null)
            {
                int[] mapIds = indexFunctionCfg.monster_id;
                // Random.Range with int arguments excludes the max, so any valid index can be
                // picked; an empty monster list would make the next line throw.
                int mapIndex = UnityEngine.Random.Range(0, mapIds.Length);
                int monsterId = indexFunctionCfg.monster_id[mapIndex];
                Singleton<DailyManager>.Instance.MoveToMonsterById(monsterId);
            }
        };

        // The maximum is set before the gained value because SetGotExp divides by todayMaxExp.
        SetMaxExp(Singleton<DailyManager>.Instance.GotExpUpperLimit);
        SetGotExp(Singleton<DailyManager>.Instance.GotExpValue);
    }

    void Update()
    {

    }

    public void SetMaxExp(uint value)
    {
        // A cap of 0 is stored as 1 to avoid division by zero, while the label still shows the
        // real value.
        this.todayMaxExp = value == 0 ? 1 : value;
        this.expTodayMaxLabel.text = value.ToString();
    }

    public void SetGotExp(uint value)
    {
        this.gotExp = value;
        this.expGotLabel.text = value.ToString();
        // The bar is not clamped. For example, 1500 gained against a 1000 cap gives 1.5.
        this.expProcessbar.value = ((float)this.gotExp / this.todayMaxExp);
    }
}
