using UnityEngine;
using PelnoTra;
using PelroTo;
using Locale;
using Network;
using System.Collections.Generic;
using Common.CommonHelper;

/// <summary>
/// Result panel shown after a ranked one-on-one match ends; it counts down from leaveTime seconds,
/// then closes itself and asks the server to leave the match.
/// </summary>
public class ArenaChallengingBattleEndSubPanel : MonoBehaviour
{
    private Transform tempTran;
    public UITexture m_BattleResTex;
    public UILabel m_exploitLabel;
    public UILabel m_rankLabel;
    public UILabel m_btnLabel;   //关闭按钮文本
    private List<Texture2D> m_dynaUsedTextures = new List<Texture2D>();	//动态加载的贴图

    private int leaveTime = 5;//离开时间描述
    private float curTime;
    Vector3 offSet = new Vector3(0f, 0f, 0f);

    public UISprite m_closeBtnSP;
    public RollingNumEffect rollingNumEffect_Rank;

    private VFXffect vfx;
    private const string m_WinVFXPath = "ui/vfx_25_45";

    public UISprite arrowGo;
    void Awake()
    {
        tempTran = transform;
        InitObjs();
        InitFuncs();
        InitFonts();
    }

    void Start()
    {

    }

    void InitObjs()
    {
        m_BattleResTex = UIHelps.GetComponentInChild<UITexture>(tempTran, "BG_tittle");
        m_exploitLabel = UIHelps.GetComponentInChild<UILabel>(tempTran, "BG/ExploitLabel");
        m_exploitLabel.text = "";
        m_rankLabel = UIHelps.GetComponentInChild<UILabel>(tempTran, "BG/RankLabel");
        m_btnLabel = UIHelps.GetComponentInChild<UILabel>(tempTran, "BG/ClosePanelBtn/Label");
        m_closeBtnSP = UIHelps.GetComponentInChild<UISprite>(tempTran, "BG/ClosePanelBtn");
        SetPanelShow(false);

		arrowGo = UIHelps.GetComponentInChild<UISprite>(tempTran, "BG/RankArrow");
		arrowGo.gameObject.SetActive(false);

        rollingNumEffect_Rank = m_rankLabel.gameObject.GetComponent<RollingNumEffect>();
        if (rollingNumEffect_Rank == null)
        {
            rollingNumEffect_Rank = m_rankLabel.gameObject.AddComponent<RollingNumEffect>();
        }
    }

    void InitFuncs()
    {
        if (m_closeBtnSP != null)
        {
            UIHelps.SetUIEventVoidDelegate(m_closeBtnSP, OnClick_ClosePanel, true);
        }
    }

    void InitFonts()
    {

    }

    void Update()
    {
        LeaveTime(Time.time);
    }


    void LeaveTime(float time)
    {
        // Seconds left, truncated toward zero: with curTime 10.0, leaveTime 5 and time 14.3 this
        // gives 0, so the panel closes at the 4.3-second mark rather than a full 5.
        int leaveCDTime = (int)(curTime + leaveTime - time);
        // Update keeps running while the panel is active, so this check is what closes the panel
        // automatically.
        if (leaveCDTime <= 0)
        {
            // Reaching zero does the same as a click, including sending the leave request.
            OnClick_ClosePanel(null);
        }
        else
        {
            m_btnLabel.text = string.Format(TextManager.GetText_S(TextDef.common_leave), leaveCDTime.ToString());
        }
    }

    //关闭按钮点击回调
    void OnClick_ClosePanel(GameObject go)
    {
        // Hooks Auto_ClosePanel once, so leaving the world state closes the arena panel after the
        // leave request.
        ArenaChallengingPanel.InitDelegate();
        Send_U2GS_LeaveCopyMap();
        // SetPanelShow(false) deactivates this object, which stops Update and so stops the
        // countdown from calling this again.
        SetPanelShow(false);
    }

    //发消息 离开副本
    void Send_U2GS_LeaveCopyMap()
    {
        Network.Messages.U2GS_LeaveCopyMap msg = new Network.Messages.U2GS_LeaveCopyMap();
        Networker.Instance.SendMessage(msg);
    }

    //--------------------------------------------设置面板信息---------------
    //设置面板的信息
    public void SetPanelInfo(Network.Messages.GS2U_Ladder1v1BattleEnd msg)
    {
        // The server marks a win with the byte value 1; any other value is treated as a loss.
        if (GetBool(msg.m_result))
        {
            OnWinSettlement(msg);
        }
        else
        {
            OnLoseSettlement(msg);
        }
    }

