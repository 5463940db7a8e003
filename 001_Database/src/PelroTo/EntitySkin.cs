/*
 * Manages a character model assembled from separately loaded parts, each indexed by
 * SkinComponentsType into parallel arrays of requested resource path, loaded Transform and
 * AnimationPlayer. SetSkinPath records a path and Load fetches it asynchronously, from an object
 * pool or, for the face, as a texture. The load callback discards results whose path no longer
 * matches, installs the part under root, then runs SetupAnimationPlayer, OnComponentsLoad,
 * Assemble, ResetShadow and ResetHudSlot in that order. Assemble hangs parts and sub-skins on
 * slots of the mount or body, and Disassemble returns everything to root, so removals and
 * replacements disassemble first and reassemble after. Hiding the whole model or single parts
 * unloads Transforms but keeps their paths for reloading.
 */
using Res;
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;
using Shadow;

namespace PelroTo
{
    /// <summary>
    /// Holds the state of one model. UnLoad clears every part array and list and unloads each
    /// loaded Transform, but leaves root, the available flag, colour, particle and shadow settings,
    /// and the hide flag as they are.
    /// </summary>
    public class EntitySkin
    {
        // How a pet or mount skin changed (the type its change callback gets): 1 follow path, 2 repee path, 3 between two paths.
        public const int SKIN_FOLLOW_PATH_CHANGE = 1;
        public const int SKIN_REPEE_PATH_CHANGE = 2;
        public const int SKIN_BETWEEN_TWO_PATH_CHANGE = 3;

        #region partial skin

        /// <summary>
        /// Cached result of ResetAnimEventDispatcher, taken from the per-type
        /// arrAnimEventDispatcher array: the mount's dispatcher when one is recorded, otherwise the
        /// body's.
        /// </summary>
        protected AnimEventDispatcher currAnimEventDispatcher;
        public AnimEventDispatcher animEventDispatcher
        {
            get { return currAnimEventDispatcher; }
        }

        /// <summary>
        /// Only Body and Mount changes are tracked. For example, if a mount is loaded and then
        /// removed, its entry becomes null and the selection falls back to the Body entry, which is
        /// itself null while the body is unloaded.
        /// </summary>
        protected void ResetAnimEventDispatcher(SkinComponentsType changeType, GameObject goSkin)
        {
            if (changeType != SkinComponentsType.Mount && changeType != SkinComponentsType.Body) return;

            if (goSkin == null)
            {
                arrAnimEventDispatcher[(int)changeType] = null;
            }
            else
            {
                var trans = UnityUtils.RequireComponent<AnimEventDispatcher>(goSkin);
                arrAnimEventDispatcher[(int)changeType] = trans;
            }

            // 坐骑渲染给坐骑，d如果没有坐骑则给body;
            if (arrAnimEventDispatcher[(int)SkinComponentsType.Mount] != null)
            {
                currAnimEventDispatcher = arrAnimEventDispatcher[(int)SkinComponentsType.Mount];
            }
            else
            {
                //body必需有
                currAnimEventDispatcher = arrAnimEventDispatcher[(int)SkinComponentsType.Body];
            }
        }

        #endregion //partial skin

        #region internal

        internal int id;

        public bool isTransform;

        //===== skin data =====
        protected string[] arrSkinResPath = new string[(int)SkinComponentsType.Count];
        /// <summary>
        /// A null entry means the part is not loaded, is hidden or was removed. A path can sit in
        /// arrSkinResPath while the matching entry here is still null, either during an async load
        /// or while the part is hidden.
        /// </summary>
        protected Transform[] arrSkinTrans = new Transform[(int)SkinComponentsType.Count];
        /// <summary>
        /// SetupAnimationPlayer fills an entry only for parts whose root Transform carries an
        /// Animation component.
        /// </summary>
        protected AnimationPlayer[] arrAnimationPlayer = new AnimationPlayer[(int)SkinComponentsType.Count];
        /// <summary>
        /// subSkin and subSkinSlot are parallel: entry i of one belongs to entry i of the other.
        /// SetSubSkin appends to both, and Disassemble and UnLoad clear both.
        /// </summary>
        internal List<EntitySkin> subSkin = new List<EntitySkin>();
        internal List<SlotTool.Slot> subSkinSlot = new List<SlotTool.Slot>();

        //===== access =====
        internal bool _available = false;
        /// <summary>
        /// Requires both the flag and a live root (Unity's null check). Most mutating methods log
        /// an error or return early when this is false.
        /// </summary>
        public bool available
        {
            get
            {
                return _available && root != null;
            }
            internal set
            {
                _available = value;
            }
        }
        private Transform _root;
        /// <summary>
        /// skin 父节点
        /// </summary>
        public Transform root
        {
            get { return _root; }
            internal set { _root = value; }
        }

        /// <summary>
        /// 是否显示特效
        /// </summary>
        private bool _showParticle = true;
        public bool showParticle
        {
            get { return _showParticle; }
            internal set { _showParticle = value; }
        }

        /// <summary>
        /// 皮肤颜色
        /// </summary>
        private Color _color = Color.white;
        public Color color
        {
            get { return _color; }
            internal set { _color = value; }
        }

