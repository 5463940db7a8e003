/*
 * Opens the home friends scene, reactivating an already loaded instance instead of loading a
 * second one, and closes it from its close button.
 */
using UnityEngine;
using Common;

public class HomeFriendsPanel : UIScene
{
	public static HomeFriendsPanel Open()
	{
		var hsp = UIManager.Instance.FindUISceneByType<HomeFriendsPanel>(false);
		if(hsp==null){
			hsp = UIManager.Instance.OpenScene<HomeFriendsPanel>("UI/Panel/Home/HomeFriendsPanel",true);
		}
		else{
			hsp.gameObject.SetActive(true);
		}
		return hsp;
	}

	private GameObject closeBtn;
	protected override void OnUIResLoaded()
	{
		// The close button is wired only once the scene's resources have loaded.
		closeBtn = rootTransform.Find("Close_Button").gameObject;
		UIEventListener.Get(closeBtn).onClick = OnClick_Close;
	}
	protected override void OnPreDestroy()
	{
	}
	
	void OnClick_Close (GameObject go)
	{
		UIManager.Instance.CloseScene(this);
	}
}
