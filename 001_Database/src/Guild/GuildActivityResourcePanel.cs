/*
 * Shows the guild snowman material-submission screen from state kept in GuildManager: the current
 * stage, the totals submitted per stage and the player's own materials. The player's guild level
 * selects which entry of a stage's snowmanNeed array applies, so level n reads index n - 1. Stages
 * are numbered from 1, so stage n is read from index n - 1 of each per-stage list. The submit
 * button carries a snowman id set by ShowSubmitBtn and sends a check request. A toggle button
 * slides the right-hand panel out and back with three tweens.
 */
using UICommon;
using Common;
using UnityEngine;

namespace Guild
{

    public class GuildActivityResourcePanel : UIScene
    {
        public static GuildActivityResourcePanel Open()
        {
            GuildActivityResourcePanel panel = UIManager.Instance.FindUISceneByType<GuildActivityResourcePanel>();

            if (panel == null)
            {
                panel = UIManager.Instance.OpenScene<GuildActivityResourcePanel>("UI/Panel/Guild/GuildActivity/GuildActivityResourcePanel", false);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }

            return panel;
        }

        public static void Close()
        {
            GuildActivityResourcePanel panel = UIManager.Instance.FindUISceneByType<GuildActivityResourcePanel>();

            if (panel != null)
            {
                UIManager.Instance.CloseScene(panel);
            }
        }

        GameObject submitBtn;
        UILabel title;
        UILabel materialName;
        UILabel needCount;
        UILabel haveCount;
        UILabel snowCount;
        UILabel tips;
        UILabel desc1;
        Transform processGrid;


        GuildManager mgr;
        TweenRotation btnRo;
        TweenPosition panelPos;
        TweenPosition btnPos;
        GameObject btn;
        /// <summary>
        /// Records whether the right-hand panel is currently slid out; ClickBtn flips it after each
        /// play.
        /// </summary>
        bool isHide = false;

        protected override void OnUIResLoaded()
        {
            mgr = GuildManager.Instance;

            submitBtn = rootTransform.Find("bottom/submitBtn").gameObject;
            UIEventListener.Get(submitBtn).onClick = ClickSubmit;
            title = rootTransform.Find("resource/right/tittle").GetComponent<UILabel>();
            materialName = rootTransform.Find("resource/right/resource").GetComponent<UILabel>();
            needCount = rootTransform.Find("resource/right/resource/value").GetComponent<UILabel>();
            haveCount = rootTransform.Find("resource/right/haveCount/value").GetComponent<UILabel>();
            snowCount = rootTransform.Find("resource/right/snowCount/value").GetComponent<UILabel>();
            tips = rootTransform.Find("resource/right/tips").GetComponent<UILabel>();
            desc1 = rootTransform.Find("resource/right/des1").GetComponent<UILabel>();
            processGrid = rootTransform.Find("resource/right/process/grid");

            btn = rootTransform.Find("btn").gameObject;
            UIEventListener.Get(btn).onClick = ClickBtn;
            btnRo = rootTransform.Find("btn").GetComponent<TweenRotation>();
            btnPos = rootTransform.Find("btn").GetComponent<TweenPosition>();
            panelPos = rootTransform.Find("resource/right").GetComponent<TweenPosition>();

            // The overall snow counts only feed the "(have/max)" label in InitResorce, while the
            // stage details come from the other GuildManager fields.
            this.InitResorce((int)mgr.allGuildSnowInfo.m_countMax, (int)mgr.allGuildSnowInfo.m_count);

            this.InitSnowProcess();
        }

        /// <summary>
        /// Hiding plays the button rotation, the button move and the panel move forward, and
        /// showing plays them in reverse. Each tween is enabled first so that it runs again after
        /// an earlier play.
        /// </summary>
        void ClickBtn(GameObject obj)
        {
            if (isHide)
            {
                btnRo.enabled = true;
                btnRo.PlayReverse();
                btnPos.enabled = true;
                btnPos.PlayReverse();
                panelPos.enabled = true;
                panelPos.PlayReverse();
            }
            else
            {
                btnRo.enabled = true;
                btnRo.PlayForward();
                btnPos.enabled = true;
                btnPos.PlayForward();
                panelPos.enabled = true;
                panelPos.PlayForward();
            }

            isHide = !isHide;
        }