        /// <summary>
        /// ResetShadow compares this with -9527 to set the shadow's isLocalPlayer. UnLoad resets it
        /// to 0.
        /// </summary>
        private int _ownerFlag;
        public int ownerFlag
        {
            get { return _ownerFlag; }
            internal set { _ownerFlag = value; }
        }

        private VFXPlayer _vfxPlayer;
        public VFXPlayer vfxPlayer
        {
            get
            {
                // Created lazily on root's GameObject and rebound once, then cached in _vfxPlayer,
                // which UnLoad does not clear.
                if (!available) return null;
                if (_vfxPlayer == null)
                {
                    _vfxPlayer = UnityUtils.RequireComponent<VFXPlayer>(root.gameObject);
                    _vfxPlayer.Rebind();
                }
                return _vfxPlayer;
            }
        }

        /// <summary>
        /// Chosen by ResetBody: the mount's CharacterController when a mount path is set, otherwise
        /// the body's.
        /// </summary>
        protected CharacterController _body;
        /// <summary>
        /// First material of the renderer under the Head part's Face slot. Face texture loads write
        /// into its mainTexture, so a face texture only shows once a head has loaded.
        /// </summary>
        protected Material _faceMaterial;

        // 阴影
        internal bool needShadow = false;
        /// <summary>
        /// The ShadowLocation currently in use. It is disabled and dropped when shadows are turned
        /// off or no shadow transform is found.
        /// </summary>
        internal ShadowLocation shadow;

        // 隐藏
        internal bool _hideTransform = false;
        /// <summary>
        /// Types hidden one by one through HideSkinPart. SetSkinPath still records their paths but
        /// does not load them, and ReloadAllTransform skips them.
        /// </summary>
        internal List<SkinComponentsType> _hidePartTrans = new List<SkinComponentsType>();//隐藏部件

        /// <summary>
        /// Refreshed by ResetHudSlot from the Body part only, so it is null whenever no body is
        /// loaded.
        /// </summary>
        private Transform _HUDSlot;
        /// <summary>
        /// 获取挂HUD形象提示的插着type为SkinComponentsType .Body
        /// </summary>
        public Transform HUDSlot
        {
            get { return _HUDSlot; }
        }

        public CharacterController body
        {
            get { return _body; }
        }

        /// <summary>
        /// Ignores every type except Body. The defaults let UnloadAllTransform call it with no
        /// arguments to clear the slot.
        /// </summary>
        public void ResetHudSlot(SkinComponentsType changeType = SkinComponentsType.Body, SlotTool.Slot slot = SlotTool.Slot.HUD)
        {
            if (changeType != SkinComponentsType.Body)
            {
                return;
            }

            if (arrSkinTrans[(int)SkinComponentsType.Body] != null)
            {
                _HUDSlot = SlotTool.FindSlotTransform(arrSkinTrans[(int)SkinComponentsType.Body], slot);
            }
            else
            {
                _HUDSlot = null;
            }
        }

        #endregion

        // ==============================

        #region lod

        public void SetSkinPath(SkinComponentsType type, string path)
        {
            // A null or empty path removes the part, and any other path records it and starts an
            // async load. The Transform array changes only later, in Load's callback.
            if (!available)
            {
                Debug.LogError("skin is unloaded");
                return;
            }

            if (string.IsNullOrEmpty(path))
            {
                if (arrSkinResPath[(int)type] != null)
                {
                    if (arrSkinResPath[(int)type] == path) return; //over this calling if the new path is the same

                    arrSkinResPath[(int)type] = null;
                }

                // Disassemble runs before the unload so parts hanging on this one go back to root
                // first. Afterwards the animation player, controller, assembly, shadow and HUD
                // slot are rebuilt, and the callback receives kind 1.
                if (arrSkinTrans[(int)type] != null)
                {
                    Disassemble();
                    Unload(type, arrSkinTrans[(int)type]);
                    arrSkinTrans[(int)type] = null;

                    SetupAnimationPlayer(type);
                    ResetBody(type);
                    Assemble();
                    ResetShadow();
                    ResetHudSlot(type);
                    if (changeCallback != null)
                        changeCallback(1, type);
                }

                // The dispatcher entry is cleared even when nothing was loaded for this type, for
                // example while a load was still pending.
                ResetAnimEventDispatcher(type, null);
                return;
            }

            if (arrSkinResPath[(int)type] != null)
            {
                // A repeated request for the current path does nothing, whether that path is
                // loaded, still loading or hidden.
                if (arrSkinResPath[(int)type] == path) return; //over this calling if the new path is the same
                arrSkinResPath[(int)type] = path;
            }
            else
            {
                arrSkinResPath[(int)type] = path;
            }

            // The path stays recorded so that ReloadAllTransform or HideSkinPart(false) can load
            // it later.
            if (this.hideTransform)
                return;//隐藏模型

            if (this._hidePartTrans.Contains(type))
                return; // 隐藏部件

            // If the path changes again before this load finishes, the callback sees a mismatch
            // and unloads the stale result. For example, requesting A and then B installs only B.
            Load(type, path);
        }

        public bool HasSkinPath(SkinComponentsType type)
        {
            return arrSkinResPath[(int)type] != null;
        }

