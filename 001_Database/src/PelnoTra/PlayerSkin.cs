/*
 * Builds and assembles a player's visual model from separately loaded parts such as body, mount,
 * sprite and effects. It keeps the race, sex, career and equipment data used to build part paths
 * and to pick animation clips. The weapon subtype comes from equipment or fashion configs, with
 * the career's default weapon as a fallback. Together with sex, it is passed on every clip attach,
 * so a new weapon type changes which clips later plays load. Assemble hangs each loaded part on a
 * slot of the body or the mount and then flags that buffs need reloading. Each part load refreshes
 * the movement controller, face material, event dispatcher, colour and shadow.
 */
using System;
using Common;
using Database;
using PelroTo;
using UnityEngine;

namespace PelnoTra
{
    public class PlayerSkin : EntitySkin
    {
        /// <summary>
        /// Appearance data shared with path lookups and cleared together with the skin in Reset.
        /// </summary>
        public EquipDataForEntity equipDataForEntity;
        /// <summary>
        /// Set after every assemble; PlayerSkin itself never reads it back, only the needReloadBuff
        /// property exposes it.
        /// </summary>
        private bool m_needReloadBuff;

        /// <summary>
        /// Offset and scale applied only to the GoddessShape part after it is reset on its body
        /// slot.
        /// </summary>
        private Vector3 localPositionOff = new Vector3(0, 0, -1);
        private float localScaleOff = 1.0f;

        /// <summary>
        /// Weapon subtype passed with sex to every AttachClip call.
        /// </summary>
        private int _weaponType;
        /// <summary>
        /// Updated only by SetWeaponType, not by SetFashionWeaponType.
        /// </summary>
        private bool _weaponTypeChanged;

        public PlayerSkin()
        {
            equipDataForEntity = new EquipDataForEntity();
        }

        public bool needReloadBuff
        {
            get { return m_needReloadBuff; }
            set { m_needReloadBuff = value; }
        }

        public bool weaponTypeChanged
        {
            get { return _weaponTypeChanged; }
        }

        public int GetWeaponSubType
        {
            get { return _weaponType; }
        }

        public void SetBaseInfo(Race race, Sex sex, Career career)
        {
            equipDataForEntity._race = race;
            equipDataForEntity._sex = sex;
            equipDataForEntity._career = career;
        }

        public void SetSprite(int id)
        {
            equipDataForEntity._fashionSprite = id;
            SetSkinPath(SkinComponentsType.GoddessShape,
                EntitySkinUtils.GetSkinPath(SkinComponentsType.GoddessShape, equipDataForEntity));
        }

        /// <summary>
        /// Uses the equipment's SubType, or the career's default weapon when the id is not in the
        /// equipment config. If neither config is found, the value stays as it was and
        /// weaponTypeChanged comes out false.
        /// </summary>
        public void SetWeaponType(int equipID)
        {
            var newEquipDef = Cfgequipment.GetFromDict(equipID);
            int now = _weaponType;
            if (newEquipDef != null)
            {
                _weaponType = newEquipDef.SubType;
            }
            else
            {
                Cfgplayer_desc playerCFG = Cfgplayer_desc.Get((int) equipDataForEntity._career);
                if (playerCFG != null) _weaponType = playerCFG.weapon;
            }
            _weaponTypeChanged = now != _weaponType;
        }

        /// <summary>
        /// Uses the fashion entry's field type, with the same career fallback as SetWeaponType. It
        /// leaves weaponTypeChanged untouched.
        /// </summary>
        public void SetFashionWeaponType(int fashionWeaponID)
        {
            Cfgfashion fashionDef = Cfgfashion.Get(fashionWeaponID);
            if (fashionDef != null)
            {
                _weaponType = fashionDef.fieldtype;
            }
            else
            {
                Cfgplayer_desc playerCFG = Cfgplayer_desc.Get((int) equipDataForEntity._career);
                if (playerCFG != null) _weaponType = playerCFG.weapon;
            }
        }

        /// <summary>
        /// The shadow follows a fixed child of the body only when no mount path is set and the body
        /// is loaded. Otherwise it falls back to the skin root.
        /// </summary>
        protected override Transform GetShadowTransform()
        {
            if (arrSkinResPath[(int) SkinComponentsType.Mount] == null &&
                arrSkinTrans[(int) SkinComponentsType.Body] != null)
            {
                Transform trans = arrSkinTrans[(int) SkinComponentsType.Body].FindChild("BP_Step/Bip001");
                if (trans != null)
                {
                    return trans;
                }
            }
            return root;
        }

