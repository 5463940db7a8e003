/*
 * Drives one reusable task-action panel. It holds a click button with progress and cooldown fills,
 * a collect prompt showing an item and its description, a one-shot use-item slot, and a protection
 * label. `Open` reuses an existing scene by reactivating it, and `Close` hands it back to the UI
 * manager. `OnUIResLoaded` resolves every child node and starts an asynchronous load of the
 * read-bar effect. The setters use those fields without checks, so they should run only after
 * loading, while `CloseReadbar` guards itself with `hasLoaded`. Both effects are unloaded in
 * `OnPreDestroy`.
 */
using System;
using UnityEngine;
using Locale;
using Common;

namespace TaskSys
{
    internal class TaskActionUI : UIScene
    {
        private GameObject mProtectionUI;
        private GameObject mCollectRT;
        private UILabel mCollectLabel;
        private Transform mCollectItemNode;
        private UIEventListener mCollectBtn;
        private VFXffect mReadbarVfx;
        private VFXffect mCollectRTVfx;
        private Transform mReadbarVfxNode;
        UISprite mProgressSpriteCD;
        UISprite mProgressSprite;
        /// <summary>
        /// This fill sits on the collect prompt's `process` sprite and is driven by `CountDown`,
        /// `ReadBar`, `CollectBtn` and `InitClikBtn`. Whichever runs last sets its value.
        /// </summary>
        UISprite mProgressSpriteOnBtn;
        UIEventListener mButton;
        UIProgressBar mReadBar;
        UILabel mReadBarLabel;
        GameObject mUseItemParent;

        const float VFXRadius = 45f;
        ///////////////////////////////////////////////////////////////////////////////
        public static TaskActionUI Open()
        {
            var panel = Common.UIManager.Instance.FindUISceneByType<TaskActionUI>(false);

            // A scene found by type is reactivated rather than loaded again; only a missing scene
            // is opened from the prefab path.
            if (panel == null)
            {
                panel = Common.UIManager.Instance.OpenScene<TaskActionUI>(Config.MediaPath.UI + "Panel/Task/TaskActionUI");
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            return panel;
        }

        public static void Close()
        {
            var panel = Common.UIManager.Instance.FindUISceneByType<TaskActionUI>(false);
            if (panel != null)
            {
                Common.UIManager.Instance.CloseScene(panel);
            }
        }

        ///////////////////////////////////////////////////////////////////////////////

        protected override void OnUIResLoaded()
        {
            // These paths must match the prefab. `FindChild` returns null for a missing path, and
            // the chained `GetComponent` or `gameObject` call would then throw.
            mReadBar = rootTransform.FindChild("Anchor/Offset/ReadBar").GetComponent<UIProgressBar>();
            mReadBarLabel = rootTransform.FindChild("Anchor/Offset/Button/msg_Label").GetComponent<UILabel>();
            mUseItemParent = rootTransform.FindChild("Anchor/Offset/UseItem").gameObject;
            mButton = UIEventListener.Get(rootTransform.FindChild("Anchor/Offset/Button").gameObject);
            mProgressSprite = rootTransform.FindChild("Anchor/Offset/Button/Sprite").GetComponent<UISprite>();
            mProgressSpriteCD = rootTransform.FindChild("Anchor/Offset/Button/CountDown").GetComponent<UISprite>();
            mProgressSpriteOnBtn = GameUtil.GetComponent<UISprite>(rootTransform, "AnchorBT/CollectRT/process");

            mReadbarVfxNode = rootTransform.FindChild("Anchor/Offset/Button/Sprite/Node/VFX");

            mCollectRT = rootTransform.FindChild("AnchorBT/CollectRT").gameObject;
            mCollectLabel = rootTransform.FindChild("AnchorBT/CollectRT/Label").GetComponent<UILabel>();
            mCollectItemNode = rootTransform.FindChild("AnchorBT/CollectRT/node");
            mCollectBtn = UIEventListener.Get(rootTransform.FindChild("AnchorBT/CollectRT/Button").gameObject);

            mProtectionUI = rootTransform.FindChild("AnchorBottom/ProtectionTaskUI").gameObject;
            mProtectionUI.transform.FindChild("Label").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.task_transform);

            // The effect arrives through the callback, so `mReadbarVfx` stays null until it is
            // loaded. That is why `Reset`, `ReadBar`, `CloseReadbar` and `OnPreDestroy` null-check
            // it. It starts hidden, scaled to 70 under the VFX node.
            Singleton<PelroTo.VFXManager>.Instance.LoadVFX<VFXffect>("VFX/ui/vfx_25_61", false, (_vfx, arrObj) =>
            {
                if (_vfx == null)
                {
                    return;
                }
                mReadbarVfx = _vfx;
                mReadbarVfx.transform.parent = mReadbarVfxNode;
                mReadbarVfx.transform.SetLayerRecursively(PelroTo.LayerUtils.UI);
                mReadbarVfx.transform.localPosition = new Vector3(0, 0, 0);
                mReadbarVfx.transform.localScale = new Vector3(70f, 70f, 70f);
                mReadbarVfx.gameObject.SetActive(false);
            }, mReadbarVfxNode);
        }