        public bool HasSkin(SkinComponentsType type)
        {
            return arrSkinTrans[(int)type] != null;
        }

        public Transform GetSkin(SkinComponentsType type)
        {
            if (!this.HasSkin(type))
            {
                return null;
            }
            return arrSkinTrans[(int)type];
        }

        public SkinComponentsType GetSkinComponentsTypeBySlot(SlotTool.Slot slot)
        {
            // Every slot except VFXPetRebornHit maps to Head.
            SkinComponentsType type = SkinComponentsType.Head;
            switch (slot)
            {
                case SlotTool.Slot.VFXPetRebornHit:
                    type = SkinComponentsType.VFXPetRebornHit;
                    break;
            }
            return type;
        }

        public Transform GetSlot(SkinComponentsType changeType, SlotTool.Slot slot)
        {
            if (arrSkinTrans[(int)changeType] != null)
            {
                // Looks up the slot on the given part's own Transform, so it returns null while
                // that part is not loaded.
                return SlotTool.FindSlotTransform(arrSkinTrans[(int)changeType], slot);
            }
            return null;
        }

        public Transform GetSlot(SkinComponentsType changeType, string slot)
        {
            if (arrSkinTrans[(int)changeType] != null)
            {
                return SlotTool.FindSlotTransform(arrSkinTrans[(int)changeType], slot);
            }
            return null;
        }

        public void SetSkinScale(SkinComponentsType type, float scale)
        {
            // Body and Mount are never scaled here, and other parts are scaled only when loaded.
            // The scale is uniform, so 1.5 gives (1.5, 1.5, 1.5).
            switch (type)
            {
                case SkinComponentsType.Body:
                case SkinComponentsType.Mount:
                    return;
                default:
                    if (!this.HasSkin(type))
                        return;
                    break;
            }
            arrSkinTrans[(int)type].localScale = Vector3.one * scale;
        }

        public string GetPath(SkinComponentsType type)
        {
            // Returns a path only for a loaded part. A recorded path that is pending or hidden
            // gives null here, although HasSkinPath returns true for it.
            return this.HasSkin(type) ? arrSkinResPath[(int)type] : null;
        }

        public bool HasAnimationPlayer(SkinComponentsType type)
        {
            return arrAnimationPlayer[(int)type] != null;
        }

        public AnimationPlayer GetAnimationPlayer(SkinComponentsType type)
        {
            return arrAnimationPlayer[(int)type];
        }

        public void SetSkinPath(Dictionary<SkinComponentsType, string> _dictSkinResPath, bool clearOld = true)
        {
            // Applies a whole set of parts. When clearOld is set, recorded parts missing from the
            // dictionary are removed first, with a single Disassemble before the first unload and
            // a single Assemble and ResetShadow after the last. Each dictionary entry then goes
            // through the single-part overload. For example, with Body, Head and Wing recorded and
            // {Body: x, Head: ""} passed in, Wing is cleared in the first pass, Head is removed in
            // the second and Body loads x if it changed.
            if (!available)
            {
                Debug.LogError("skin is unloaded");
                return;
            }

            bool disassembled = false;
            // clearOld is part of the loop condition, so passing false skips the whole clearing
            // pass.
            for (int i = 0; i < (int)SkinComponentsType.Count && clearOld; ++i)
            {
                SkinComponentsType t = (SkinComponentsType)i;
                if (arrSkinResPath[i] == null || _dictSkinResPath.ContainsKey(t))
                    continue;

                // The path is cleared even when its Transform has not arrived yet, so a pending
                // load for this part is discarded by Load's callback.
                arrSkinResPath[i] = null;
                if (arrSkinTrans[i] == null)
                    continue;

                if (!disassembled)
                    Disassemble();
                disassembled = true;

                Unload(t, arrSkinTrans[i]);
                arrSkinTrans[i] = null;
                SetupAnimationPlayer(t);
                ResetBody(t);
                ResetHudSlot(t);
                if (changeCallback != null)
                    changeCallback(1, t);
            }

            if (disassembled)
            {
                Assemble();
                ResetShadow();
            }

            for (int i = 0; i < (int)SkinComponentsType.Count; ++i)
            {
                SkinComponentsType t = (SkinComponentsType)i;
                if (_dictSkinResPath.ContainsKey(t))
                {
                    SetSkinPath(t, _dictSkinResPath[t]);
                }
            }
        }

        protected virtual void OnComponentsLoad(SkinComponentsType type)
        {
            // Called from Load's callback after SetupAnimationPlayer, so Play drives the main
            // (Body) player. It also runs when a load returned no Transform, in which case idle is
            // still requested but the dispatcher is not reset. ResetAnimEventDispatcher ignores
            // GoddessShape.
            switch (type)
            {
                case SkinComponentsType.Body:
                case SkinComponentsType.Mount:
                case SkinComponentsType.GoddessShape:
                    Play("idle", WrapMode.Loop, true, 0.2f);
                    if (arrSkinTrans[(int)type] != null)
                    {
                        var goSkin = this.arrSkinTrans[(int)type];
                        // The dispatcher of the part that was just loaded is reset here.
                        ResetAnimEventDispatcher(type, goSkin.gameObject);
                    }
                    break;
                case SkinComponentsType.Head:
                    if (arrSkinTrans[(int)type] != null)
                    {
                        Transform face = SlotTool.GetSlotTransform(arrSkinTrans[(int)SkinComponentsType.Head], SlotTool.Slot.Face);
                        // Renderer.materials returns the renderer's own material instances, so the
                        // face texture set later affects only this head.
                        Material[] mats = face.GetComponent<MeshRenderer>().materials;
                        if (mats != null)
                            if (mats.Length > 0)
                                _faceMaterial = mats[0];
                    }
                    break;
            }
        }

