/*
 * Shows another player's runes and 3D model, for either their role or one of their pets, in one
 * reusable panel. OpenWithRole and OpenWithPet get or create the panel through Open, copy the
 * incoming data into fields, and then rebuild it. UpdateRune fills six rune slots and a summed
 * attribute list from RuneManager. ShowRoleSkin or ShowPetSkin replaces whichever model is loaded.
 * OnUIResLoaded must have filled the slot and attribute row lists before any update runs, since
 * both updates index into them. Each model stays hidden until the UpdateSkin coroutine reveals it,
 * and dragging rotates whichever model exists.
 */
using Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 玩家查看其他玩家或小伙伴界面
/// </summary>
namespace Rune
{
    public class RemotePlayerRunePanel : UIScene
    {
        //一个界面能显示玩家或小伙伴
        bool isRole = true;

        //角色的
        uint career;
        int race;
        byte sex;
        int head;        
        int wingLevel;
        Goods.EquipInfo[] arrEquip;
        List<Network.Messages.EquipRefineLevel> listEquipPartLv;

        //宠物的
        ushort petId;
        byte petRaw;
        //公共
        //Rune
        List<Transform> listTransRuneItem = new List<Transform>();
        List<Transform> listTransAtt = new List<Transform>();


        //Skin
        Transform transSkinRoot;
        PlayerSkinUI roleSkin;
        PelroTo.EntitySkin petSkin;

        bool hasShowRoleSkin;

        /// <summary>
        /// If the UI manager already holds a panel, it is only reactivated, so one instance and its
        /// loaded models are reused between views; otherwise the panel is loaded from the prefab
        /// path.
        /// </summary>
        public static RemotePlayerRunePanel Open()
        {
            RemotePlayerRunePanel ins = Common.UIManager.Instance.FindUISceneByType<RemotePlayerRunePanel>();
            if (ins == null)
                ins = Common.UIManager.Instance.OpenScene<RemotePlayerRunePanel>("UI/Panel/Rune/RemotePlayerRunePanel");
            else
                ins.gameObject.SetActive(true);

            return ins;
        }

        public static RemotePlayerRunePanel OpenWithPet(ushort petId, byte petRaw)
        {
            RemotePlayerRunePanel ins = RemotePlayerRunePanel.Open();
            // Mode and pet data must be set before UpdateForPet, because UpdateRune reads isRole
            // and petId to choose slots and lookup keys, and UpdateSkin reads isRole to choose
            // which model to reveal.
            ins.isRole = false;
            ins.petId = petId;
            ins.petRaw = petRaw;
            ins.UpdateForPet();

            return ins;
        }

        public static RemotePlayerRunePanel OpenWithRole(int race, byte sex, uint career, int head, int wingLevel, Goods.EquipInfo[] arrEquip ,List<Network.Messages.EquipRefineLevel> listEquipPartLv)
        {
            RemotePlayerRunePanel ins = RemotePlayerRunePanel.Open();
            ins.isRole = true;
            ins.career = career;
            ins.race = race;
            ins.sex = sex;
            ins.head = head;
            ins.wingLevel = wingLevel;
            ins.arrEquip = arrEquip;
            ins.listEquipPartLv = listEquipPartLv;
            ins.UpdateForRole();

            return ins;
        }

        void OnClose(GameObject go)
        {
            Common.UIManager.Instance.CloseScene(this);
        }

        protected override void OnUIResLoaded()
        {
            // The third UI camera is opened here and closed again in OnPreDestroy.
            Common.UIManager.Instance.OpenCamera(Common.CameraType.uiCamera3);
            UIEventListener.Get(rootTransform.Find("BtnClose").gameObject).onClick += OnClose;

            UIEventListener.Get(rootTransform.Find("SkinRoot/Drag").gameObject).onDrag = OnDragWhirl;
            transSkinRoot = rootTransform.FindChild("SkinRoot/Role");

            // There are six rune slots, RuneItem0 to RuneItem5; each click listener carries its
            // slot index as its parameter, which OnClickRuneItem turns back into a rune lookup.
            for (int i = 0; i < 6; i++)
            {
                listTransRuneItem.Add(rootTransform.FindChild("RuneItem" + i));
                UIEventListener l = UIEventListener.Get(listTransRuneItem[i].gameObject);
                l.onClick += OnClickRuneItem;
                l.parameter = i;
            }
            // Only the first attribute row exists in the prefab; it is kept hidden as a template,
            // and UpdateRune clones it as more rows are needed.
            listTransAtt.Add(rootTransform.FindChild("SpAtt/Grid/AttItem"));
            listTransAtt[0].gameObject.SetActive(false);
        }

        protected override void OnPreDestroy()
        {
            // Both model kinds are released here; normally at most one is loaded, since each Show
            // method discards the other.
            if (roleSkin != null)
                roleSkin.Destroy();
            if (petSkin != null)
                PelroTo.EntitySkinManager.Instance.UnLoad(petSkin);
            UIManager u = UIManager.Instance;
            if (u != null)
            {
                u.CloseCamera(Common.CameraType.uiCamera3);              
            }
        }

