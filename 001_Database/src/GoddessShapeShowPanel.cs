/*
 * Shows the three forms of one goddess card side by side, each with its own model, status label
 * and change or unlock button. Open stores the WakeInfo in a static field before opening or
 * reactivating the scene, and OnUIResLoaded reads it to load the models and fill the slots. While
 * this panel is open the TransformPanel model is scaled to zero; Close scales it back to one. Init
 * can be called again without reloading models to refresh labels and buttons after the card's
 * state changes.
 */
using Network.Messages;
using Database;
using PelroTo;
using Common;

public class GoddessShapeShowPanel : UIScene {

	UnityEngine.Transform[] modelsParent = new UnityEngine.Transform[3];
	UnityEngine.Transform[] models = new UnityEngine.Transform[3];
	UnityEngine.Animation[] anims = new UnityEngine.Animation[3];
	/// <summary>
	/// Local position each loaded model takes under its drag area, one entry per slot.
	/// </summary>
	UnityEngine.Vector3[] modelPos = new UnityEngine.Vector3[] { new UnityEngine.Vector3(0, -130, 1000), new UnityEngine.Vector3(0, -130, 1000), new UnityEngine.Vector3(0, -130, 1000) };

	UnityEngine.GameObject mask;

	/// <summary>
	/// Static so Open can pass the card to OnUIResLoaded, which runs after the scene loads.
	/// </summary>
	static WakeInfo mInfo;

	public static GoddessShapeShowPanel Open(WakeInfo info)
	{
		mInfo = info;
		GoddessShapeShowPanel panel = Common.UIManager.Instance.FindUISceneByType<GoddessShapeShowPanel>();
		if (panel == null)
		{
			panel = Common.UIManager.Instance.OpenScene<GoddessShapeShowPanel>("UI/Panel/Transform/GoddessShapeShowPanel", false, true);
		}
		else
		{ panel.gameObject.SetActive(true); }
		return panel;
	}
	protected override void OnUIResLoaded()
	{
		InitComponent();
		BindListener();
		Init(mInfo, true);

		var transPanel = Common.UIManager.Instance.FindUISceneByType<TransformPanel>();
		if (transPanel)
		{
			transPanel.SetModelScale(UnityEngine.Vector3.zero);
		}
	}

	void InitComponent()
	{
		mask = base.rootTransform.FindChild("Offset/mask").gameObject;
		modelsParent[0] = base.rootTransform.FindChild("Offset/ModelDragArea_1");
		modelsParent[1] = base.rootTransform.FindChild("Offset/ModelDragArea_2");
		modelsParent[2] = base.rootTransform.FindChild("Offset/ModelDragArea_3");
	}

	void BindListener()
	{
		UIEventListener.Get(mask).onClick = (go) =>
		{
			Close();
		};
		for (int i = 0; i < modelsParent.Length; ++i)
		{
			UIEventListener.Get(modelsParent[i].gameObject).onDrag = OnDrag_whirl;
		}
	}

	/// <summary>
	/// 旋转
	/// </summary>
	/// <param name="go"></param>
	/// <param name="delta"></param>
	void OnDrag_whirl(UnityEngine.GameObject go, UnityEngine.Vector2 delta)
	{
		// Dragging turns the model of the area under the pointer about its vertical axis, opposite
		// to the horizontal drag.
		if (go == modelsParent[0].gameObject && models[0] != null)
		   models[0].Rotate(0, -delta.x, 0);
		else if (go == modelsParent[1].gameObject && models[1] != null)
		   models[1].Rotate(0, -delta.x, 0);
		if (go == modelsParent[2].gameObject && models[2] != null)
		   models[2].Rotate(0, -delta.x, 0);
	}

	/// <summary>
	/// Roman numeral for form numbers 1 to 3; any other number yields an empty string.
	/// </summary>
	string GetNumStr(int num)
	{
		string str = "";
		switch (num)
		{
			case 1:
				str = "I";
				break;
			case 2:
				str = "II";
				break;
			case 3:
				str = "III";
				break;
			default:
				break;
		}
		return str;
	}

	void ClickChangeBtn(UnityEngine.GameObject obj)
	{
		Cfgtransform d = Common.UICustomDataHolder.Get(obj).data as Cfgtransform;
		if (d == null)
		{
			return;
		}
		// Choosing the form already in use sends nothing.
		if (mInfo.m_curState == d.stateMax)
		{
			return;
		}
		//切换形态
		U2GS_ChangeState msg = new U2GS_ChangeState();
		// CardID and stateMax are cast to byte for the message.
		msg.m_cardID = (byte)d.CardID;
		msg.m_state = (byte)d.stateMax;
		Network.Networker.Instance.SendMessage(msg);
	}