        protected void ResetBody(SkinComponentsType type)
        {
            // The mount wins as soon as its path is set, even before it loads. In that window
            // _body stays null rather than falling back to the body. ResetShadowSize follows so
            // the shadow radius tracks the new controller.
            if (type == SkinComponentsType.Body || type == SkinComponentsType.Mount)
            {
                _body = null;
                if (arrSkinResPath[(int)SkinComponentsType.Mount] != null)
                {
                    if (arrSkinTrans[(int)SkinComponentsType.Mount] != null)
                    {
                        _body = arrSkinTrans[(int)SkinComponentsType.Mount].GetComponent<CharacterController>();
                    }
                }
                else if (arrSkinTrans[(int)SkinComponentsType.Body] != null)
                {
                    _body = arrSkinTrans[(int)SkinComponentsType.Body].GetComponent<CharacterController>();
                }
                // The empty catch covers the case where no controller was found and _body is null.
                try
                {
                    _body.enabled = true;
                }
                catch { }
                ResetShadowSize();
            }
        }

        public void ResetShadowSize()
        {
            // Needs both a controller and an active shadow. The radius is clamped to 0.5 to 3.2,
            // so 0.3 becomes 0.5, 5 becomes 3.2 and 1.2 stays 1.2.
            if (_body == null) return;
            if (shadow == null) return;
            shadow.radius = Mathf.Clamp(_body.radius, 0.5f, 3.2f);
        }

        public virtual bool CheckAnimation(string name, SkinComponentsType type = SkinComponentsType.Count)
        {
            // Type Count, or a type without its own player, falls back to the main player. The
            // clip must exist in that player's Animation.
            AnimationPlayer player = (type != SkinComponentsType.Count && arrAnimationPlayer[(int)type] != null ? arrAnimationPlayer[(int)type] : mainAnimationPlayer);
            if (player == null || player.m_animation == null || player.m_animation[name] == null)
            {
                return false;
            }
            return true;
        }

        public virtual bool ResetAnimation(String name)
        {
            // Base hook that always returns true.
            return true;
        }

        /// <summary>
        /// 更新坐骑动画
        /// </summary>
        public virtual void UpdatePlusModelAnimation()
        {
            // Covers only types below VFXBody, skips the main player and any player that is
            // already playing, and restarts idle on the rest. The Body player uses mountidle1
            // instead when a mount is loaded.
            for (int i = 0; i < (int)SkinComponentsType.VFXBody; ++i)
            {
                if (arrAnimationPlayer[i] != null && arrAnimationPlayer[i] != mainAnimationPlayer)
                {
                    if (arrAnimationPlayer[i].IsPlaying()) continue;
                    if (i == (int)SkinComponentsType.Body && arrSkinTrans[(int)SkinComponentsType.Mount] != null)
                        arrAnimationPlayer[i].Play("mountidle1", WrapMode.Loop);
                    else
                        arrAnimationPlayer[i].Play("idle", WrapMode.Loop);
                }
            }
        }

        public virtual bool Play(string animationName, WrapMode wrapMode = WrapMode.Default, bool isCrossFade = true, float crossFadeTime = 0.2f,
            float speed = 1.0f, float normalizedTime = 0.0f)
        {
            // Only the main player is driven, and the call returns false when no body animation
            // exists.
            AnimationPlayer player = mainAnimationPlayer;
            if (player == null)
                return false;
            return player.Play(animationName, wrapMode, isCrossFade, crossFadeTime, speed, normalizedTime);
        }

        public virtual void Reset()
        {
        }

        #endregion

        //===============================

        #region do not touch

        internal void UnLoad()
        {
            // Order matters here. The shadow is disabled, BeforeDisassemble lets subclasses act
            // while parts are still attached, and Disassemble returns parts to root before each
            // one is unloaded. changeCallback is cleared first, so this teardown raises no change
            // notifications. Clearing paths also makes any pending load discard its result.
            if (shadow != null)
            {
                shadow.enabled = false;
                shadow = null;
            }
            _mainAnimationPlayer = null;
            _hidePartTrans.Clear();
            currAnimEventDispatcher = null;
            subSkin.Clear();
            subSkinSlot.Clear();
            _body = null;
            BeforeDisassemble();
            Disassemble();
            ownerFlag = 0;
            changeCallback = null;
            _HUDSlot = null;

            for (int i = 0; i < (int)SkinComponentsType.Count; ++i)
            {
                arrSkinResPath[i] = null;
                arrAnimationPlayer[i] = null;
                arrAnimEventDispatcher[i] = null;
                SkinComponentsType t = (SkinComponentsType)i;
                if (arrSkinTrans[i] != null)
                    Unload(t, arrSkinTrans[i]);
                arrSkinTrans[i] = null;
            }
        }