        public override void Reset()
        {
            base.Reset();
            equipDataForEntity.Reset();
        }

        /// <summary>
        /// Until the body is loaded, or while part 0 has a path but no instance yet, every loaded
        /// part is moved 999999 units up. This keeps half-built models out of sight. AfterAssemble
        /// runs in both branches, so the buff reload flag is set even for a parked model.
        /// </summary>
        protected override void Assemble()
        {
            if (!available || hideTransform) return;
            SkinComponentsType type;
            if (arrSkinTrans[(int) SkinComponentsType.Body] == null ||
                (arrSkinResPath[0] != null &&
                 arrSkinTrans[0] == null))
            {
                for (int i = 0; i < (int) SkinComponentsType.Count; i++)
                {
                    type = (SkinComponentsType) i;
                    if (arrSkinTrans[(int) type] == null) continue;
                    arrSkinTrans[(int) type].localPosition = Vector3.up*999999f;
                }
            }
            else
            {
                AssembleToBody();
                if (arrSkinTrans[(int) SkinComponentsType.Mount] != null)
                {
                    AssembleToMount();
                }
            }
            AfterAssemble();
        }

        /// <summary>
        /// Resets the mount and scales it by the equipment's mount scale. Then it moves the body,
        /// the VFXPetRebornHit effect and all sub-skins onto slots found on the mount.
        /// </summary>
        private void AssembleToMount()
        {
            Transform mount = arrSkinTrans[(int) SkinComponentsType.Mount];
            UnityUtils.Reset(mount);
            mount.localScale = Vector3.one*equipDataForEntity._mountScale;

            Transform slotTransform = SlotTool.FindSlotTransform(mount, GetSlot(SkinComponentsType.Body));
            if (slotTransform != null && arrSkinTrans[(int) SkinComponentsType.Body] != null)
            {
                Transform body = arrSkinTrans[(int) SkinComponentsType.Body];
                // The body is reparented only when it is not already on that slot. Its local scale
                // is saved because UnityUtils.Reset would otherwise replace it.
                if (body.parent != slotTransform)
                {
                    body.parent = slotTransform;
                    Vector3 scale = body.localScale;
                    UnityUtils.Reset(body);
                    body.localScale = scale;
                }
            }

            if (arrSkinTrans[(int) SkinComponentsType.VFXPetRebornHit] != null)
            {
                slotTransform = SlotTool.FindSlotTransform(mount, GetSlot(SkinComponentsType.VFXPetRebornHit));
                if (slotTransform != null)
                {
                    arrSkinTrans[(int) SkinComponentsType.VFXPetRebornHit].parent = slotTransform;
                }

                // This effect is zeroed in position and rotation but keeps its scale. It is zeroed
                // even when no mount slot was found, in which case it stays under its previous
                // parent.
                Transform equipTrans = arrSkinTrans[(int) SkinComponentsType.VFXPetRebornHit];
                equipTrans.localRotation = Quaternion.identity;
                equipTrans.localPosition = Vector3.zero;
            }

            if (subSkin != null && subSkin.Count > 0)
            {
                for (int i = 0; i < subSkin.Count; i++)
                {
                    // subSkinSlot is indexed in step with subSkin, so the two lists must be the
                    // same length.
                    slotTransform = SlotTool.FindSlotTransform(mount, subSkinSlot[i]);
                    if (slotTransform != null && subSkin[i].root.parent != slotTransform)
                    {
                        subSkin[i].root.parent = slotTransform;
                        Vector3 scale = subSkin[i].root.localScale;
                        UnityUtils.Reset(subSkin[i].root);
                        subSkin[i].root.localScale = scale;
                    }
                }
            }
        }

