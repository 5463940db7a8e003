/*
 * Shows a popup that animates a task's star rating and then reveals the task name and content.
 * `Open` stores the star count, content and name in static fields and plays a sound. Ratings below
 * 5 open nothing. After loading, the texts are hidden, `Init` resets every star, and
 * `PlayAnimatin` lights the stars one by one, waiting for each animation to finish. After the last
 * star, `ShowOver` shows the texts and enables the close button. `OnPreDestroy` resets the
 * statics.
 */
namespace TaskSys
{
    using System.Collections;
    using System.Collections.Generic;
    using Common;
    using UnityEngine;

    public class TaskNoticePanel : UIScene
    {
        static uint mStar = 1;
        static string mContent = "";
        static string mName = "";
        uint mCurrentStar = 0;
        Transform mStarRoot;
        GameObject mTextBack;
        UILabel mTaskContent;
        UILabel mTaskName;
        Transform mVfxRoot;
        VFXffect mVfx;
        GameObject mTips;
        List<UISprite> mStarHeap = new List<UISprite>();

        public static TaskNoticePanel Open(uint star, string content, string name)
        {
            // Only ratings of 5 or more are shown. A rating of 4 returns null without playing a
            // sound.
            if (star < 5)
            {
                return null;
            }
            mStar = star;
            mContent = content;
            mName = name;
            EventSound.play(30);
            var panel = Common.UIManager.Instance.FindUISceneByType<TaskNoticePanel>(false);
            if (panel == null)
            {
                panel = Common.UIManager.Instance.OpenScene<TaskNoticePanel>(Config.MediaPath.UI + "Panel/Task/TaskNoticePanel");
            }
            return panel;
        }

        public static void Close()
        {
            var panel = Common.UIManager.Instance.FindUISceneByType<TaskNoticePanel>(false);
            if (panel != null)
            {
                Common.UIManager.Instance.CloseScene(panel);
            }
        }

        public override UISceneType sceneType
        {
            get
            {
                return UISceneType.PopUp;
            }
        }

        protected override void OnUIResLoaded()
        {
            base.OnUIResLoaded();
            mStarRoot = _rootTransform.FindChild("Anchor/Top/star");
            mVfxRoot = _rootTransform.FindChild("Anchor/Top/vfx");
            mTextBack = _rootTransform.FindChild("Anchor/Top/textBack").gameObject;
            mTaskName = GameUtil.GetComponent<UILabel>(_rootGameObject, "Anchor/Top/name");
            mTaskContent = GameUtil.GetComponent<UILabel>(_rootGameObject, "Anchor/Top/content");
            mTips = _rootTransform.FindChild("Anchor/Top/tips").gameObject;
            mTaskName.gameObject.SetActive(false);
            mTaskContent.gameObject.SetActive(false);
            mTips.SetActive(false);
            mTextBack.SetActive(false);
            Init();
        }

        protected override void OnPreDestroy()
        {
            mStar = 1;
            mContent = "";
            mName = "";
            base.OnPreDestroy();
        }

        void Init()
        {
            mCurrentStar = 0;
            mTaskContent.text = mContent;
            mTaskName.text = mName;
            // Every `UISprite` under the star root counts as a star, in hierarchy order. `mStar`
            // must not exceed that count, or indexing in `PlayAnimatin` goes out of range.
            var list = mStarRoot.GetComponentsInChildren<UISprite>();
            mStarHeap = new List<UISprite>(list);
            mStarHeap.ForEach(item =>
            {
                item.spriteName = "BG_Star_0";
            });
            // The animation starts at index 0 and advances by chaining coroutines.
            StartCoroutine(PlayAnimatin(0));

        }

        void ShowOver()
        {
            // The close handler is attached only after every star has played, so that button
            // cannot close the panel during the animation.
            UIEventListener.Get(_rootTransform.FindChild("Anchor/Top/close").gameObject).onClick = (go) =>
            {
                Close();
            };
            mTaskName.gameObject.SetActive(true);
            mTaskContent.gameObject.SetActive(true);
            mTips.SetActive(true);
            mTextBack.SetActive(true);
        }

        IEnumerator PlayAnimatin(int index)
        {
            if (index < mStar)
            {
                // Every lit star gets the same sprite, chosen by the total rating rather than its
                // position. For example, a rating of 5 sets "Star_4" on all five stars.
                mStarHeap[index].spriteName = "Star_" + (mStar - 1);
                var animationCom = mStarHeap[index].GetComponent<Animation>();
                // Each star needs an `Animation` holding the `vfx_25_51` clip, which is played at
                // six times its normal speed.
                animationCom["vfx_25_51"].speed = 6.0f;
                animationCom.Play();
                EventSound.play(25);
                // The coroutine yields each frame while the clip plays, then starts a new
                // coroutine for the next index and ends itself.
                while (animationCom.isPlaying)
                {
                    yield return false;
                }
                StartCoroutine(PlayAnimatin(index + 1));
            }
            else
            {
                ShowOver();
            }
            yield return true;
        }
    }
}
