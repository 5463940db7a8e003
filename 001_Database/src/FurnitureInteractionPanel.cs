/*
 * Shows a general-interaction button and an end button for furniture the local player clicks in
 * the home scene. OnStart subscribes to FurnitureDataManager's click and self-interaction-result
 * events, and OnPreDestroy removes them. The panel tracks the last clicked furniture and the
 * furniture being used. A click shows the general button for two function types, and pressing it
 * requests use. A successful result swaps to the end button, pressing end requests stopping use,
 * and the matching result swaps back.
 */
using UnityEngine;
using Common;
using Furniture;


public class FurnitureInteractionPanel : UIScene
{
    /// <summary>
    /// Bound when the panel object is constructed, before any event wiring.
    /// </summary>
    private FurnitureDataManager m_dataManager = Singleton<FurnitureDataManager>.Instance;

    private Transform m_generalBtn;
    private Transform m_endBtn;

    private FurnitureBase m_curInteractionFurn = null;
    private FurnitureBase m_curEndFurn = null;

    public static FurnitureInteractionPanel Open()
    {
        FurnitureInteractionPanel ui = UIManager.Instance.FindUISceneByType<FurnitureInteractionPanel>();

        if (ui == null)
        {
            ui = UIManager.Instance.OpenScene<FurnitureInteractionPanel>("UI/Panel/Home/FurnitureInteractionPanel");
        }
        else
        {
            // Reactivates rootGameObject, not the component's gameObject as the other panels do.
            ui.rootGameObject.SetActive(true);
        }

        return ui;
    }
    /// <summary>
    /// Does nothing when no panel is open.
    /// </summary>
    public static void Close()
    {
        FurnitureInteractionPanel ui = UIManager.Instance.FindUISceneByType<FurnitureInteractionPanel>();

        if (ui != null)
        {
            UIManager.Instance.CloseScene(ui);
        }
        return;
    }
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        // OnStart and OnPreDestroy dereference these buttons, so they rely on these lookups having
        // run first.
        m_generalBtn = _rootTransform.FindChild("Anchor/GeneralBtn");
        m_endBtn = _rootTransform.FindChild("Anchor/EndBtn");
    }
    protected override void OnStart()
    {
        base.OnStart();

        // Paired with the removals in OnPreDestroy; without them the manager would keep holding
        // and calling this destroyed panel.
        m_dataManager.FurnitureOnClick += SceneFurnitureOnClick;
        m_dataManager.GetSelfInteractionResult += OnInteractionResult;

        UIEventListener.Get(m_generalBtn.gameObject).onClick += OnClick_General;
        UIEventListener.Get(m_endBtn.gameObject).onClick += OnClick_End;
    }
    public override void OnUpdate()
    {
        base.OnUpdate();


    }
    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();

        m_dataManager.FurnitureOnClick -= SceneFurnitureOnClick;
        m_dataManager.GetSelfInteractionResult -= OnInteractionResult;

        UIEventListener.Get(m_generalBtn.gameObject).onClick -= OnClick_General;
        UIEventListener.Get(m_endBtn.gameObject).onClick -= OnClick_End;
    }
    /// <summary>
    /// Hides both buttons and forgets both furniture references.
    /// </summary>
    public void ResetPanel()
    {
        m_generalBtn.gameObject.SetActive(false);
        m_endBtn.gameObject.SetActive(false);
        m_curInteractionFurn = null;
        m_curEndFurn = null;
    }


    private void SceneFurnitureOnClick(FurnitureBase furniture)
    {
        // Cleared first so a plant click leaves no target behind.
        m_curInteractionFurn = null;

        if (furniture.IsPlant)
        {
            this.m_generalBtn.gameObject.SetActive(false);
            return;
        }

        this.m_curInteractionFurn = furniture;

        // Here the target is kept but the general button's visibility is left as it was.
        if (PelnoTra.LPersistentData.localPlayer.fsm.GetCurrentState().GetId() == 33)    //33是PetFSM变身后全跟随状态，不能互动
        {
            return;
        }

        // Hidden, then shown again only for HangingPictureFrame and IndependentAndGrounding; every
        // other function type keeps it hidden.
        this.m_generalBtn.gameObject.SetActive(false);

        FurnitureFunctionType functionType = m_curInteractionFurn.m_functionType;

        switch (functionType)
        {
            case FurnitureFunctionType.HangingPictureFrame:
            case FurnitureFunctionType.IndependentAndGrounding: this.m_generalBtn.gameObject.SetActive(true); break;
        }
    }

    private void OnClick_General(GameObject go)
    {
        // The cast yields null for furniture that is not a FurnitureInteraction, and the click
        // then does nothing.
        FurnitureInteraction furniture = m_curInteractionFurn as FurnitureInteraction;

        int repeat = 0;

        if (furniture != null && furniture.CanInteraction(out repeat))
        {
            // Recorded as the end target before the server answers, so End works even if the
            // result arrives later.
            m_curEndFurn = this.m_curInteractionFurn;
            Singleton<FurnitureDataManager>.Instance.ReqUseFurniture(furniture.m_uid, true);
        }
    }
    private void OnClick_End(GameObject go)
    {
        FurnitureInteraction furniture = this.m_curEndFurn as FurnitureInteraction;

        int indexOfFurnitureUsers = -1;

        // The stop request is sent only when the local player is found among that furniture's
        // users.
        if (furniture != null && furniture.CheckPlayerOnFurniture(PelnoTra.LPersistentData.localPlayer.props.id, out indexOfFurnitureUsers))
        {
            Singleton<FurnitureDataManager>.Instance.ReqUseFurniture(furniture.m_uid, false);
        }
    }

    private void OnInteractionResult(FurnitureInteraction furniture, bool isUp)
    {
        // A use result is accepted for the clicked furniture or when nothing is clicked, and it
        // makes that furniture the end target.
        if (isUp && (m_curInteractionFurn == furniture || m_curInteractionFurn == null))
        {
            m_generalBtn.gameObject.SetActive(false);
            m_endBtn.gameObject.SetActive(true);
            m_curEndFurn = furniture;
        }
        else if (!isUp && m_curEndFurn == furniture)
        {
            // After use ends, the general button returns only if the ended furniture is still the
            // clicked one.
            m_generalBtn.gameObject.SetActive(m_curInteractionFurn == furniture);
            m_endBtn.gameObject.SetActive(false);
        }
    }
}
