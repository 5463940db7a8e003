/*
 * Plays a timed fade sequence for a newly obtained floating-stone piece: the piece with its letter
 * index, then its story picture, then the whole stone if FloatingStoneManager reports getAll, and
 * finally closes the panel. Open stores the piece and stone ids in static fields, and
 * OnUIResLoaded reads them back once the prefab is loaded. Each stage's TweenAlpha fades in, then
 * reverses on a timeout or a mask click, and its onFinished handler starts the next stage only
 * after the fade-out. The shared timerIndex holds the pending timeout so that clicks and
 * destruction can cancel it.
 */
using System;
using UnityEngine;
using Database;
using Common;
using System.Collections.Generic;

public class StoneCombinePanel : UIScene
{
	private Transform m_getStory;
	private Transform m_getPiece;
	private Transform m_getStone;

	private UITexture m_storyTex;
	private UISprite m_pieceSpr;
	private UILabel m_pieceLab;
	private UILabel m_StoneLab;
	private UILabel m_StoneNameLab;
	private UISprite m_stoneSpr;

	private GameObject m_Mask;

	/// <summary>
	/// Static so that Open can hand the ids to OnUIResLoaded before the scene exists; a later Open
	/// overwrites them.
	/// </summary>
	public static int m_StonePieceId = 0;
	public static int m_StoneId = 0;

	CfgFloatingPiece piece;

	//定时用
	private int timerIndex = 0;