        /// <summary>
        /// 卸载skin
        /// </summary>	
        private void Unload(SkinComponentsType type, Transform trans)
        {
            // Types below VFXBody go back through GameAssetsLoader and the rest through
            // VFXManager, mirroring the pool choice in Load. A null Transform is ignored.
            if (trans == null) return;
            if ((int)type < (int)SkinComponentsType.VFXBody)
            {
                GameAssetsLoader.Unload(trans);
            }
            else
            {
                VFXManager.Instance.Unload(trans);
            }
        }

        /// <summary>
        /// Hook run at the end of every completed Assemble.
        /// </summary>
        protected virtual void AfterAssemble()
        {

        }

        protected virtual void Assemble()
        {
            // Assembly needs an available, unhidden skin with a loaded body. Parts attach to the
            // mount when it is loaded, otherwise to the body.
            if (!available) return;
            if (hideTransform) return;
            if (arrSkinTrans[(int)SkinComponentsType.Body] == null) return;
            Transform trans;

            SkinComponentsType _type;
            Transform body = HasSkin(SkinComponentsType.Mount) ? arrSkinTrans[(int)SkinComponentsType.Mount] : arrSkinTrans[(int)SkinComponentsType.Body];

            // Only entries from index 13 upward are attached, each to the slot GetSlot names on
            // the host. When the slot is missing, the part is not reparented but is still reset.
            // VFXPetRebornHit keeps its local scale, because only its rotation and position are
            // zeroed.
            for (int i = 13; i < arrSkinTrans.Length; ++i)
            {
                _type = (SkinComponentsType)i;
                if (arrSkinTrans[i] == null) continue;
                trans = SlotTool.FindSlotTransform(body, GetSlot(_type));
                if (trans != null)
                {
                    arrSkinTrans[i].parent = trans;
                }
                if (_type != SkinComponentsType.VFXPetRebornHit)
                {
                    arrSkinTrans[i].Reset();
                }
                else
                {
                    Transform tr = arrSkinTrans[(int)SkinComponentsType.VFXPetRebornHit];
                    tr.localRotation = Quaternion.identity;
                    tr.localPosition = Vector3.zero;
                }
            }


            /// <summary>
            /// 处理子模型
            /// </summary>
            if (subSkin != null && subSkin.Count > 0)
            {
                for (int i = 0; i < subSkin.Count; ++i)
                {
                    // Sub-skins always use the body's slots, even with a mount loaded. A sub-skin
                    // is moved only when its parent differs, so repeated Assemble calls do not
                    // rescale it.
                    trans = SlotTool.FindSlotTransform(arrSkinTrans[(int)SkinComponentsType.Body], subSkinSlot[i]);
                    if (trans != null && subSkin[i] != null && subSkin[i].root.parent != trans)
                    {
                        subSkin[i].root.parent = trans;
                        Vector3 lossyScale = subSkin[i].root.lossyScale;
                        Vector3 localScale = subSkin[i].root.localScale;
                        subSkin[i].root.Reset();
                        // Only the x axes are used, so the result is uniform. For example, a
                        // previous lossy scale of 1 and local scale of 1, with a lossy scale of 2
                        // after Reset under the new slot, gives a local scale of 2.
                        float rightScale = subSkin[i].root.lossyScale.x / lossyScale.x * localScale.x;
                        subSkin[i].root.localScale = new Vector3(rightScale, rightScale, rightScale);
                    }
                }
            }

            AfterAssemble();
        }

        void ResetShadow()
        {
            // Does nothing while unavailable. When shadows are wanted, the component sits on
            // GetShadowTransform and any previous one is disabled. isLocalPlayer and the size are
            // refreshed only when the component actually changes.
            if (!available) return;
            if (needShadow == false)
            {
                if (shadow != null)
                {
                    shadow.enabled = false;
                    shadow = null;
                }
            }

            if (needShadow)
            {
                var tg = GetShadowTransform();
                if (tg == null)
                {
                    if (shadow != null) shadow.enabled = false;
                    shadow = null;
                    return;
                }

                var go = tg.gameObject;
                var _shadow = UnityUtils.RequireComponent<ShadowLocation>(go);
                if (shadow == _shadow) return;

                if (shadow != null)
                    shadow.enabled = false;
                shadow = _shadow;
                shadow.enabled = true;
                shadow.isLocalPlayer = (ownerFlag == -9527);
                ResetShadowSize();
            }

        }

        public void ShowShadow(bool isShow, bool forceReset = false)
        {
            // Without forceReset an unchanged setting returns at once. Forcing reruns ResetShadow,
            // for example after GetShadowTransform starts returning a different Transform.
            if (forceReset == false)
            {
                if (this.needShadow == isShow)
                {
                    return;
                }
            }

            this.needShadow = isShow;
            this.ResetShadow();
        }

        /// <summary>
        /// 获得挂阴影的transform
        /// </summary>
        /// <returns></returns>
        protected virtual Transform GetShadowTransform()
        {
            // Subclasses override this to move the shadow host. Returning null makes ResetShadow
            // drop the shadow.
            return root;
        }

