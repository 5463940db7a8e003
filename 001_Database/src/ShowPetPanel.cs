/*
 * Shows a temporary pet as a 3D model the user can rotate, with a title and a hint that names a
 * task. Open stores the pet id and task ids in static fields before it opens or reactivates the
 * scene, and OnUIResLoaded reads them to load the pet and task configs. If any config is missing,
 * the widgets are still wired but no label or model is shown. Destroying the scene closes the pet
 * camera and runs the current main task.
 */
using UnityEngine;
using Common;
using Locale;
using PelroTo;
using Goods;

/// <summary>
/// 显示临时宠物的UI科室
/// </summary>
public class ShowPetPanel : UIScene
{
    //父节点
    Transform m_Offset;
    Transform m_petModel;
    Transform m_petDrag;
    GameObject m_CloseBtn;
	GameObject closeBg;
    UILabel m_hightPetLab;
    EntitySkin m_roleSkinUi;
    UILabel tips;

    /// <summary>
    /// These are static so Open can set them before the scene exists, and every instance shares
    /// them.
    /// </summary>
    private static int petID;
    private static int[] taskID;
    private Database.Cfgpet cfgPet;
    private Database.Cfgtask cfgTask;
    private Database.Cfgtask cfgFinishTask;
    public static ShowPetPanel Open(int _petID, int[] _taskID)
    {
        petID = _petID;
        taskID = _taskID;
        ShowPetPanel showPet = UIManager.Instance.FindUISceneByType<ShowPetPanel>();
        if (showPet == null)
        {
            showPet = UIManager.Instance.OpenScene<ShowPetPanel>("UI/Panel/ShowPetPanel/ShowPetPanel");
        }
        else
        {
            showPet.rootGameObject.SetActive(true);
        }
        return showPet;
    }

    protected override void OnUIResLoaded()
    {
        TaskManager.GetInstance().ClearTaskRunningData();   // 清除相关数据,避免执行多余的指引任务等)

        UIManager.Instance.OpenCamera(Common.CameraType.ShowPetCamera);
        m_Offset = base.rootTransform.Find("Offset");
        m_petModel = m_Offset.Find("Pet/PetModel");
        m_petDrag = m_Offset.Find("Pet/Drag");
        m_CloseBtn = base.rootTransform.Find("Offset/Pet/CloseBtn").gameObject;
        m_hightPetLab = m_Offset.Find("Pet/Tittle/Label").GetComponent<UILabel>();
        tips = m_Offset.Find("Pet/tips").GetComponent<UILabel>();
		closeBg = m_Offset.Find("Pet/Bg").gameObject;
        // The background and the close button share one delegate, so a click on either one closes
        // the scene.
        UIEventListener.Get(closeBg).onClick = UIEventListener.Get(m_CloseBtn).onClick = delegate(GameObject o)
        {
            UIManager.Instance.CloseScene(this);
            return;
        };
        UIEventListener.Get(m_petDrag.gameObject).onDrag = OnDragWhirl;

        // taskID must hold at least two entries. The first is only checked for existence, and the
        // second supplies the task name shown in the hint.
        cfgTask = Database.Cfgtask.Get(taskID[0]);
        cfgPet = Database.Cfgpet.Get(petID);
        cfgFinishTask = Database.Cfgtask.Get(taskID[1]);
        if (cfgPet == null || cfgTask == null || cfgFinishTask == null)
        {
            return;
        }
        ShowLabel();
        ShowPetModel();
    }

    void ShowLabel()
    {
        m_hightPetLab.text = cfgPet.PetName + TextManager.GetText_S(TextDef.temporarypettitle);
        tips.text = string.Format(TextManager.GetText_S(TextDef.temporarypetstring),cfgFinishTask.name);
    }

    void ShowPetModel()
    {
        //销毁之前的实体
        if (m_roleSkinUi != null)
        {
            // Unloading any earlier skin first means repeated calls don't leave an old skin
            // loaded.
            EntitySkinManager.Instance.UnLoad(m_roleSkinUi);
            m_roleSkinUi = null;
        }
        //创建一个模型
        m_roleSkinUi = EntitySkinManager.Instance.NewEntitySkin<EntitySkin>(0, LayerUtils.UIRole);
        // showmodel selects the pet model path when it equals ShowModel.Pet, and the mount model
        // path otherwise.
        string modelPath = cfgPet.showmodel == (int)PelnoTra.Pet.ShowModel.Pet ? cfgPet.modelPath : cfgPet.mountModelPath;
        if (cfgPet != null)
        {
            m_roleSkinUi.SetSkinPath(SkinComponentsType.Body, modelPath);
        }

        if (m_roleSkinUi != null && m_roleSkinUi.root != null)
        {
            // The pivot scale is 15 times the config scale, so a UIModelScale of 0.8 gives 12 on
            // every axis, and the pivot is turned -140 degrees around Y.
            float modelScale = 15 * cfgPet.UIModelScale;
            m_petModel.localScale = modelScale * Vector3.one;
            m_petModel.localRotation = Quaternion.Euler(0, -140, 0);
            m_roleSkinUi.root.parent = m_petModel;
            m_roleSkinUi.root.Reset();
            m_roleSkinUi.Play("idle");
            //取物品对应的颜色
			Color color = GoodsValue.GetTipsNameColor(cfgPet.Petquality);
            m_hightPetLab.color = color;
        }
    }

    void OnDragWhirl(GameObject go, Vector2 m)
    {
        if (m_roleSkinUi != null && m_roleSkinUi.root != null)
        {
            // A horizontal drag spins the model around Y against the drag direction, so dragging
            // 10 units to the right turns it -10 degrees.
            m_roleSkinUi.root.transform.Rotate(0, -m.x, 0); 
        }
    }

    protected override void OnPreDestroy()
    {
        if(UIManager.Instance != null)
        {
            UIManager.Instance.CloseCamera(Common.CameraType.ShowPetCamera);
        }
        //跳转任务数据
        if (TaskManager.GetInstance().CurMainTask != null)
        {
            TaskManager.GetInstance().CurMainTask.Execute();
        }
    }
}