	public static StoneCombinePanel Open(int pieceId, int stoneId)
	{
		// When this server flag is off, a system prompt is shown and null is returned without
		// opening anything.
		if (!GameSettingData.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673670u))
		{
			SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.personality_noPicFunc));
			return null;
		}


		StoneCombinePanel panel = UIManager.Instance.FindUISceneByType<StoneCombinePanel>(false);
		m_StoneId = stoneId;
		m_StonePieceId = pieceId;

		CfgFloatingPiece piece = CfgFloatingPiece.Get(pieceId);
		if(piece == null)
		{
			return null;
		}
		// An existing panel is reused and only reactivated, not created again.
		if (panel == null)
		{
			panel = UIManager.Instance.OpenScene<StoneCombinePanel>("UI/Panel/FloatingStone/StoneCombinePanel", false, true);
		}
		else
		{
			panel.gameObject.SetActive(true);
		}

		return panel;
	}

	public void Close()
	{
		UIManager uiMgr = UIManager.Instance;
		uiMgr.CloseScene(this, true);
	}

	public override UISceneType sceneType
	{
		get { return UISceneType.MainMenu; }
	}

	protected override void OnUIResLoaded()
	{
		base.OnUIResLoaded();

		if (GuideSys.GuideSysManager.GetInstance() != null)
		{
			// The guide system stays paused while the panel is shown and is restarted in
			// OnPreDestroy.
			GuideSys.GuideSysManager.GetInstance().Pause(this);
		}

		Transform offSet = _rootTransform.Find("Anchor/Offset");
		m_Mask = offSet.Find("SpMask").gameObject;
		m_getStory = offSet.Find("GetStory");

		m_getPiece = offSet.Find("GetPiece");
		m_getStone = offSet.Find("GetStone");

		m_storyTex = m_getStory.Find("Texture").GetComponent<UITexture>();
		m_pieceSpr = m_getPiece.Find("Piece").GetComponent<UISprite>();
		m_pieceLab = m_getPiece.Find("Label").GetComponent<UILabel>();

		m_StoneLab = m_getStone.Find("Label").GetComponent<UILabel>();
		m_StoneNameLab = m_getStone.Find("Name").GetComponent<UILabel>();
		m_stoneSpr = m_getStone.Find("Piece").GetComponent<UISprite>();


		// The piece is looked up again from the static id; if no config is found, no stage starts.
		piece = CfgFloatingPiece.Get(m_StonePieceId);
		if(piece != null)
		{
			UpdatePanel();
		}
		
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
	}

	protected override void OnPreDestroy()
	{
		if (GuideSys.GuideSysManager.GetInstance() != null)
		{
			GuideSys.GuideSysManager.GetInstance().ReStart(this);
		}

		//场景销毁时 计时器也需要销毁
		TimerUtil.RemoveTimeOut(timerIndex);
		// Removing the pending timeout first keeps a delayed PlayReverse from running against a
		// destroyed panel.
		base.OnPreDestroy();
	}

	/// <summary>
	/// 更新UI
	/// </summary>
	private void UpdatePanel()
	{
		SetPiecePanel();
	}
	/// <summary>
	/// 碎片展示
	/// </summary>
	private void SetPiecePanel()
	{
		m_pieceSpr.spriteName = piece.icon + "_0";

		TweenAlpha tweenAlpha = m_getPiece.GetComponent<TweenAlpha>();

		tweenAlpha.enabled = true;
		tweenAlpha.PlayForward();

		// 设置故事图片
		_LoadTexture(m_storyTex, "Textures/FloatingStone/" + piece.texturepath);

		// 计算并且设置碎片的编号
		List<CfgFloatingPiece> list = FloatingStoneManager.Instance.GetStoneAllPieceData(m_StoneId);
		// currEncodeIndex is one-based and is later turned into a letter; both stay 0 when the
		// piece is not in the stone's list.
		int currIndex = -1;
		int total = 0;
		int currEncodeIndex = 0;
		if(list.Contains(piece))
		{
			currIndex = list.IndexOf(piece);
			if(currIndex < 0)
			{
				list = FloatingStoneManager.Instance.GetStoneAllPieceData(m_StoneId);
				if(list != null)
				{
					currEncodeIndex = total = list.Count;
				}
			}
			else
			{
				currEncodeIndex = currIndex + 1;
				total = list.Count;
			}
		}

		// Offsets from 'A' give the letters. For example, with four pieces and this piece at index
		// 1, currEncodeIndex is 2 and total is 4, so the label ends in "(C/E)".
		m_pieceLab.text = string.Format("{0}({1}/{2})", piece.stringreflection,(char)(currEncodeIndex + (int)('A')), (char)(total + (int)('A')));

		// After 1.2 s the piece fades out by itself. A mask click cancels this timer, fades out at
		// once and disables the collider so that further clicks do nothing.
		timerIndex = TimerUtil.SetTimeOut(1.2f, delegate
		{
			tweenAlpha.PlayReverse();
		});		

		UIEventListener.Get(m_Mask).onClick += delegate(GameObject _go)
		{
			TimerUtil.RemoveTimeOut(timerIndex);
			timerIndex = 0;
			tweenAlpha.PlayReverse();
			m_Mask.GetComponent<BoxCollider>().enabled = false;
		};

		// onFinished also fires when the fade-in ends, so only the reverse direction moves on to
		// the story.
		EventDelegate.Add(tweenAlpha.onFinished, delegate()
		{
			if(tweenAlpha.direction == AnimationOrTween.Direction.Reverse)
			{
				SetStoryPanel();
			}
		});

	}

	/// <summary>
	/// 故事的展示
	/// </summary>
	private void SetStoryPanel()
	{
		TweenAlpha tweenAlpha = m_getStory.GetComponent<TweenAlpha>();

		tweenAlpha.enabled = true;
		tweenAlpha.PlayForward();
		// The collider is enabled again so that clicks can skip the story.
		m_Mask.GetComponent<BoxCollider>().enabled = true;

		// Clearing the listeners removes the piece-stage handler, so a click reverses only the
		// story tween.
		UIEventListener.Get(m_Mask).ClearAll();
		UIEventListener.Get(m_Mask).onClick += delegate(GameObject _go)
		{
			TimerUtil.RemoveTimeOut(timerIndex);
			timerIndex = 0;
			tweenAlpha.PlayReverse();
		};

		CfgFloatingPiece.GetAll();

		timerIndex = TimerUtil.SetTimeOut(1.5f, delegate
		{
			tweenAlpha.PlayReverse();
			m_Mask.GetComponent<BoxCollider>().enabled = false;
		});		

		EventDelegate.Add(tweenAlpha.onFinished, delegate()
		{
			if(tweenAlpha.direction == AnimationOrTween.Direction.Reverse)
			{
				// A completed stone is shown next; otherwise the panel closes after the story.
				if(FloatingStoneManager.Instance.getAll)
				{
					SetStonePanel();

				}
				else
				{
					Close();
				}
			}
		});
	}
	/// <summary>
	/// 双色球的展示
	/// </summary>
	private void SetStonePanel()
	{
		m_StoneLab.text = "#" + piece.stoneid.ToString();
		m_StoneNameLab.text = piece.stonename;
		m_stoneSpr.spriteName = piece.icon;

		TweenAlpha tweenAlpha = m_getStone.GetComponent<TweenAlpha>();

		tweenAlpha.enabled = true;
		tweenAlpha.PlayForward();


		// The stone stays visible for only 0.3 s before it fades out, unless a click reverses it
		// sooner.
		timerIndex = TimerUtil.SetTimeOut(0.3f, delegate
		{
			tweenAlpha.PlayReverse();
		});		

		EventDelegate.Add(tweenAlpha.onFinished, delegate()
		{
			if(tweenAlpha.direction == AnimationOrTween.Direction.Reverse)
			{
				Close();
			}
		});

		m_Mask.GetComponent<BoxCollider>().enabled = true;
		UIEventListener.Get(m_Mask).ClearAll();

		UIEventListener.Get(m_Mask).onClick += delegate(GameObject _go)
		{
			tweenAlpha.PlayReverse();
			m_Mask.GetComponent<BoxCollider>().enabled = false;

	    };
	}

	private void _LoadTexture(UITexture bgTexture, string path)
	{
		// On load, the texture is applied and added to m_dynaUsedTextures; if either the widget or
		// the texture is null, the result is unloaded instead.
		TextureLoader.AsyncLoadTexture(path,
		                               delegate(UnityEngine.Object retObject) {
			Texture2D tex = retObject as Texture2D;
			if(bgTexture != null && tex != null)
			{
				bgTexture.mainTexture = tex;
				m_dynaUsedTextures.Add(tex);
			}
			else
			{
				TextureLoader.UnloadTexture(ref tex);
			}
		});
	}
}