        /// <summary>
        /// 拆卸前调用
        /// </summary>
        protected virtual void BeforeDisassemble()
        {

        }

        /// <summary>
        /// 分离 
        /// </summary>
        private void Disassemble()
        {
            // Every loaded part is reparented to root. Sub-skins are detached and both sub-skin
            // lists are cleared, so after any part change they must be added again with
            // SetSubSkin, because Assemble only reattaches listed entries.
            for (int i = 0; i < arrSkinTrans.Length; ++i)
            {
                if (arrSkinTrans[i] == null) continue;
                arrSkinTrans[i].parent = root;
            }

            if (subSkin != null && subSkin.Count > 0)
            {
                for (int i = 0; i < subSkin.Count; ++i)
                {
                    subSkin[i].root.parent = root;
                }
                subSkin.Clear();
                subSkinSlot.Clear();
            }
        }
        /// <summary>
        /// The Body part's player, set only through ResetMainAnimationPlayer.
        /// </summary>
        protected AnimationPlayer _mainAnimationPlayer;
        public AnimationPlayer mainAnimationPlayer
        {
            get { return _mainAnimationPlayer; }
        }

        protected virtual void ResetMainAnimationPlayer(SkinComponentsType changeType)
        {
            //主体分离的时候才重设置动画
            if (changeType != SkinComponentsType.Body)
            {
                return;
            }

            // A Body player that was just created becomes main, and a removed one leaves main
            // null.
            if (arrAnimationPlayer[(int)changeType] != null)
            {
                _mainAnimationPlayer = arrAnimationPlayer[(int)changeType];
            }
            else
            {
                _mainAnimationPlayer = null;
            }
        }

        private void SetupAnimationPlayer(SkinComponentsType type)
        {
            if (!available)
            {
                return;
            }
            // An existing player is reused and reinitialised with the new Animation. The main
            // player is refreshed only when a player is created or removed, so reinitialising
            // keeps main pointing at the same instance.
            bool hasAniamtion = false;
            if (arrSkinTrans[(int)type] != null)
            {
                Animation anime = arrSkinTrans[(int)type].GetComponent<Animation>();
                if (anime != null)
                {
                    AnimationPlayer player = arrAnimationPlayer[(int)type];
                    if (player == null)
                    {
                        player = new AnimationPlayer();
                        arrAnimationPlayer[(int)type] = player;
                        ResetMainAnimationPlayer(type);
                    }
                    player.Initialize(anime);
                    hasAniamtion = true;
                }
            }

            if (!hasAniamtion && arrAnimationPlayer[(int)type] != null)
            {
                arrAnimationPlayer[(int)type] = null;
                ResetMainAnimationPlayer(type);
            }
        }

        public void SetSubSkin(EntitySkin skin, SkinComponentsType type, SlotTool.Slot slot)
        {
            // The skin is listed even when it cannot be attached now. It is parented to the slot
            // on the part of the given type only if that part is loaded. Later Assemble passes use
            // the body's slot with the same Slot value.
            if (!available)
            {
                Debug.LogError("skin is unloaded");
                return;
            }

            subSkin.Add(skin);
            subSkinSlot.Add(slot);
            if (skin != null && arrSkinTrans[(int)type] != null)
            {
                skin.root.parent = SlotTool.FindSlotTransform(arrSkinTrans[(int)type], slot);
                skin.root.Reset();
            }
        }

        protected SlotTool.Slot GetSlot(SkinComponentsType type)
        {
            // Maps a part type to the slot it hangs on in Assemble. Types not listed here, such as
            // Mount and Face, get Undefined.
            switch (type)
            {
                case SkinComponentsType.Head:
                    return SlotTool.Slot.Head;
                case SkinComponentsType.LeftHand:
                    return SlotTool.Slot.LeftHand;
                case SkinComponentsType.RightHand:
                    return SlotTool.Slot.RightHand;
                case SkinComponentsType.Wing:
                    return SlotTool.Slot.Back;
                case SkinComponentsType.VFXBody:
                    return SlotTool.Slot.Body;
                case SkinComponentsType.VFXLeftHand:
                    return SlotTool.Slot.LeftHand;
                case SkinComponentsType.VFXRightHand:
                    return SlotTool.Slot.RightHand;
                case SkinComponentsType.Body:
                    return SlotTool.Slot.Center;
                case SkinComponentsType.GoddessShape:
                    return SlotTool.Slot.Hover;
                case SkinComponentsType.TransferTriggerCarrier:
                    return SlotTool.Slot.Body;
                case SkinComponentsType.Hit:
                    return SlotTool.Slot.HitTrace;
                case SkinComponentsType.LeftFoot:
                    return SlotTool.Slot.LeftFoot;
                case SkinComponentsType.RightFoot:
                    return SlotTool.Slot.RightFoot;
                case SkinComponentsType.VFXPetRebornHit:
                    return SlotTool.Slot.VFXPetRebornHit;
                default:
                    return SlotTool.Slot.Undefined;
            }
        }