	void ClickActiveBtn(UnityEngine.GameObject obj)
	{
		Cfgtransform d = Common.UICustomDataHolder.Get(obj).data as Cfgtransform;
		if (d == null)
		{
			return;
		}
		if (mInfo.m_curState == d.stateMax)
		{
			return;
		}
		//激活形态
		U2GS_UnlockState msg = new U2GS_UnlockState();
		msg.m_cardID = (byte)d.CardID;
		msg.m_state = (byte)d.stateMax;
		Network.Networker.Instance.SendMessage(msg);
	}

	public void Init(WakeInfo info, bool isLoadModel = false)
	{
		mInfo = info;
		if (mInfo == null)
		{
			return;
		}
		for (int i = 0; i < modelsParent.Length; ++i)
		{
			// Slot i shows the config for form i + 1 of this card; a missing config leaves that
			// slot untouched.
			var d = Cfgtransform.Get((int)mInfo.m_cardID, i + 1);
			if (d != null)
			{
				if (isLoadModel)
				{
					// stateMax picks the model name, so form 1 uses Model[0]; doubled backslashes
					// in the path become slashes.
					var str = "Prefab/role/monster/" + d.Model[d.stateMax - 1];//模型
					str = str.Replace("\\\\", "/");
					LoadModel(i, str);
				}

				//--------------------
				var isCur = mInfo.m_curState == d.stateMax;//解锁，已选择
				// Example: level 30, config Level 20, m_unlockStateMax 1, stateMax 2, m_curState 1
				// give isCur false, isUnlocked false and isCanUnlock true, so only the unlock
				// button shows. When the level is below the config Level both flags are false and
				// the label shows the level requirement.
				var isUnlocked = mInfo.m_level >= d.Level && mInfo.m_unlockStateMax >= d.stateMax;//解锁，未选择
				var isCanUnlock = mInfo.m_level >= d.Level && mInfo.m_unlockStateMax < d.stateMax;//没有解锁，能解锁
				var lb_state = modelsParent[i].Find("state").GetComponent<UILabel>();//女神xx级解锁形态x
				lb_state.text = isCur ? "当前形态" : string.Format("女神{0}级解锁形态{1}", d.Level, GetNumStr(d.stateMax));
				lb_state.gameObject.SetActive(isCur || (!isCanUnlock && !isUnlocked));
				lb_state.gameObject.transform.Find("group_now").gameObject.SetActive(isCur);
				lb_state.gameObject.transform.Find("group_lock").gameObject.SetActive(!isCur);

				//"切换"按钮
				var btn = modelsParent[i].Find("changeBtn").gameObject;
				btn.SetActive(!isCur & isUnlocked);
				Common.UICustomDataHolder.Get(btn).data = d;
				UIEventListener.Get(btn).onClick = ClickChangeBtn;
				//"激活"按钮
				var btn1 = modelsParent[i].Find("activeBtn").gameObject;
				btn1.SetActive(!isCur & isCanUnlock);
				Common.UICustomDataHolder.Get(btn1).data = d;
				UIEventListener.Get(btn1).onClick = ClickActiveBtn;
				//--------------------
			}

		}
	}

	void LoadModel(int index, string path)
	{
		// The load finishes later; if the panel has been destroyed by then, the loaded model is
		// unloaded instead of attached.
		PelroTo.GameAssetsLoader.LoadModelFromFileAsync(path, objHandler =>
		{
			if (objHandler)
			{
				if (this != null)
				{
					models[index] = objHandler;
					models[index].parent = modelsParent[index];
					UnityUtils.SetLayerRecursively(models[index], LayerUtils.UIRole, true);
					// Models are scaled by 40, placed at modelPos and turned 177 degrees about the
					// vertical axis.
					models[index].localScale = UnityEngine.Vector3.one * 40f;
					models[index].localPosition = modelPos[index];
					models[index].localRotation = UnityEngine.Quaternion.Euler(0, 177, 0);

					anims[index] = models[index].GetComponent<UnityEngine.Animation>();

					PlayModelIdle(index);
				}
				else {
					PelroTo.GameAssetsLoader.Unload(ref objHandler);
				}
			}
		});
	}

	void PlayModelIdle(int index)
	{
		if (anims[index] != null)
		{//idle
			anims[index].Play("idle");
			anims[index]["idle"].wrapMode = UnityEngine.WrapMode.Loop;
		}
	}

	/// <summary>
	/// Static, and restores the TransformPanel model scale even when this panel is not open.
	/// </summary>
	public static void Close()
	{
		var sp = Common.UIManager.Instance.FindUISceneByType<GoddessShapeShowPanel>();
		if (sp != null)
		{
			Common.UIManager.Instance.CloseScene(sp, true);
		}
		var cc = Common.UIManager.Instance.FindUISceneByType<TransformPanel>();
		if (cc)
		{
			cc.SetModelScale(UnityEngine.Vector3.one);
		}
	}
}