        protected override void OnStart()
        {
        }

        protected override void OnPreDestroy()
        {
            // Each effect is unloaded only if its load completed. An effect still loading when the
            // panel is destroyed is not unloaded here.
            if (mReadbarVfx != null)
            {
                Singleton<PelroTo.VFXManager>.Instance.Unload(mReadbarVfx.transform);
            }

            if (mCollectRTVfx != null)
            {
                Singleton<PelroTo.VFXManager>.Instance.Unload(mCollectRTVfx.transform);
            }
        }

        public override void OnUpdate()
        {
            if (mCollectRTVfx != null)
            {
                // Every frame forces the collect effect's scale to `(44.3, 70, 70)`, overriding
                // the 75 on x that `CollectBtn` sets.
                mCollectRTVfx.transform.localScale = new Vector3(44.3f, 70f, 70f);
            }
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            if (mReadbarVfx != null)
            {
                mReadbarVfx.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 采集按钮
        /// </summary>
        /// <param name="value"></param>
        /// <param name="itemID"></param>
        /// <param name="doSth"></param>
        public void CollectBtn(bool value, int itemID, Action doSth)
        {
            // Passing false returns without hiding anything; the prompt is hidden by
            // `CloseReadbar`.
            if (!value)
            {
                return;
            }
            mCollectRT.gameObject.SetActive(value);

            GameUtil.GetComponent<UISprite>(mCollectRT, "process").fillAmount = 0f;

            // Only the first child is destroyed before the new icon is added. `Object.Destroy`
            // takes effect at the end of the frame, so both objects exist briefly.
            if (mCollectItemNode.childCount > 0)
            {
                UnityEngine.Object.Destroy(mCollectItemNode.GetChild(0).gameObject);
            }

            ItemSet.SetItem(mCollectItemNode.gameObject, itemID, 1, false, false);

            // `itemID` must have an item config, since `.desc` is read from the result without a
            // null check.
            mCollectLabel.text = Database.Cfgitem.Get(itemID).desc;

            // Each call replaces any earlier handler; after the first
            // click the handler is replaced with a no-op so the action runs once.
            mCollectBtn.onClick = go =>
            {
                EventSound.play(32);
                if (doSth != null)
                {
                    doSth();
                }
                mCollectBtn.onClick = x => { };
            };

            // The first call only starts the load, so the block below is skipped on that call and
            // the load callback plays the effect. Later calls reuse the loaded effect, reparent
            // and rescale it, and play it again.
            if (mCollectRTVfx == null)
            {
                Singleton<PelroTo.VFXManager>.Instance.LoadVFX<VFXffect>("VFX/ui/vfx_25_107", false, (_vfx, arrObj) =>
                {
                    if (_vfx == null)
                    {
                        return;
                    }
                    mCollectRTVfx = _vfx;
                    mCollectRTVfx.transform.parent = mCollectRT.transform;
                    mCollectRTVfx.gameObject.SetActive(true);
                    mCollectRTVfx.transform.SetLayerRecursively(mCollectRT.layer);
                    mCollectRTVfx.Play(true,true);
                    mCollectRTVfx.transform.localPosition = new Vector3(0, -4.9f, 0);
                    mCollectRTVfx.transform.localScale = new Vector3(75f, 70f, 70f);
                    UIVFXRenderQueue.SetUIVFXRenderQueue(mCollectRTVfx, GameUtil.GetComponent<UISprite>(mCollectRT, "back"));
                }, mCollectRT.transform);
            }

            if (mCollectRTVfx != null)
            {
                mCollectRTVfx.transform.parent = mCollectRT.transform;
                mCollectRTVfx.transform.localScale = new Vector3(75f, 70f, 70f);
                mCollectRTVfx.gameObject.SetActive(true);
                mCollectRTVfx.Play(true);
            }
        }

        /// <summary>
        /// 设置冷却进度
        /// </summary>
        /// <param name="value"></param>
        public void CountDown(float value)
        {
            // Values are clamped to 0..1, so 1.3 fills fully and -0.2 empties.
            value = Mathf.Clamp(value, 0f, 1f);
            mProgressSpriteCD.fillAmount = value;
            mProgressSpriteOnBtn.fillAmount = value;
        }

        public void ReadBar(float value, string name)
        {
            value = Mathf.Clamp(value, 0f, 1f);
            mProgressSprite.fillAmount = value;
            mProgressSpriteOnBtn.fillAmount = value;

            // Progress is mapped to a z rotation of the effect node's parent. For example, 0.25
            // gives 270 degrees and 1 gives 0.
            float angle = 360 - value * 360;

            mReadbarVfxNode.parent.eulerAngles = new Vector3(0, 0, angle);

            if (mReadbarVfx != null)
            {
                // Each update hides the read-bar effect and clears the cooldown fill, so the two
                // fills do not show together.
                mReadbarVfx.gameObject.SetActive(false);
            }
            mProgressSpriteCD.fillAmount = 0f;
        }

        public void CloseReadbar()
        {
            // May run before resources load, when the fields are still null, so it returns early
            // in that case.
            if (!hasLoaded)
            {
                return;
            }
            mCollectRT.gameObject.SetActive(false);
            mButton.gameObject.SetActive(false);
            if (mReadbarVfx != null)
            {
                mReadbarVfx.gameObject.SetActive(false);
            }
        }

        public void CreateUseItem(int id, Action action)
        {
            // Each call adds a new icon. Clicking runs the action, destroys that icon and hides
            // the slot, so each icon acts once.
            GameObject item = ItemSet.SetItem(mUseItemParent, id, 1, false, false);
            var listener = UIEventListener.Get(item);
            mUseItemParent.SetActive(true);
            var listenerAction = action;
            listener.onClick = (go) =>
            {
                if (listenerAction != null)
                {
                    listenerAction();
                }
                UnityEngine.Object.Destroy(item);
                mUseItemParent.SetActive(false);
            };
        }

        public void InitClikBtn(string name, Action action)
        {
            // The button is hidden here while its label, handler and both fills are reset. Showing
            // it is left to the caller.
            mButton.gameObject.SetActive(false);
            mReadBarLabel.text = name;
            mButton.onClick = (go) =>
            {
                if (action != null)
                {
                    action();
                }
            };
            mProgressSprite.fillAmount = 0;
            mProgressSpriteOnBtn.fillAmount = 0;
        }

        public void ClikBtn()
        {
            if (mButton != null && mButton.onClick != null)
            {
                // The stored handler is invoked directly with a null `GameObject`. This works
                // because the handler from `InitClikBtn` ignores its argument.
                mButton.onClick(null);
            }
        }


        /// <summary>
        /// 打开保护UI
        /// </summary>
        /// <param name="isOpen"></param>
        public void OpenProtectionUI(bool isOpen)
        {
            mProtectionUI.gameObject.SetActive(isOpen);
        }
    }
}
