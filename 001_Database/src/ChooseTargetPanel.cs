/*
 * Shows up to ten nearby attackable targets, monsters first and then players, and a click on a row
 * writes that entity's code into the player blackboard as the attack target. The refresh is spread
 * over frames: once the timer has run out, each update runs one stage (collect, sort, show), and
 * after the third stage the cycle waits one second. Row widgets are cloned on demand from a hidden
 * template row and then reused. Unused rows are hidden by scaling them to zero and clearing their
 * code. Names are masked when the local player's darkness camp value is nonzero; this is checked
 * on load and on entering a dark-land map.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;
using PelnoTra;
using Game;


public class ChooseTargetPanel : UIScene
{
    /// <summary>
    /// One reusable row: the entity code it currently shows plus its cached child widgets. A code
    /// of 0 marks an empty row, so clicking it does nothing.
    /// </summary>
    protected class TargetInfo
    {
        public ulong code = 0;
        public Transform trs = null;
        public GameObject obj = null;
        public UILabel nameLab = null;
        public UISprite hpSpr = null;
        public UISprite careerSpr = null;

        public TargetInfo(GameObject go)
        {
            obj = go;
            trs = go.transform;
            nameLab = trs.FindChild("Name").GetComponent<UILabel>();
            hpSpr = trs.FindChild("Hp").GetComponent<UISprite>();
            careerSpr = trs.FindChild("Career").GetComponent<UISprite>();

            // The handler reads code when the click happens, so it follows whichever entity the
            // row was last given. Erasing before writing replaces any previous target.
            UIEventListener.Get(obj).onClick = (_go) =>
            {
                if (code != 0)
                {
                    PelnoTra.PlayerBT.Blackboard bb = PelnoTra.LPersistentData.backboard;
                    bb.Erase_AttackTarget();
                    bb.Write_AttackTarget(code);
                }
            };
        }
    }
    

    /// <summary>
    /// If an instance already exists, its root is reactivated instead of opening a second copy;
    /// otherwise the prefab is loaded.
    /// </summary>
    public static ChooseTargetPanel Open()
    {
        ChooseTargetPanel panel = UIManager.Instance.FindUISceneByType<ChooseTargetPanel>(false);
        if (null == panel)
        {
            panel = UIManager.Instance.OpenScene<ChooseTargetPanel>("UI/Panel/MainPanel/ChooseTargetPanel", false, true);
        }
        else
        {
            panel.rootGameObject.SetActive(true);
        }
        return panel;
    }

    public static void Close()
    {
        ChooseTargetPanel panel = UIManager.Instance.FindUISceneByType<ChooseTargetPanel>(false);
        if (null != panel)
            UIManager.Instance.CloseScene(panel, true);
    }

    private GameObject targetPrentObj;
    private GameObject cloneTargetCloneObj;

    protected override void OnUIResLoaded()
    {
        Transform anchorTrans = rootTransform.FindChild("Anchor/Offset");

        // target init
        targetPrentObj = anchorTrans.FindChild("TargetList/List").gameObject;
        // The template stays in the list but is scaled to zero so it is never seen, while still
        // serving as the clone source for AddChild.
        cloneTargetCloneObj = targetPrentObj.transform.FindChild("TargetItem").gameObject;
        cloneTargetCloneObj.transform.localScale = Vector3.zero;
        // Sets isShowName before the first refresh so the first rows already use the right
        // masking.
        UpdateShowName();

        UIEventListener.Get(anchorTrans.FindChild("ButtonClose").gameObject).onClick = (_go) =>
        {
            UIManager.Instance.CloseScene(this, true);
        };

        // This subscription is removed in OnPreDestroy, so the handler does not run after the
        // panel is gone.
        Game.Sig.scene.slot_ChangeMap += OnChangeMap;
    }

    protected override void OnPreDestroy()
    {
        Game.Sig.scene.slot_ChangeMap -= OnChangeMap;
    }

    /// <summary>
    /// Only dark-land maps trigger a recheck. Moving to another map leaves isShowName as it was.
    /// </summary>
    private void OnChangeMap(Database.Cfgmapsetting map)
    {
        if(Database.MapUtil.MapIsDarkLand(map))
        {
            UpdateShowName();
        }
    }

    /// <summary>
    /// When props is null, isShowName keeps its previous value, which starts as true.
    /// </summary>
    private void UpdateShowName()
    {
        RolePropertyComponent prop = LPersistentData.props;
        if (null != prop)
            isShowName = prop.GetBaseProp<int>(RolebaseAttribute.DarknessCamp) == 0;
    }
    

    /// <summary>
    /// Fixed pool of ten rows; targets past the tenth get no row.
    /// </summary>
    TargetInfo[] targetInfos = new TargetInfo[10];
    bool isShowName = true;
    List<Player> playerList = new List<Player>();
    List<Monster> monsterList = new List<Monster>();

    public override void OnUpdate()
    {
        UpdateTargetList();
    }

    float nextTime = 0;
    int stage = 0;
    /// <summary>
    /// Example: the timer runs out at t=5.0. Frame 1 runs stage 0, frame 2 stage 1 (Time.time is
    /// still past nextTime), frame 3 stage 2, and then nextTime becomes about 6.0.
    /// </summary>
    private void UpdateTargetList()
    {
        if (Time.time > nextTime)
        {
            switch (stage)
            {
                case 0: InitTargetList(); break;
                case 1: SortTargetList(); break;
                case 2: ShowTargetList(); break;
            }
            stage++;
            if (stage > 2)
            {
                stage = 0;
                nextTime = Time.time + 1.0f;
            }
        }
    }

    /// <summary>
    /// Both lists are rebuilt from scratch. Entities that are neither Monster nor Player are
    /// skipped, as are dead or invalid targets.
    /// </summary>
    private void InitTargetList()
    {
        playerList.Clear();
        monsterList.Clear();
        Scene scene = WorldState.activeScene;
        if (null != scene)
            scene.entities.ForEach((ulong c, PelroTo.Entity e) =>
            {
                if (null != e)
                {
                    LocalPlayer localPlayer = scene.GetLocalPlayer();
                    Monster mon = e as Monster;
                    if (null != mon)
                    {
                        if (!mon.IsDead() && CombatUtil.IsMainTargetValid(localPlayer, 0, mon))
                        {
                            monsterList.Add(mon);
                        }
                    }
                    else
                    {
                        Player p = e as Player;
                        if (null != p && !p.IsDead() && CombatUtil.IsMainTargetValid(localPlayer, 0, p))
                            playerList.Add(p);
                    }
                }
            });
    }

    /// <summary>
    /// Only players are sorted; monsters keep the scene's enumeration order.
    /// </summary>
    private void SortTargetList()
    {
        // Sorts by force, lowest first. The comparer returns 0 for equal items,
        // as the Sort contract requires.
        playerList.Sort((a, b) => a.GetForce(true).CompareTo(b.GetForce(true)));
    }

    /// <summary>
    /// Monsters take the first indices and players follow. index only advances when a row is
    /// filled, so entities without props leave no gaps. The trailing loop hides every row left over
    /// from the last refresh.
    /// </summary>
    private void ShowTargetList()
    {
        int index = 0;
        for(int i = 0; i < monsterList.Count; ++i)
        {
            RolePropertyComponent props = monsterList[i].props;
            if (null != props)
            {
                if (SetTarGetInfo(index, monsterList[i].code, props.GetBaseProp<string>(RolebaseAttribute.Name), "Traget_moster", props.GetBaseProp<int>(RolebaseAttribute.HpPerecnt)))
                    index++;
            }
        }
        for (int i = 0; i < playerList.Count; ++i)
        {
            RolePropertyComponent props = playerList[i].props;
            if (null != props)
            {
                if (SetTarGetInfo(index, playerList[i].code, props.GetBaseProp<string>(RolebaseAttribute.Name), PlayerCareer.GetCareerIcon(props.GetBaseProp<int>(RolebaseAttribute.Career), true), props.GetBaseProp<int>(RolebaseAttribute.HpPerecnt)))
                    index++;
            }
        }

        for (; index < targetInfos.Length; ++index)
        {
            TargetInfo info = targetInfos[index];
            if (null != info)
            {
                info.code = 0;
                info.trs.localScale = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Returns false once index reaches 10, so later targets are dropped. The hp percent maps to a
    /// fill amount (45 gives 0.45). Rows are stacked 70 units apart downward, so index 3 sits at y
    /// = -210.
    /// </summary>
    private bool SetTarGetInfo(int index, ulong code, string name, string icon, float hp)
    {
        bool ret = false;
        TargetInfo info = null;
        if (index < targetInfos.Length)
        {
            info = targetInfos[index];
            if (null == info)
            {
                info = new TargetInfo(NGUITools.AddChild(targetPrentObj, cloneTargetCloneObj));
                targetInfos[index] = info;
            }
        }
        if (null != info)
        {
            info.code = code;
            info.trs.localScale = Vector3.one;
            info.nameLab.text = (isShowName) ? name : "??????";
            UIResourPath.SetAllSprite(ResourceType.Public, info.careerSpr, icon);
            info.hpSpr.fillAmount = hp / 100.0f;
            info.trs.localPosition = new Vector3(0, -70 * index, 0);
            ret = true;
        }
        return ret;
    }
}
