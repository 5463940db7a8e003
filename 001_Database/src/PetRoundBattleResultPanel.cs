/*
 * Builds the battle result screen once its UI resources load. It takes and consumes the pending
 * result, shows the win or fail branch, fills stars and rewards on a win, labels the buttons, and
 * closes any open PetPVPBattlePanel. The stars appear as a chain: SetStar starts the first one,
 * and OnUpdate calls PlayEffectStar each time the previous star's animation stops, until m_score
 * stars have played. OnUpdate also spins the win or fail light every frame. SetTexture is called
 * from outside and loads the title texture asynchronously, applying it only if the panel still
 * exists.
 */
using Common;
using System;
using System.Collections.Generic;
using UICommon;
using UnityEngine;
using Locale;


public class PetRoundBattleResultPanel : UIScene
{
    const float m_starTweenTime = 0.3f;
    const float m_starTweenScale = 3;
    /// <summary>
    /// One-based index of the next star to reveal. m_maxAnimationNum is the result's score.
    /// </summary>
    int m_animationIndex;
    int m_maxAnimationNum;
    /// <summary>
    /// Animation of the star currently playing. Setting it to null ends the star chain.
    /// </summary>
    Animation animtion;
    const string m_starAnimName = "Star";
    bool m_isSucc;
    Transform m_lightTrans;
    /// <summary>
    /// Light rotation speed in degrees per second.
    /// </summary>
    const float m_lightSpeed = 20;
    const string m_texturePath = "Textures/UI/Result_panel";