        /// <summary>
        /// Refreshes one marker per Cfgguildsnowman row, numbered from 1 to match the child names
        /// in the progress grid.
        /// </summary>
        public void InitSnowProcess()
        {
            for (int i = 1; i <= (int)Database.Cfgguildsnowman.rowCount; ++i)
            {
                this.UpdateSnowProcess(i);
            }
        }

        /// <summary>
        /// The marker is the grid child named after the stage number, and a stage with no such
        /// child is ignored. Earlier stages show as complete with an empty mask, and later stages
        /// show as not complete with a full mask. Only the current stage gets a partial fill.
        /// </summary>
        public void UpdateSnowProcess(int process)
        {
            int level = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_GuildLevel);

            Transform trans = processGrid.Find(process.ToString());
            if (trans == null)
            {
                return;
            }

            GameObject complete = trans.Find("complete").gameObject;
            GameObject noComplete = trans.Find("noComplete").gameObject;
            UISprite mask = trans.Find("mask").GetComponent<UISprite>();

            //已经完成
            if (process < mgr.guildSnowMaterialProcess)
            {
                complete.SetActive(true);
                noComplete.SetActive(false);
                mask.fillAmount = 0f;

                return;
            }
            else if (process > mgr.guildSnowMaterialProcess)
            {
                complete.SetActive(false);
                noComplete.SetActive(true);
                mask.fillAmount = 1f;

                return;
            }


            Database.Cfgguildsnowman data = mgr.AllSnowmanRes[process - 1];
            if (data == null)
            {
                return;
            }

            // The fill is the share still missing. For example, a need of 200 at this guild level
            // with 150 submitted gives 50, so fillAmount is 0.25. Submissions above the need clamp
            // to 0, giving an empty mask.
            int value = data.snowmanNeed[level - 1] - (int)(mgr.guildSnowmanInfo.m_listResSnowman[process - 1]);
            value = value < 0 ? 0 : value;

            complete.SetActive(false);
            noComplete.SetActive(true);
            mask.fillAmount = (float)value / (float)(data.snowmanNeed[level - 1]);
        }

        void ClickSubmit(GameObject obj)
        {
            // The id was stored as text by ShowSubmitBtn. A missing value or an id of 0 means
            // there is nothing to submit, so no request is sent.
            string data = UICustomDataHolder.Get(obj).data as string;

            if (string.IsNullOrEmpty(data))
            {
                return;
            }

            uint snowID = uint.Parse(data);

            if (snowID == 0)
            {
                return;
            }

            GuildManager.Instance.RequestCheckSnowman(snowID);
        }

        /// <summary>
        /// The id is stored on the button for ClickSubmit to read later, and the button is shown or
        /// hidden as asked.
        /// </summary>
        public void ShowSubmitBtn(bool isShow, int snowID)
        {
            UICustomDataHolder.Get(submitBtn).data = snowID.ToString();
            submitBtn.SetActive(isShow);
        }

        /// <summary>
        /// The method does nothing until the player's per-stage material list exists, and the
        /// labels describe the current stage only.
        /// </summary>
        public void InitResorce(int maxSnow, int haveSnow)
        {
            if (Singleton<GuildManager>.Instance.guildSnowmanResorceOnPlayer == null)
            {
                return;
            }

            Database.Cfgguildsnowman data = mgr.AllSnowmanRes[mgr.guildSnowMaterialProcess - 1];
            if (data == null)
            {
                return;
            }

            int level = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_GuildLevel);

            snowCount.text = "(" + haveSnow + "/" + maxSnow + ")";
            title.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.common_stageEX), mgr.guildSnowMaterialProcess);
            // Shows the amount submitted for the current stage over the need at this guild level,
            // with the submitted part wrapped in NGUI color markup that is closed by [-].
            needCount.text = "[FF0000FF]" + mgr.guildSnowmanInfo.m_listResSnowman[mgr.guildSnowMaterialProcess - 1] + "[-]/" + data.snowmanNeed[level - 1];
            // This is the player's own stock of the current stage's material, not the guild total.
            haveCount.text = mgr.guildSnowmanResorceOnPlayer[mgr.guildSnowMaterialProcess - 1] + "";
            tips.text = data.describe_2;
            desc1.text = data.describe_1;
        }
    }

}//namespace Guild