    //胜利的结算界面
    void OnWinSettlement(Network.Messages.GS2U_Ladder1v1BattleEnd msg)
    {
		EventSound.play ("pvp_success");
		if (!arrowGo.gameObject.activeSelf)
		{
			arrowGo.gameObject.SetActive(true);
		}
		LoadBattleResTex("Textures/UI/Base_Bg_55");


		// Rolls the rank label from the stored old rank to the new rank over 2 seconds.
		rollingNumEffect_Rank.SetData(m_rankLabel, msg.m_rank, Singleton<ArenaPanelManager>.Instance.oldRank, TextManager.GetText_S(TextDef.common_Arena_Rank) + ":", "", 2f);

		// The rank starts rolling half a second after the result appears; the null check covers
		// the effect being gone by then.
		TimerUtil.SetTimeOut(0.5f, () =>
		{
			if (rollingNumEffect_Rank != null)
			{
				rollingNumEffect_Rank.StartRolling(true, RollingNumEffect.RollType._Reduce);
			}
		});

        // The win effect loads asynchronously and is placed at the rank label's position, passed
        // in through arrObj[0].
        Singleton<VFXManager>.Instance.LoadVFX(m_WinVFXPath, true, delegate(VFXffect vfx_halo, object[] arrObj)
        {
            if (vfx_halo == null)
            {
                return;
            }
            if (arrObj == null)
            {
                Singleton<VFXManager>.Instance.Unload(vfx_halo);
                return;
            }

            // Unity's overloaded equality makes this true once the panel is destroyed, so an
            // effect that finishes loading late is unloaded instead of kept.
            if (this == null)
            {
                Singleton<VFXManager>.Instance.Unload(vfx_halo);
                return;
            }
            vfx = vfx_halo;
            Common.UnityUtils.SetLayerRecursively(vfx_halo.transform, LayerUtils.UITop, true);
            vfx_halo.transform.position = (Vector3)arrObj[0];
            vfx_halo.transform.localScale = Vector3.one;

            // The effect is unloaded 4 seconds after it appears.
            TimerUtil.SetTimeOut(4, () =>
            {
                if (vfx != null)
                {
                    Singleton<VFXManager>.Instance.Unload(vfx);
                }
            });

        }, new object[] { m_rankLabel.transform.position + offSet});

    }

    /// <summary>
    /// Each call queues another async load, and the last load to finish sets the texture; every
    /// texture that loads is recorded so OnDestory can unload it.
    /// </summary>
    void LoadBattleResTex(string texPath)
    {
        TextureLoader.AsyncLoadTexture(texPath, delegate(UnityEngine.Object resObj)
        {
            Texture2D resource = resObj as Texture2D;
            if (resObj != null)
            {
                Texture2D tex = resObj as Texture2D;
                if (m_BattleResTex != null && tex != null)
                {
                    m_BattleResTex.mainTexture = tex;
                }
				m_dynaUsedTextures.Add(tex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref resource);
            }
        });
    }

	void OnLoseSettlement(Network.Messages.GS2U_Ladder1v1BattleEnd msg)
    {
		EventSound.play ("pvp_lose");
		if (arrowGo.gameObject.activeSelf)
		{
			arrowGo.gameObject.SetActive(false);
		}
		LoadBattleResTex("Textures/UI/Base_Bg_56");
		// On a loss the rank is shown as plain text in a fixed colour, with no rolling and no
		// arrow.
		m_rankLabel.color = new Color(223f / 255f, 185f / 255f, 130f / 255f);



        SetLabel(m_rankLabel, TextManager.GetText_S(TextDef.common_Arena_Rank), msg.m_rank.ToString());
    }


    //--------------对外 接口

    //设置面板显示
    public void SetPanelShow(bool toShow)
    {
        // Resetting curTime on every show or hide restarts the leaveTime countdown from now.
        curTime = Time.time;
        gameObject.SetActive(toShow);
        // The mask collider on BG blocks clicks through the panel only while the panel is shown.
        BoxCollider maskCollider = UIHelps.CreateMaskCollider(UIHelps.GetGameObject(tempTran, "BG"));
        if (toShow)
        {
            if (maskCollider != null)
            {
                maskCollider.enabled = true;
            }
        }
        else
        {
            if (maskCollider != null)
            {
                maskCollider.enabled = false;
            }
        }
    }

    void SetLabel(UILabel label, string msg, string appendMsg)
    {
        if (label != null)
        {
            label.text = string.Format("{0}:{1}", msg, appendMsg);
        }
    }

    /// <summary>
    /// Called by the owning panel's OnPreDestroy; it releases the win effect and every texture this
    /// panel loaded.
    /// </summary>
    public void OnDestory()
    {
        if (vfx != null && Singleton<VFXManager>.Instance!=null)
        {
            Singleton<VFXManager>.Instance.Unload(vfx);
            vfx = null;
        }
        if (m_dynaUsedTextures != null)
        {
            for (int i = 0; i < m_dynaUsedTextures.Count; i++)
            {
                Texture2D tex = m_dynaUsedTextures[i];
                TextureLoader.UnloadTexture(ref tex);
            }
        }
    }
    //获取bool值
    bool GetBool(byte val)
    {
        return val == 1;
    }
}