        public virtual void SetColor(Color c)
        {
            // Tints the "_TintColor" of the main renderers of the parts loaded now. Parts loaded
            // later are not tinted by this call.
            _color = c;
            for (int i = 0; i < arrSkinTrans.Length; ++i)
            {
                if (arrSkinTrans[i] != null)
                {
                    SetTransformColor(arrSkinTrans[i], c);
                }
            }
        }

        protected void SetTransformColor(Transform trans, Color c)
        {
            if (trans == null)
            {
                return;
            }
            //renders
            ModelInfoCache mic = trans.GetComponent<ModelInfoCache>();
            if (mic == null)
            {
                return;
            }

            foreach (Renderer r in mic.m_mainRenderers)
            {
                r.material.SetColor("_TintColor", c);
            }
        }

        public void SetParticleShow(bool show)
        {
            // After the loaded parts, objects hanging under the body's HitTrace, RightHand and
            // LeftHand slots are toggled too, which can include parts already handled above.
            _showParticle = show;
            for (int i = 0; i < arrSkinTrans.Length; ++i)
            {
                if (arrSkinTrans[i] != null)
                {
                    SetTansformParticleShow(arrSkinTrans[i], show);
                }
            }
            if (arrSkinTrans[(int)SkinComponentsType.Body] == null)
            {
                return;
            }
            Transform body = arrSkinTrans[(int)SkinComponentsType.Body];
            SlotTool.Slot[] slots = { SlotTool.Slot.HitTrace, SlotTool.Slot.RightHand, SlotTool.Slot.LeftHand };
            Transform tmpTrans = null;
            for (int i = 0; i < slots.Length; ++i)
            {
                tmpTrans = SlotTool.FindSlotTransform(body, slots[i]);
                if (tmpTrans == null)
                {
                    continue;
                }
                for (int j = 0; j < tmpTrans.childCount; ++j)
                {
                    SetTansformParticleShow(tmpTrans.GetChild(j), show);
                }
            }
        }

        protected void SetTansformParticleShow(Transform trans, bool show)
        {
            if (trans == null)
            {
                return;
            }
            //renders
            ModelInfoCache mic = trans.GetComponent<ModelInfoCache>();
            if (mic == null)
                return;

            // Activates or deactivates each cached particle system's GameObject, then lets the
            // cache reset its state.
            foreach (var particle in mic.m_particleSystems)
            {
                particle.gameObject.SetActive(show);
            }
            mic.Reset();
        }

        public float GetClipLength(string animationName, SkinComponentsType type = SkinComponentsType.Count)
        {
            // Returns 0 when the clip is missing, otherwise picks the same player CheckAnimation
            // used.
            if (!this.CheckAnimation(animationName, type))
                return 0;
            AnimationPlayer player = (type != SkinComponentsType.Count && arrAnimationPlayer[(int)type] != null ? arrAnimationPlayer[(int)type] : mainAnimationPlayer);
            return player.GetClipLength(animationName);
        }

        public bool IsLoaded(SkinComponentsType type)
        {
            // Same test as HasSkin.
            return this.arrSkinTrans[(int)type] != null;
        }

        /// <summary>
        /// Holds a single listener, receiving a change kind and the part type boxed as object.
        /// SetChangeCallback replaces the listener and UnLoad clears it. From Load, kind 0 means a
        /// null result with nothing loaded, 1 removed, 2 newly loaded and 3 replaced.
        /// </summary>
        protected Action<int, object> changeCallback;
        public void SetChangeCallback(Action<int, object> action)
        {
            changeCallback = action;
        }
        #endregion

        /// <summary>
        /// 是否隐藏
        /// </summary>
        /// <param name="type"></param>
        /// <param name="isHide"></param>
        public void HideSkinPart(SkinComponentsType type, bool isHide)
        {
            // Body and Mount cannot be hidden on their own. Hiding unloads the part without the
            // Disassemble, Assemble and animation-player steps that SetSkinPath runs, and reports
            // kind 1.
            if (type == SkinComponentsType.Body || type == SkinComponentsType.Mount)
            {
                return;
            }
            if (isHide)
            {
                if (!this._hidePartTrans.Contains(type))
                {
                    this._hidePartTrans.Add(type);
                }
                if (this.arrSkinTrans[(int)type] != null)
                {
                    Unload(type, arrSkinTrans[(int)type]);
                    arrSkinTrans[(int)type] = null;

                    if (changeCallback != null)
                        changeCallback(1, type);
                }
            }
            else
            {
                if (this._hidePartTrans.Contains(type))
                {
                    this._hidePartTrans.Remove(type);
                }

                // Showing a part again loads it only when the whole model is visible and a path is
                // recorded.
                if (hideTransform)
                    return;

                if (this.arrSkinResPath[(int)type] != null)
                {
                    Load(type, arrSkinResPath[(int)type]);
                }
            }
        }

