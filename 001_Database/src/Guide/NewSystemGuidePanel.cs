/*
 * Shows newly unlocked skills one at a time. Each queued skill id gets a copy of the icon template
 * that appears under the menu and then flies to its slot on the main panel's skill bar, or to the
 * role head when no slot matches. Ids are appended by WriteSkillTipContent and popped by
 * SetSkillList at start and then every skillInterval seconds. A click on the menu marks the panel
 * as closing, which makes icons appear at once and can shorten the interval. Once the queue is
 * empty and no icon is waiting for its timer, the scene closes itself.
 */
using Common;
using GameLogic;
using UnityEngine;

namespace Guide
{
    public class NewSystemGuidePanel : UIScene
    {
        /// <summary>
        /// The menu object; its clicks set m_isClosing.
        /// </summary>
        private GameObject m_collider;
        private GameObject m_iconClone;

        /// <summary>
        /// When this fade finishes in reverse, the scene closes and the skill queue is reset.
        /// </summary>
        private TweenAlpha m_tweenOffectAlpha;
        private TweenAlpha m_tweenBgAlpha;
        private TweenPosition m_tPosition;

        private Transform menu;
        private UISprite m_titleSp;
        private UILabel m_iconLb;

        private float skillTweenDuration = 0.5f;
        const float TweenDuration = 0.5f;
        /// <summary>
        /// Starts at 2 s and is set to skillTweenDuration (0.5 s) when a flight finishes after the
        /// user has clicked.
        /// </summary>
        private float skillInterval = 2.0f;
        private const float NoClickDelayTime = 2.0f;

        private const string IconStrPre = "MenuIcon_";

        /// <summary>
        /// Set by the first click and never cleared here. Once set, new icons skip the fade-in and
        /// fly after 0.5 s instead of 2 s.
        /// </summary>
        private bool m_isClosing=false;

        private bool m_isStartPalyEnd;
        private int menuId = 0;

        private uint m_currentSkill;
        /// <summary>
        /// Number of icons started by SetSkill whose flight timer has not fired yet; the self-close
        /// waits until this is back to 0.
        /// </summary>
        private int m_pendingFlights;

        private System.Collections.Generic.List<uint> m_skillIdList = new System.Collections.Generic.List<uint>();
        public override UISceneType sceneType
        {
            get
            {
                return UISceneType.TopLayer;
            }
        }

        protected override void OnUIResLoaded()
        {
            m_titleSp = _rootTransform.FindChild("Anchor/Offset/Bg/Title").GetComponent<UISprite>() as UISprite;
            menu = _rootTransform.FindChild("Anchor/Offset/Menu");
            m_iconLb = menu.FindChild("Label").GetComponent<UILabel>() as UILabel;
            m_iconClone = menu.FindChild("Icon").gameObject;

            m_tweenOffectAlpha = _rootTransform.FindChild("Anchor/Offset").gameObject.GetComponent<TweenAlpha>() as TweenAlpha;
            m_tweenBgAlpha = _rootTransform.FindChild("Anchor/Offset/Bg").gameObject.GetComponent<TweenAlpha>() as TweenAlpha;
            m_tweenBgAlpha.PlayForward();
            m_collider = menu.gameObject;

            LoadTexture(NGUITools.FindChildComponent<UITexture>(_rootTransform, "Anchor/Offset/Bg/Texture"), "Textures/UI/Base_Bg_67");

            EventDelegate.Add(m_tweenOffectAlpha.onFinished, () =>
            {
                // this != null uses Unity's destroyed-object check, so a callback that arrives
                // after destruction does nothing.
                if (m_tweenOffectAlpha.direction == AnimationOrTween.Direction.Reverse && this != null)
                {
                    UIManager.Instance.CloseScene(this);
                    menuId = 0;
                    m_skillIdList = new System.Collections.Generic.List<uint>();
                }
            });
        }
        private float currenttime = 0;
        protected override void OnStart()
        {
            SetSkillList();
        }
        public override void OnUpdate()
        {
            // Accumulates frame time and shows one queued skill each time it passes skillInterval,
            // so at the 2 s default at most one new icon appears every 2 s.
            currenttime += Time.deltaTime;
            if (currenttime > skillInterval)
            {
                currenttime = 0;
                SetSkillList();
            }
        }

        /// <summary>
        /// 技能解锁
        /// </summary>

        public void WriteSkillTipContent(System.Collections.Generic.List<uint> skillIdList)
        {
            m_skillIdList.AddRange(skillIdList);
            // Before loading, the ids only wait in the list; OnStart and OnUpdate show them later.
            if (!hasLoaded)
            {
                return;
            }
            SetSkillList();
        }

