/*
 * Shows a cross-server battle tips panel. When resources load, the close button and a fixed
 * localized description are set up, and SetMapInfo loads the given map's minimap texture into the
 * panel asynchronously.
 */
using Common;


using Network;
using Network.Messages;
using System;
using PelnoTra;
using Database;

public class CrossServerBattleTipsPanel : UIScene
{


    protected override void OnUIResLoaded()
    {
        UIEventListener.Get(this.rootTransform.Find("Anchor/ButtonClose").gameObject).onClick += OnClose;
        this.rootTransform.FindChild("Anchor/DescPanel/Desc").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.battle_serverTipsInfo);
    }

    public void SetMapInfo(int mapId)
    {
        LoadMapBack(mapId);
    }
    private void LoadMapBack(int mapId)
    {
        // An unknown map id starts no load and leaves the map texture as it is.
        Cfgmapsetting mapCfg = Cfgmapsetting.Get(mapId);
        if (mapCfg != null)
        {
            TextureLoader.AsyncLoadTexture(string.Format("Textures/map/{0}", mapCfg.useminimap), delegate(UnityEngine.Object retObject)
            {
                UnityEngine.Texture2D tex = retObject as UnityEngine.Texture2D;
                // The texture is kept only if a panel of this type is still open when the load
                // ends; otherwise it is unloaded. It is tracked in m_dynaUsedTextures even if the
                // UITexture is missing.
                if (Common.UIManager.Instance.FindUISceneByType<CrossServerBattleTipsPanel>(false) != null && tex != null)
                {
                    UITexture texture = rootTransform.FindChild("Anchor/Map/Texture").GetComponent<UITexture>();
                    if (texture != null)
                    {
                        texture.mainTexture = tex;
                    }
                    m_dynaUsedTextures.Add(tex);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }
            }
            );
        }
    }

    private void OnClose(UnityEngine.GameObject go)
    {
        Common.UIManager.Instance.CloseScene(this);
    }
}