    protected override void OnUIResLoaded()
    {
        m_isSucc = false;
        // Reading this property marks the stored result as deleted in PetRoundBattleResultLogic.
        PetRoundBattleResult result = Singleton<PetRoundBattleResultLogic>.Instance.result;

        if (result != null)
        {
            Transform winPoint = rootTransform.Find("Anchor/Offset/Point/WinPoint");
            Transform failPoint = rootTransform.Find("Anchor/Offset/Point/FailPoint");
            Transform againBtn = rootTransform.Find("Anchor/Offset/Point/BtnPoint/Again_Button");
            Transform quitBtn = rootTransform.Find("Anchor/Offset/Point/BtnPoint/Quit_Button");

            UILabel QuitBtnText = quitBtn.Find("Describel").GetComponent<UILabel>();
            QuitBtnText.text = TextManager.GetText_S(TextDef.map_leave_copy);

            // An m_res of 0 means a win. Any other value shows the fail branch.
            if (result.m_res == 0)// 成功则赋值
            {
                m_isSucc = true;
                winPoint.gameObject.SetActive(true);
                failPoint.gameObject.SetActive(false);

                Success(result, winPoint);
                againBtn.Find("Describel").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.common_next_stage);
            }
            else
            {
                m_isSucc = false;
                winPoint.gameObject.SetActive(false);
                failPoint.gameObject.SetActive(true);

                Fail(failPoint);
                againBtn.Find("Describel").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.common_PetBattle_ChallengeAgain);
            }
            // PVP results have no Again button, so Quit is moved to the centre at local zero.
            if (!result.isPVE)
            {
                againBtn.gameObject.SetActive(false);
                quitBtn.localPosition = Vector3.zero;
            }
            UIEventListener.Get(againBtn.gameObject).onClick += OnClick_AgainBattle;
            UIEventListener.Get(quitBtn.gameObject).onClick += OnClick_Quite;
        }

        MountAndPet.PetPVPBattlePanel petPVPBfPanel = UIManager.Instance.FindUISceneByType<MountAndPet.PetPVPBattlePanel>(false);
        if (petPVPBfPanel != null)
        {
            UIManager.Instance.CloseScene(petPVPBfPanel);
        }
    }

    void OnClick_AgainBattle(GameObject go)
    {
        // PVEBattleAgain receives whether this battle was won. Only when it returns false does
        // this handler close the battlefield and the panel.
        if (!Singleton<MountAndPet.PetActivityManager>.Instance.PVEBattleAgain(m_isSucc))
        {
            if (WorldState.activeScene != null)
            {
                WorldState.activeScene.turnbasedMultiController.CloseBattleFiled();
            }
            CloseSelf();
        }
    }

    void OnClick_Quite(GameObject go)
    {
        if (WorldState.activeScene != null)
        {
            WorldState.activeScene.turnbasedMultiController.CloseBattleFiled();
        }
        CloseSelf();
        // The scene-quit signal is emitted after the panel has closed.
        Game.Sig.PetRoundBattle.emit_PetBattleSceneQuit.Invoke();
    }


    void CloseSelf()
    {
        UIManager.Instance.CloseScene(this);
    }

    private void Success(PetRoundBattleResult result, Transform winPoint)
    {
        UILabel titleLabel = winPoint.Find("WinTitlePoint/WinTitle").GetComponent<UILabel>();
        titleLabel.text = TextManager.GetText_S(TextDef.common_PetBattle_Win);
        m_lightTrans = winPoint.Find("WinTitlePoint/Winlight");

        SetStar(result, winPoint);
        SetPrize(result, winPoint);
    }
	public void SetTexture()
	{
		// The callback runs later and looks the panel up again instead of using this instance. If
		// no panel is found, the texture is unloaded; otherwise it is registered with
		// AddDynaUsedTextures even when the title texture component is missing.
		TextureLoader.AsyncLoadTexture( m_texturePath, ( UnityEngine.Object retObject ) => {
			var _resultPanel = Singleton< SinglePanelMgr >.Instance.TryGetPetRoundBattleResultPanel();
			Texture2D tex = retObject as Texture2D;
			if (_resultPanel != null)
			{
                UITexture titleTexture = _resultPanel.rootTransform.FindChild("Anchor/Offset/Point/WinPoint/WinTitlePoint/Title_Texture").GetComponent<UITexture>();
				if (titleTexture != null && tex != null )
				{
					titleTexture.mainTexture = tex;
				}
				_resultPanel.AddDynaUsedTextures( tex );
			}
			else
			{
				TextureLoader.UnloadTexture( ref tex );
			}
		} );
	}

    /// <summary>
    /// The three star sprites, in order. SetStar appends to the list each time it runs.
    /// </summary>
    List<UISprite> m_starSprites = new List<UISprite>();
    private void SetStar(PetRoundBattleResult result, Transform winPoint)
    {
        if (result != null && winPoint != null)
        {
            Transform starPoint = winPoint.Find("WinTitlePoint/StarPoint");
            string light = "SmallStar";
            string lightGray = "SmallStar_bk";

            m_starSprites.Add(starPoint.Find("Star1").GetComponent<UISprite>());
            m_starSprites.Add(starPoint.Find("Star2").GetComponent<UISprite>());
            m_starSprites.Add(starPoint.Find("Star3").GetComponent<UISprite>());

            // Example: score 2 lights stars 1 and 2 at alpha 0 so they can fade in, and grays star
            // 3.
            m_maxAnimationNum = result.m_score;
            for (int i = 0; i < m_starSprites.Count; i++)
            {
                UISprite sprite = m_starSprites[i];
                if (i < result.m_score)
                {
                    sprite.spriteName = light;
                    sprite.alpha = 0;

                    if (i == 0)
                    {
                        // Only the first star starts here. OnUpdate continues the chain.
                        m_animationIndex = 1;
                        PlayEffectStar();     // 启动星星特效
                    }
                }
                else
                {
                    sprite.spriteName = lightGray;
                }
            }
        }
    }

    void PlayEffectStar()
    {
        // The chain stops when the index passes the score or the sprite count. With score 3,
        // indices 1 to 3 play and index 4 sets animtion to null.
        if (m_animationIndex <= m_maxAnimationNum && (m_animationIndex - 1) < m_starSprites.Count)
        {
            UISprite sprite = m_starSprites[m_animationIndex - 1];
            TweenAlpha tweenAlpha = sprite.gameObject.RequireComponent<TweenAlpha>();
            if (tweenAlpha != null)
            {
                tweenAlpha.ResetToBeginning();
                tweenAlpha.from = 0;
                tweenAlpha.to = 1;
                tweenAlpha.duration = m_starTweenTime;
                tweenAlpha.PlayForward();
            }
            // If the star has no Animation, animtion becomes null and the chain stops after this
            // star. If the Animation lacks the Star clip, it is not playing, so the next star
            // starts on the following frame.
            animtion = sprite.transform.GetComponent<Animation>();
            if (animtion != null && animtion.GetClip(m_starAnimName) != null)
            {
                animtion.Play(m_starAnimName);
            }
            m_animationIndex++;
        }
        else
        {
            animtion = null;
        }
    }

    public override void OnUpdate()
    {
        if (animtion != null)
        {
            // Not playing means the previous star has finished, or never started, so the next star
            // begins.
            if (!animtion.isPlaying)
            {
                PlayEffectStar();
            }
        }

        RotateLight();
    }

    private void RotateLight()
    {
        if (m_lightTrans != null)
        {
            // At 20 degrees per second and 60 fps, each frame adds about 0.33 degrees.
            m_lightTrans.localEulerAngles += new Vector3(0, 0, Time.deltaTime * m_lightSpeed);
        }
    }

    private void SetPrize(PetRoundBattleResult result, Transform winPoint)
    {
        if (result != null && winPoint != null)
        {
            UILabel expLabel = winPoint.Find("WinPrize/ExpPoint/Num").GetComponent<UILabel>();
            expLabel.text = result.m_exp.ToString();

            UILabel coinLabel = winPoint.Find("WinPrize/MoneyPoint/Num").GetComponent<UILabel>();
            coinLabel.text = UIData.GetStrNum((ulong)result.m_coin);

            Transform itemPoint = winPoint.Find("WinPrize/ItemPoint");
            if (result.isPVE)
            {
                if (result.m_itemList != null)
                {
                    for (int i = 0; i < result.m_itemList.Count; i++)
                    {
                        // Items beyond the number of slot children are skipped. For example, 5
                        // items with 3 slots shows the first 3.
                        if (i < itemPoint.childCount)
                        {
                            Network.Messages.PveItem item = result.m_itemList[i];
                            LoadPrizeItem(itemPoint.GetChild(i), item.m_id, item.m_num);
                        }
                    }
                }
            }
            else
            {
                itemPoint.gameObject.SetActive(false);
            }
        }
    }

    void LoadPrizeItem(Transform parentPoint, int itemId, int num)
    {
        // The item id is stored as the GameObject's name so the click handler can parse it back.
        // The 100 by 100 collider makes the item clickable, and UIDragScrollView passes drags on
        // it to a scroll view.
        GameObject go = ItemSet.SetItem(parentPoint.gameObject, itemId, (uint)num);
        if (go != null)
        {
            BoxCollider co = go.AddComponent<BoxCollider>();
            co.size = new Vector3(100f, 100f, 0f);
            go.RequireComponent<UIDragScrollView>();
            go.transform.localPosition = Vector3.zero;
            go.name = itemId.ToString();
            UIEventListener.Get(go).onClick = delegate(GameObject _go)
            {
                if (_go != null)
                {
                    int itemIdInGo = -1;
                    if (int.TryParse(_go.name, out itemIdInGo))
                    {
                        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(itemIdInGo, _go);
                    }
                }
            };
        }
    }

    private void Fail(Transform failPoint)
    {
        UILabel title = failPoint.Find("FailTitle").GetComponent<UILabel>();
        title.text = TextManager.GetText_S(TextDef.common_PetBattle_Loose);
        UILabel messageLabel = failPoint.Find("Describel").GetComponent<UILabel>();
        messageLabel.text = TextManager.GetText_S(TextDef.common_PetBattle_Tips1);

        // RotateLight spins the fail light the same way it spins the win light.
        m_lightTrans = failPoint.Find("FailTitle/faillight");
    }

    protected override void OnPreDestroy()
    {

    }
}