        /// <summary>
        /// Body and Mount are skipped here, because the mount is placed by AssembleToMount and the
        /// body by its caller. A part whose slot is missing keeps its current parent but is still
        /// reset.
        /// </summary>
        private void AssembleToBody()
        {
            Transform body = arrSkinTrans[(int) SkinComponentsType.Body];
            for (int i = 0; i < (int) SkinComponentsType.Count; i++)
            {
                SkinComponentsType type = (SkinComponentsType) i;
                switch (type)
                {
                    case SkinComponentsType.Body:
                    case SkinComponentsType.Mount:
                        continue;
                }
                if (arrSkinTrans[(int) type] == null) continue;

                Transform slotTransform = SlotTool.FindSlotTransform(body, GetSlot(type));
                if (slotTransform != null)
                {
                    arrSkinTrans[i].parent = slotTransform;
                }

                // VFXPetRebornHit keeps its own scale; every other part has its local transform
                // fully reset.
                if (type != SkinComponentsType.VFXPetRebornHit)
                {
                    UnityUtils.Reset(arrSkinTrans[i]);
                }
                else
                {
                    Transform equipTrans = arrSkinTrans[(int) type];
                    equipTrans.localRotation = Quaternion.identity;
                    equipTrans.localPosition = Vector3.zero;
                }

                if (type == SkinComponentsType.GoddessShape)
                {
                    // Example: GoddessShape ends at scale 1 and local position (0, 0, -1) relative
                    // to its slot.
                    arrSkinTrans[(int) type].localScale = Vector3.one*localScaleOff;
                    arrSkinTrans[(int) type].localPosition += localPositionOff;
                }
            }
            // The body is reset last, after the parts are attached. When a mount exists,
            // AssembleToMount later moves the body onto the mount but keeps its scale.
            UnityUtils.Reset(body);
            UnityUtils.RequireComponent<OnHitGrass>(body.gameObject);
        }

        /// <summary>
        /// The active part is the mount when a mount path is set, otherwise the body. Only when
        /// that part loads is _body refreshed from its CharacterController.
        /// </summary>
        protected override void OnComponentsLoad(SkinComponentsType type)
        {
            if (!available) return;
            SkinComponentsType activeType = SkinComponentsType.Body;
            if (arrSkinResPath[(int) SkinComponentsType.Mount] != null)
            {
                activeType = SkinComponentsType.Mount;
            }
            if (type == activeType)
            {
                _body = null;
                if (arrSkinTrans[(int) activeType] != null)
                {
                    _body = arrSkinTrans[(int) activeType].GetComponent<CharacterController>();
                    // The catch swallows the exception from enabling when the loaded part has no
                    // CharacterController, leaving _body unusable but not fatal.
                    try
                    {
                        _body.enabled = true;
                    }
                    catch
                    {
                        //empty
                    }
                }
            }

            // When part 0 loads, the first material of its face slot renderer is kept. Its head
            // idle clip is attached for the current weapon type and sex, then looped.
            if (type == 0 && arrSkinTrans[(int) type] != null)
            {
                var face = SlotTool.GetSlotTransform(arrSkinTrans[0], SlotTool.Slot.FACE);
                Renderer r = face == null ? null : face.GetComponent<Renderer>();
                var mats = r == null ? null : r.materials;
                if (mats != null && mats.Length > 0)
                {
                    _faceMaterial = mats[0];
                }

                if (arrAnimationPlayer[(int) type] != null)
                {
                    AnimationPlayer player = arrAnimationPlayer[(int) type];
                    Res.AnimationClipManager.Instance.AttachClip(player.m_animation, ("head_idle"), _weaponType,
                        (int) equipDataForEntity._sex, OnAnimationClipLoad);
                    player.Play("head_idle", WrapMode.Loop);
                }
            }

            if (type == SkinComponentsType.Body ||
                type == SkinComponentsType.Mount)
            {
                if (arrSkinTrans[(int) type] != null)
                {
                    Transform body = arrSkinTrans[(int) type];
                    ResetAnimEventDispatcher(type, body.gameObject);
                }
            }
            // Colour and particle visibility are applied to every part as it loads, so late parts
            // match the skin's current settings. The shadow is resized on every load.
            if (arrSkinTrans[(int) type] != null)
            {
                SetTransformColor(arrSkinTrans[(int) type], color);
                SetTansformParticleShow(arrSkinTrans[(int) type], showParticle);
            }
            ResetShadowSize();
        }