        void OnClickRuneItem(GameObject go)
        {
            var l = UIEventListener.Get(go);
            // Role runes are looked up under key 1 with the slot index, and pet runes under the
            // pet id with the index shifted down by one, because slot 0 is hidden for pets; slot 3
            // of a pet therefore reads rune 2.
            var info = RuneManager.Instance.GetRPRuneInfo(isRole ? (uint)1 : petId, isRole ? (int)l.parameter : (int)l.parameter - 1);
            if (info == null)
                return;

            UICommon.BaseTips.Instance.RuneTipsShow(go, info, true, false);
        }

        void UpdateForRole()
        {
            UpdateRune();
            ShowRoleSkin();
        }

        void UpdateForPet()
        {
            UpdateRune();
            Database.Cfgpet pet = Database.Cfgpet.Get(petId);
            ShowPetSkin(pet, (int)petRaw);
        }

        void UpdateRune()
        {
            List<Network.Messages.RuneBaseProp> baseProps = new List<Network.Messages.RuneBaseProp>();

            // All six slots are built, and the base and random props of every filled slot are
            // gathered into one list, which is summed into text below.
            for (int i = 0; i < 6; i++)
            {
                Transform runeItemTrans = listTransRuneItem[i];
                // Slot 0 exists only for roles; for pets it is hidden and skipped, so pets use
                // slots 1 to 5.
                if (i == 0)
                {
                    runeItemTrans.gameObject.SetActive(isRole);
                    if (!isRole)
                        continue;
                }

                if (i == 1 )
                {
                    // Slot 1 sits at x 170, beside slot 0, for a role, and moves to x 0 when slot
                    // 0 is hidden.
                    runeItemTrans.localPosition = new Vector3(isRole ? 170 : 0, 180, 0);
                }

                runeItemTrans.FindChild("SpLocked").gameObject.SetActive(false);
                UISprite spQuality = runeItemTrans.FindChild("SpItem").GetComponent<UISprite>();
                UILabel lblName = runeItemTrans.FindChild("LblName").GetComponent<UILabel>();
                UILabel lblLv = runeItemTrans.FindChild("LblLv").GetComponent<UILabel>();
                UISprite spBg = runeItemTrans.FindChild("SpQuality").GetComponent<UISprite>();

                // This uses the same key and index mapping as OnClickRuneItem, so a click opens
                // the tip for the rune drawn in that slot.
                var info = RuneManager.Instance.GetRPRuneInfo(isRole? (uint)1 : petId, isRole ? i : i-1);
                if (info != null)
                {
                    Database.Cfgrune cfgInfo = Database.Cfgrune.Get((int)info.m_runeID);

                    UIResourPath.SetAllIcon(ResourceType.Rune, spQuality, cfgInfo.Icon.ToString());
                    lblName.text = "";
                    lblLv.text = "LV." + info.m_level;
                    UIResourPath.SetQualityBgGrid(spBg, cfgInfo.quality);

                    RuneManager.CollectBaseProps(info.m_baseProps, baseProps);
                    RuneManager.CollectBaseProps(info.m_randProps, baseProps);
                }
                else
                {
                     // Empty slots are blanked rather than hidden, so icons and levels from a
                     // previous view do not remain.
                     spQuality.spriteName = "";
                     lblName.text = "";
                     lblLv.text = "";
                     spBg.spriteName = "";
                }
                
            }

            // There is one row per key of the summed props; rows are reused from earlier calls and
            // cloned only when the list is too short.
            var strBaseProps = RuneManager.GetStrBaseProps(baseProps);
            int attNum = 0;
            foreach (var k in strBaseProps.Keys)
            {
                if (attNum >= listTransAtt.Count)
                {
                    // Each clone sits 40 units lower per index under the same parent, so the third
                    // row (attNum 2) is placed at y -80.
                    GameObject att = GameObject.Instantiate(listTransAtt[0].gameObject) as GameObject;
                    att.transform.parent = listTransAtt[0].parent;
                    att.transform.localScale = Vector3.one;
                    att.transform.localPosition = Vector3.down * 40 * attNum;
                    listTransAtt.Add(att.transform);
                }

                listTransAtt[attNum].gameObject.SetActive(true);
                SetAtt(listTransAtt[attNum], k, strBaseProps[k]);
                attNum++;
                
            }

            // Rows left over from a previous, longer listing are hidden, not destroyed.
            for (int i = attNum; i < listTransAtt.Count; i++)
                listTransAtt[i].gameObject.SetActive(false);
        }

        void SetAtt(Transform trans, string desc, string value)
        {
            trans.FindChild("LblDesc").GetComponent<UILabel>().text = desc;
            trans.FindChild("LblValue").GetComponent<UILabel>().text = value;
        }