        private void SetSkillList()
        {
            m_titleSp.spriteName = "Title_0";
            if (m_skillIdList != null && m_skillIdList.Count > 0)
            {
                // Pops the head of the queue; an id of 0 is consumed without showing anything.
                m_currentSkill = 0;
                m_currentSkill = m_skillIdList[0];
                m_skillIdList.RemoveAt(0);
                if (m_currentSkill != 0)
                {
                    // The template is cloned at its own position with alpha 0, so the fade-in
                    // starts from invisible.
                    GameObject skillIcon = NGUITools.AddChild(menu.gameObject, m_iconClone);
                    skillIcon.transform.localPosition = m_iconClone.transform.localPosition;
                    skillIcon.GetComponent<UISprite>().alpha = 0;

                    SkillProtoClient skillproto = Singleton<SkillManager>.Instance.GetSkillProto(m_currentSkill);
                    Database.Cfgskill skillDB = Database.Cfgskill.Get((int)m_currentSkill);

                    m_iconLb.text = skillDB.SkillName;

                    UIResourPath.SetAllIcon(ResourceType.Skill, skillIcon.GetComponent<UISprite>(), skillproto.m_baseData.SkillIcon.ToString());
                    SetSkill(skillIcon);
                }
            }
        }

        private void SetSkill(GameObject skillIcon)
        {
            UISprite skillSprite = skillIcon.GetComponent<UISprite>();
            // The id is captured per icon because m_currentSkill is overwritten when the next
            // skill is popped. The timer restores it before the flight so the right slot is looked
            // up.
            uint skillId = m_currentSkill;
            m_pendingFlights++;
            UIEventListener.Get(m_collider).onClick += OnSkillClick;

            if (!m_isClosing)
            {
                PlayTweenBegin(skillIcon);
                TimerUtil.SetTimeOut(NoClickDelayTime, () =>
                {
                    m_currentSkill = skillId;
                    PlaySkillTweenEnd(skillIcon);
                });
            }
            else
            {
                skillSprite.alpha = (1);
                TimerUtil.SetTimeOut(TweenDuration, () =>
                {
                    m_currentSkill = skillId;
                    PlaySkillTweenEnd(skillIcon);
                });
            }
        }

        private void OnSkillClick(GameObject go)
        {
            if (!m_isClosing)
            {
                m_isClosing = true;
            }
        }

        private void PlaySkillTweenEnd(GameObject obj)
        {
            m_pendingFlights--;
            if (hasClosed)
            {
                return;
            }

            float duration = 0.2f;

            MainPanel main = UIManager.Instance.FindUISceneByType<MainPanel>();

            Transform targetSkill = main.m_controlSkill.FindSlotBySkillId(m_currentSkill);
            Transform headTarget = main.m_roleAttribute.transform.FindChild("Head");

            // Falls back to the role head when the skill bar has no slot for this skill id.
            Transform target = targetSkill != null ? targetSkill : headTarget;
            Transform targetParnet = target.parent;

            // Reparenting the target under Menu for a moment converts its position into Menu's
            // local space, where the icon lives. The original parent is restored right after.
            target.parent = rootTransform.FindChild("Anchor/Offset/Menu");
            Vector3 targetPos = target.localPosition;
            targetPos.z = 0;
            target.parent = targetParnet;

            m_tPosition = obj.gameObject.RequireComponent<TweenPosition>();
            m_tPosition.enabled = true;
            m_tPosition.from = obj.transform.localPosition;
            m_tPosition.to = targetPos;
            m_tPosition.duration = duration;

            // Only while the panel fades forward and the user has clicked does a finished flight
            // cut skillInterval to 0.5 s, speeding up the remaining skills.
            EventDelegate.Add(m_tPosition.onFinished, () =>
            {
                if (m_tweenOffectAlpha.direction == AnimationOrTween.Direction.Forward)
                {
                    if (m_isClosing)
                    {
                        skillInterval = skillTweenDuration;
                    }
                }
            });
            // Closes 0.5 s later only when this was the last queued skill and no other icon is
            // still waiting for its timer.
            if ((m_skillIdList == null || m_skillIdList.Count == 0) && m_pendingFlights <= 0)
            {
                TimerUtil.SetTimeOut(TweenDuration, () => 
                {
                    UIManager.Instance.CloseScene(this);
                });
            }            
        }

        private void PlayTweenBegin(GameObject obj)
        {
            TweenAlpha tweenAlpha = obj.GetComponent<TweenAlpha>();
            TweenScale tweenScale = obj.GetComponent<TweenScale>();
            tweenAlpha.enabled = true;
            tweenScale.enabled = true;
            tweenAlpha.PlayForward();
            tweenScale.PlayForward();
        }

        private void LoadTexture(UITexture tex, string path)
        {
            TextureLoader.AsyncLoadTexture(path, (retObject) =>
            {
                Texture2D tex2d = retObject as Texture2D;
                if (this != null)
                {
                    UITexture texture = tex;
                    if (texture != null && tex2d != null)
                        texture.mainTexture = tex2d;
                    //记录贴图为了场景切换释放
                    AddDynaUsedTextures(tex2d);
                }
                //这里要判断，当场景关闭的时候texture不为null会导致贴图没有释放掉 内存逐渐上涨
                else
                {
                    TextureLoader.UnloadTexture(ref tex2d);
                }
            });
        } 
    }
}