        void Load(SkinComponentsType type, string path)
        {
            // Face loads a texture instead of a Transform. The callback unloads it if the skin
            // became unavailable, the model or the head was hidden, or the Face path was cleared
            // or changed.
            if (type == SkinComponentsType.Face)
            {
                TextureLoader.AsyncLoadTexture(path, (retObject) =>
                {
                    var tx = retObject as Texture2D;

                    //本地状态改变时
                    if (available == false || hideTransform || _hidePartTrans.Contains(SkinComponentsType.Head)
                        || arrSkinResPath[(int)SkinComponentsType.Face] == null || arrSkinResPath[(int)SkinComponentsType.Face] != path)
                    {
                        TextureLoader.UnloadTexture(ref tx);
                        return;
                    }

                    if (_faceMaterial != null && tx != null)
                    {
                        _faceMaterial.mainTexture = tx;
                    }
                }, 0);
            }
            else
            {
                // Types below VFXBody come from the role pool and the rest from the VFX pool. The
                // type travels as the extra argument and is read back from arr[0].
                SpawnPool pool = (int)type < (int)SkinComponentsType.VFXBody ? GameObjectPool.rolePool : GameObjectPool.vfxPool;
                ResManager.Instance.LoadAssetsFromPool(path, pool, (trans, retPath, arr) =>
                {
                    SkinComponentsType _type = (SkinComponentsType)arr[0];
                    // This is the stale-result check. With A requested and then B, A's callback
                    // sees retPath A against the stored B and unloads A.
                    if (available == false || hideTransform || _hidePartTrans.Contains(type)
                        || arrSkinResPath[(int)_type] == null || arrSkinResPath[(int)_type] != retPath)
                    {
                        Unload(_type, trans);
                        return;
                    }
                    int calltype = 0; //callBack type：0 为无皮肤 1为卸载皮肤 2为置换皮肤 3为replace
                    // A null result removes any loaded Transform for this type (kind 1), or leaves
                    // kind 0 when nothing was loaded.
                    if (trans == null)
                    {
                        if (arrSkinTrans[(int)_type] != null)
                        {
                            Disassemble();
                            Unload(_type, arrSkinTrans[(int)_type]);
                            arrSkinTrans[(int)_type] = null;

                            ResetBody(_type);

                            calltype = 1;
                        }
                    }
                    else
                    {
                        // A previous Transform is disassembled and unloaded first, making the kind
                        // 3. Otherwise the kind is 2.
                        if (arrSkinTrans[(int)_type] != null)
                        {
                            Disassemble();
                            Unload(_type, arrSkinTrans[(int)_type]);
                            arrSkinTrans[(int)_type] = null;
                            calltype = 1;
                        }
                        arrSkinTrans[(int)_type] = trans;


                        ResetBody(_type);
                        calltype = (calltype == 1 ? 3 : 2);


                        // The new part starts under root with a reset transform and root's layer.
                        // Assemble below moves it to its slot.
                        trans.parent = root;
                        trans.Reset();
                        UnityUtils.SetLayerRecursively(trans, root.gameObject.layer, false);
                    }

                    // SetupAnimationPlayer runs before OnComponentsLoad so idle plays on the new
                    // player. Assemble attaches the new part, and the shadow and HUD slot follow
                    // the controller that ResetBody chose.
                    SetupAnimationPlayer(_type);
                    OnComponentsLoad(_type);
                    Assemble();
                    ResetShadow();
                    ResetHudSlot(_type);
                    if (changeCallback != null)
                    {
                        changeCallback(calltype, _type);
                    }
                }, 0, type, pool);
            }
        }
        /// <summary>
        /// 显示隐藏整个模型
        /// </summary>
        public bool hideTransform
        {
            get { return _hideTransform; }
            // Assigning the current value does nothing. True unloads every Transform but keeps the
            // paths, and false reloads all recorded paths that are not hidden one by one.
            set
            {
                if (_hideTransform == value)
                {
                    return;
                }
                _hideTransform = value;
                if (_hideTransform)
                {
                    this.UnloadAllTransform();
                }
                else
                {
                    this.ReloadAllTransform();
                }
            }
        }
        private void UnloadAllTransform()
        {
            // Each loaded part reports kind 1. With every Transform gone, the animation players,
            // controller and dispatchers are cleared, sub-skins are dropped by Disassemble, and no
            // Assemble follows.
            BeforeDisassemble();
            Disassemble();
            for (int i = 0; i < (int)SkinComponentsType.Count; ++i)
            {
                SkinComponentsType t = (SkinComponentsType)i;
                if (arrSkinTrans[i] != null)
                {
                    this.Unload(t, arrSkinTrans[i]);
                    if (changeCallback != null)
                        changeCallback(1, t);
                }
                arrSkinTrans[i] = null;
                SetupAnimationPlayer(t);
                ResetBody(t);
                ResetAnimEventDispatcher(t, null);
            }
            ResetShadow();
            ResetHudSlot();
        }

        private void ReloadAllTransform()
        {
            // Each load is async, so the model is rebuilt piece by piece as the callbacks arrive.
            for (int i = 0; i < (int)SkinComponentsType.Count; ++i)
            {
                SkinComponentsType t = (SkinComponentsType)i;
                if (arrSkinResPath[i] != null && !_hidePartTrans.Contains(t))
                {
                    this.Load(t, arrSkinResPath[i]);
                }
            }
        }

        //子动画
        private AnimEventDispatcher[] arrAnimEventDispatcher = new AnimEventDispatcher[(int)SkinComponentsType.Count];

    }
}
