/*
 * Shows the mount and pet attribute window, reusing an open instance, with a background texture
 * loaded asynchronously; both the mask and the close button close it.
 */
using UnityEngine;
using Common;

/// <summary>
/// 坐骑&宠物属性界面
/// </summary>
public class RidePetAttributePanel : UIScene
{
    public static RidePetAttributePanel Open()
    {
        RidePetAttributePanel panel = Common.UIManager.Instance.FindUISceneByType<RidePetAttributePanel>(false);
        if (panel == null)
        {
            panel = Common.UIManager.Instance.OpenScene<RidePetAttributePanel>("UI/Panel/MountAndPet/RidePetAttritubePanel", false);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        return panel;
    }

    protected override void OnUIResLoaded()
    {
        InitBgPic();

        UIEventListener.Get(rootTransform.FindChild("Offset/mask").gameObject).onClick = (GameObject go) =>
        {
            Close();
        };
        UIEventListener.Get(rootTransform.FindChild("Offset/close").gameObject).onClick = (GameObject go) =>
        {
            Close();
        };
    }
    private void InitBgPic()
    {
        var tPanel = this;
        UITexture bgTex = rootTransform.Find("Offset/texture").GetComponent<UITexture>();
        // When the panel reference is still set, the texture is applied and recorded in
        // m_dynaUsedTextures; otherwise it is unloaded at once. Clearing tPanel afterwards sends
        // any later call of this callback to the unload branch.
        TextureLoader.AsyncLoadTexture("Textures/UI/Base_Bg_0", (retObject) =>
        {
            Texture2D texture2d = retObject as Texture2D;
            if (tPanel != null)
            {
                if (bgTex != null && texture2d != null)
                {
                    bgTex.mainTexture = texture2d ;
                }
                m_dynaUsedTextures.Add(texture2d);
            }
            else
            {
                TextureLoader.UnloadTexture(ref texture2d);
            }
            tPanel = null;
        }, 0);
    }

    /// <summary>
    /// Static so the click handlers and outside code can close whichever instance is found.
    /// </summary>
    public static void Close() 
    {
        RidePetAttributePanel panel = Common.UIManager.Instance.FindUISceneByType<RidePetAttributePanel>(false);
        if (panel != null)
        {
            Common.UIManager.Instance.CloseScene(panel, true);
        }
    }
}