        void ShowRoleSkin()
        {
            //get data
            int[] wing_embed_tip_id = new int[4];
            // Copies the ids of the first four equip entries and leaves 0 for a null entry, so
            // arrEquip must hold at least four elements; only entries 0 and 3 feed the model.
            for (byte i = 0; i <= 3; i++)
            {
                if (this.arrEquip[(int)i] != null)
                    wing_embed_tip_id[i] = (int)arrEquip[i].m_id;
            }

            //强化后神兵是否镶嵌等级是以前8神兵的最小值计算
            int refiningLv_WithShenBing = 0;
            //神兵最小值计算
            if (listEquipPartLv != null && listEquipPartLv.Count >= 8)
            {
                // With at least eight entries, the minimum m_level over the whole list is taken,
                // starting from int.MaxValue; for example, levels 5, 3 and 7 give 3. With a null
                // or shorter list, the value stays 0.
                refiningLv_WithShenBing = int.MaxValue;
                for (int i = 0; i < listEquipPartLv.Count; i++)
                {
                    if (listEquipPartLv[i].m_level < refiningLv_WithShenBing)
                    {
                        refiningLv_WithShenBing = listEquipPartLv[i].m_level;
                    }
                }

            }

            //create
            if (this.roleSkin != null)
                this.roleSkin.Destroy();
            // The previous model of either kind is released first, so only one model hangs under
            // SkinRoot/Role.
            if (this.petSkin != null)
            {
                PelroTo.EntitySkinManager.Instance.UnLoad(this.petSkin);
                this.petSkin = null;
            }
            this.roleSkin = new PlayerSkinUI(race, sex, (int)career, head,
                                                            wing_embed_tip_id[0],//武器
                                                            wing_embed_tip_id[3],//护腿
                                                            wingLevel, 15, "");
            if (roleSkin.skin.root != null)
            {
                roleSkin.skin.root.parent = this.transSkinRoot;
                roleSkin.skin.root.Reset();
                roleSkin.skin.root.localScale = Vector3.one * 180;
                // The model is parented and scaled by 180 but kept inactive; UpdateSkin shows it
                // about half a second later.
                roleSkin.skin.root.gameObject.SetActive(false);
                StartCoroutine(UpdateSkin());
            }

        }

        void ShowPetSkin(Database.Cfgpet petDb, int reBorn)
        {

            if (this.roleSkin != null)
            {
                this.roleSkin.Destroy();
                this.roleSkin = null;
            }
            if (this.petSkin != null)
                PelroTo.EntitySkinManager.Instance.UnLoad(this.petSkin);

            //取得petSkin
            this.petSkin = PelroTo.EntitySkinManager.Instance.NewEntitySkin<PelroTo.EntitySkin>(
                petDb.PetID,
                PelroTo.LayerUtils.UIRole,
                false);


            // The same config row is read again by PetID to get the model path for the body part.
            Database.Cfgpet cfgpet = Database.Cfgpet.Get(petDb.PetID);

            // Body Skin
            this.petSkin.SetSkinPath(PelroTo.SkinComponentsType.Body, cfgpet.modelPath);

            if (petSkin != null && petSkin.root != null)
            {
                var trans = petSkin.root;
                trans.parent = this.transSkinRoot;
                // The scale is the pet's UI model scale times 110, so a UIModelScale of 1.5 gives
                // 165.
                trans.localScale = petDb.UIModelScale * Vector3.one * 110;
                trans.localRotation = Quaternion.Euler(0, 40, 0);

                trans.localPosition = Vector3.up * 10;
                NGUITools.SetLayer(trans.gameObject, PelroTo.LayerUtils.UIRole);

                // Materials are reset after the layer change and before the delayed reveal.
                MountAndPet.MAndPInfoBasePanel.ResetMaterials(trans);

                StartCoroutine(UpdateSkin());
            }
        }

        IEnumerator UpdateSkin()
        {
            // Waits for the end of the frame and a further 0.5 seconds before activating the
            // model.
            yield return new WaitForEndOfFrame();            
            yield return new WaitForSeconds(0.5f);          

            // In role mode only the role model is shown; otherwise the pet model is shown if it
            // loaded.
            if (isRole && roleSkin != null && roleSkin.skin.root != null)
                roleSkin.skin.root.gameObject.SetActive(true);
            else if (petSkin != null && petSkin.root != null)
                petSkin.root.gameObject.SetActive(true);
        }

        void OnDragWhirl(GameObject go, Vector2 delta)
        {
            if (roleSkin != null && roleSkin.skin.root != null)
            {
                // A horizontal drag spins the model about its vertical axis, so a delta.x of 10
                // turns it by -10 degrees; the role model takes precedence when both references
                // exist.
                roleSkin.skin.root.transform.Rotate(0, -delta.x, 0);
            }
            else if(petSkin != null && petSkin.root != null)
            {
                petSkin.root.transform.Rotate(0, -delta.x, 0);
            }
        }
    }
}