        /// <summary>
        /// Uses the part's own player when a type is given and loaded, otherwise the main player. A
        /// clip is requested only when no mount animation is present and the player is not
        /// transformed. The result reports whether the clip exists on the Animation at the time of
        /// the check.
        /// </summary>
        public override bool CheckAnimation(string animationName,
            SkinComponentsType type = SkinComponentsType.Count)
        {
            AnimationPlayer player =
                (type != SkinComponentsType.Count && arrAnimationPlayer[(int) type] != null)
                    ? arrAnimationPlayer[(int) type]
                    : mainAnimationPlayer;
            if (arrAnimationPlayer[(int) SkinComponentsType.Mount] == null && !isTransform)
            {
                Res.AnimationClipManager.Instance.AttachClip(player?.m_animation, animationName,
                    _weaponType, (int) equipDataForEntity._sex, OnAnimationClipLoad);
            }

            if (player == null ||
                player.m_animation == null ||
                player.m_animation[animationName] == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The clip key is the text after the last slash. Example: "a/b/run_1" gives "run_1". The
        /// clip is rebound to that path only if a clip with that key already exists.
        /// </summary>
        public override bool ResetAnimation(string path)
        {
            var player = mainAnimationPlayer;
            if (player == null) return false;
            //Game/Animtion/31/3102/60000301_004AP40_1
            var match = System.Text.RegularExpressions.Regex.Match(path, "(?<=/)[^/]+$");
            if (match == null) return false;
            string key = match.Value;//60000301_004AP40_1
            if (player.m_animation.GetClip(key) == null) return false;
            Res.AnimationClipManager.Instance.AttachClip(
                player.m_animation, key,
                path, null);
            return true;
        }

        /// <summary>
        /// Plays on the given part's player after requesting its clip, unless transformed.
        /// </summary>
        public bool Play(SkinComponentsType type, string animationName, WrapMode wrapMode = WrapMode.Default,
            bool isCrossFade = true)
        {
            if (arrAnimationPlayer[(int) type] != null)
            {
                AnimationPlayer player = arrAnimationPlayer[(int) type];

                if (!isTransform)
                {
                    Res.AnimationClipManager.Instance.AttachClip(player.m_animation, animationName,
                        _weaponType, (int) equipDataForEntity._sex, OnAnimationClipLoad);
                }
                player.Play(animationName, wrapMode, isCrossFade);
            }
            return false;
        }

        /// <summary>
        /// The clip request goes to the main player only when no mount animation player exists and
        /// the skin is not transformed. Playback itself is left to the base class.
        /// </summary>
        public override bool Play(string animationName, WrapMode wrapMode = WrapMode.Default, bool isCrossFade = true, float crossFadeTime = 0.2f, float speed = 1, float normalizedTime = 0)
        {
            var player = mainAnimationPlayer;
            if (arrAnimationPlayer[(int) SkinComponentsType.Mount] == null && !isTransform)
            {
                Res.AnimationClipManager.Instance.AttachClip(player?.m_animation, animationName,
                    _weaponType, (int) equipDataForEntity._sex, OnAnimationClipLoad);
            }
            return base.Play(animationName, wrapMode, isCrossFade, crossFadeTime, speed, normalizedTime);
        }

        /// <summary>
        /// Forwards clip load completions to the skin's change callback as an AnimationClipChange.
        /// </summary>
        private void OnAnimationClipLoad(string path)
        {
            if (changeCallback == null) return;
            changeCallback((int) SkinChangeType.AnimationClipChange, path);
        }

        /// <summary>
        /// Only Body and Mount changes reselect the main player. The mount's player wins over the
        /// body's, and the main player becomes null when neither is loaded. Other part types leave
        /// it as it is.
        /// </summary>
        protected override void ResetMainAnimationPlayer(SkinComponentsType changeType)
        {
            switch (changeType)
            {
                case SkinComponentsType.Body:
                case SkinComponentsType.Mount:
                    if (arrAnimationPlayer[(int) SkinComponentsType.Mount] != null)
                    {
                        _mainAnimationPlayer = arrAnimationPlayer[(int) SkinComponentsType.Mount];
                        return;
                    }
                    else if (arrAnimationPlayer[(int) SkinComponentsType.Body] != null)
                    {
                        _mainAnimationPlayer = arrAnimationPlayer[(int) SkinComponentsType.Body];
                        return;
                    }
                    _mainAnimationPlayer = null;
                    return;
            }
        }

        /// <summary>
        /// Walks from the root's parent to the owning Character. If it is in the Move state, its
        /// move effects and step sound are stopped. Its buff display is hidden before the model is
        /// taken apart.
        /// </summary>
        protected override void BeforeDisassemble()
        {
            base.BeforeDisassemble();
            if (root.parent == null ||
                root.parent.GetComponent<EntityComponent>() == null)
            {
                return;
            }

            PelroTo.Entity entity = root.parent.GetComponent<EntityComponent>().owner;
            if (entity == null) return;

            Character character = entity as Character;
            if (character == null) return;
            
            if (character.fsm != null &&
                character.fsm.GetCurrentState() is Move)
            {
                Move moveState = character.fsm.GetCurrentState() as Move;
                moveState.ClearMoveVfx();
                moveState.StopStepSFX();
            }

            character.buffCache.HandleDisplay(false);
        }

        protected override void AfterAssemble()
        {
            base.AfterAssemble();
            m_needReloadBuff = true;
        }
    }
}
