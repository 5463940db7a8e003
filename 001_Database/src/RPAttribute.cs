/// <summary>
/// Shows another player's details in a panel with several content sections. OnUIResLoaded opens the
/// model camera, finds the "Anchor/Offset" root and wires the close button, so it must run before
/// any other method uses offsetTrs. SetAttribute attaches the base-info and personality components
/// straight away. It also sets up the section buttons so each section's component is attached on
/// its first click. The photo, praise and impression callbacks go to the personality component.
/// OnPreDestroy closes the camera and destroys the base-info and pet components.
/// </summary>
public class RPAttribute : UIScene {
	UnityEngine.Transform offsetTrs;
	RPBaseInfo m_rpBaseInfo;
	RemotePersonality m_personality;
	RPOtherAttribute m_rpOtherAttribute;
	RPAwake m_rpAwake;
	RPPet m_rpPet;
	RPGodWeapon m_rpGodWeapon;
	public RPCardInfo m_rpCardInfo;


	protected override void OnUIResLoaded () {

		Common.UIManager.Instance.OpenCamera(Common.CameraType.ModelCamera);

		offsetTrs = rootTransform.FindChild("Anchor/Offset");	

		UIEventListener.Get(offsetTrs.FindChild("CloseButton").gameObject).onClick = delegate(UnityEngine.GameObject _go) {
			Common.UIManager.Instance.CloseScene(this, true);
		};
	}

	/// <summary>
	/// Bit flags, so parts can be combined: Transfrom | Pet gives 1 + 4 = 5.
	/// </summary>
	private enum ActivePart{
		Transfrom	=	1<<0,
		Gem			=	1<<1,
		Pet			=	1<<2,
	}

	public void SetAttribute(Network.Messages.GS2U_LookRPInfo_Result info, string name){
		if(info == null) 
			return;

		UnityEngine.Transform ChangeBtn = offsetTrs.FindChild("ChangeBtn");



		// Base info is attached and filled only on the first call, so a later call with a new
		// result leaves the earlier data in place.
		if(m_rpBaseInfo == null)
		{
			m_rpBaseInfo = Common.UnityUtils.RequireComponent<RPBaseInfo>(offsetTrs.FindChild("Attribute").gameObject);
			if(m_rpBaseInfo != null)
			{
				m_rpBaseInfo.SetGS2U_LookRPInfo_Result =info;
				m_rpBaseInfo.SetMName = name;	
			}
		}

		UIEventListener.Get(ChangeBtn.FindChild("Gem_Button").gameObject).onClick = delegate(UnityEngine.GameObject _go) {
			return ;
		};

		// Shares the same lookup with InitLoadingPhoto, so whichever of the two runs first creates
		// the component.
		if(m_personality == null){
			m_personality = Common.UnityUtils.RequireComponent<RemotePersonality>(offsetTrs.FindChild("Personality").gameObject);
		}

		if(m_personality != null)
		{
			// Only stores the result in the personality component; no display work happens here.
			m_personality.IsReceiveInitInfo(info);
		}

		// Each handler captures this call's info. It attaches its section component only on the
		// first click; later clicks find the field already set and do nothing.
		UIEventListener.Get(ChangeBtn.FindChild("Awake_Button").gameObject).onClick = delegate(UnityEngine.GameObject _go) {

			if(m_rpAwake == null)
			{
				m_rpAwake = Common.UnityUtils.RequireComponent<RPAwake>(offsetTrs.FindChild("AwakeContent").gameObject);
			}
			return ;
		};

		UIEventListener.Get(ChangeBtn.FindChild("Pet_Button").gameObject).onClick = delegate(UnityEngine.GameObject _go) {
			if(m_rpPet == null)
			{
				m_rpPet = Common.UnityUtils.RequireComponent<RPPet>(offsetTrs.FindChild("PetContent").gameObject);
			}

			return ;
		};

		UIEventListener.Get(ChangeBtn.FindChild("GodWeapon_Button").gameObject).onClick = delegate(UnityEngine.GameObject _go) {

			if(m_rpGodWeapon == null)
			{
				m_rpGodWeapon = Common.UnityUtils.RequireComponent<RPGodWeapon>(offsetTrs.FindChild("GodWeaponContent").gameObject);
			}

			return ;
		};

		UIEventListener.Get(ChangeBtn.FindChild("CardInfo_Button").gameObject).onClick = delegate(UnityEngine.GameObject _go) {

			if(m_rpCardInfo == null)
			{
				// Card info gets the result captured when these handlers were wired, and only on
				// the component's first creation.
				m_rpCardInfo = Common.UnityUtils.RequireComponent<RPCardInfo>(offsetTrs.FindChild("cardPanel").gameObject);
				if(m_rpCardInfo != null)
				{
					m_rpCardInfo.SetLookCardInfo(info);
				}
			}
			
			return ;
		};
	}

	/// <summary>
	/// Can arrive before or after SetAttribute. It creates the personality component itself if
	/// needed, then passes the photo message on to be stored.
	/// </summary>
	public void InitLoadingPhoto(Network.Messages.UpLoadingPhoto msg)
	{
        if (m_personality == null){
            m_personality = Common.UnityUtils.RequireComponent<RemotePersonality>(offsetTrs.FindChild("Personality").gameObject);
		}

		if(m_personality != null){
            m_personality.IsLoadPicData(msg);
		}
	}

	public void AddImpressionSucc()
	{
		// Has no effect until SetAttribute or InitLoadingPhoto has created the personality
		// component.
		if(m_personality != null){
			m_personality.AddImpressionSucc();
		}
	}

	public void PraiseSucc(){

		if(m_personality != null){
			m_personality.PraiseSucc();
		}
	}

    public void SetModelActive(bool isActive)
    {
        if (m_rpBaseInfo != null)
        {
            m_rpBaseInfo.SetModelActive(isActive);
        }
    }

	protected override void OnPreDestroy ()
	{
		// Closes the camera opened in OnUIResLoaded. Of the section components, only base info and
		// pet are destroyed here.
		Common.UIManager.Instance.CloseCamera(Common.CameraType.ModelCamera);
		if (m_rpBaseInfo != null){
			m_rpBaseInfo.Destroy();
		}

		if(m_rpPet != null){
			m_rpPet.Destroy();
		}
	}

}
