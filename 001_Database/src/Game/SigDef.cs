/*
 * Gives game code named signal channels to subscribe to and raise, grouped by subject into one
 * holder class per group. Each channel is a private delegate field, an emit_ getter that hands out
 * the current delegate for invoking, and a slot_ event whose custom accessors manage the
 * subscriber list. Every field starts as a delegate wrapping SigDef's matching dummy_handle_
 * member, and the accessors put that placeholder back whenever the last subscriber leaves. Each
 * class's Clear resets all of its own channels at once. Subscribing, raising and clearing can come
 * in any order.
 */
using UnityEngine;
using JsonFx.Json;

namespace Game{
	/// <summary>
	/// Holds eleven independent channels: initialisation and change signals for battle properties,
	/// one attribute-change channel per value type, plus level and hate-info signals. Raising one
	/// channel never invokes subscribers of another.
	/// </summary>
	public class property_SigGroup
	{
		//
		// 属性更新时
		//
		private SigDef.AllBattlePropInit _onAllBattlePropInit = new SigDef.AllBattlePropInit(SigDef.dummy_handle_AllBattlePropInit);
		/// <summary>
		/// Raising the signal means invoking the delegate returned here. The add and remove
		/// accessors keep the field from becoming empty, so with no subscribers the call reaches
		/// the placeholder. Delegates are immutable and += builds a new one, so a caller that
		/// stores this value keeps the subscriber list as it was at that moment and misses later
		/// changes.
		/// </summary>
		public SigDef.AllBattlePropInit emit_AllBattlePropInit {
			get {
				return _onAllBattlePropInit;
			}
		}

		/// <summary>
		/// Custom accessors replace the compiler's default field-backed event so the placeholder
		/// can be swapped out and restored. Outside code can only subscribe and unsubscribe through
		/// this event and raise through emit_.
		/// </summary>
		public event SigDef.AllBattlePropInit slot_AllBattlePropInit {
			add {
				// The comparison is true only while the field holds nothing but the placeholder.
				// The first real handler therefore replaces the placeholder instead of joining it,
				// so the placeholder never runs alongside real handlers.
				if (_onAllBattlePropInit == SigDef.dummy_handle_AllBattlePropInit) {
					_onAllBattlePropInit = value;
				} else {
					// Combining appends to the invocation list, and handlers run in subscription
					// order. For example, with [A] present, subscribing B gives [A, B].
					// Subscribing the same handler twice adds it twice, and it then runs twice per
					// emit.
					_onAllBattlePropInit += value;
				}
			}
			// Subtraction removes the last matching occurrence of the handler. Removing a handler
			// that is not in the list leaves the field unchanged, including when the field holds
			// only the placeholder.
			remove {
				_onAllBattlePropInit -= value;
				// Subtracting the only remaining handler yields null. Restoring the placeholder
				// here keeps emit_ usable without null checks. For example, [A] minus A gives
				// null, which becomes the placeholder again.
				if (_onAllBattlePropInit == null) {
					_onAllBattlePropInit = SigDef.dummy_handle_AllBattlePropInit;
				}
			}
		}

		/// <summary>
		/// Attribute changes are split into one channel per value type, and the channels share no
		/// subscribers. A listener that cares about an attribute must subscribe to the channel of
		/// the type that attribute's change is raised with.
		/// </summary>
		private SigDef.AttributeChange_int _onAttributeChange_int = new SigDef.AttributeChange_int(SigDef.dummy_handle_AttributeChange_int);
		public SigDef.AttributeChange_int emit_AttributeChange_int {
			get {
				return _onAttributeChange_int;
			}
		}

		/// <summary>
		/// Same contract as the other slot_ events: the first handler replaces the placeholder,
		/// later ones append, and removing the last one restores the placeholder.
		/// </summary>
		public event SigDef.AttributeChange_int slot_AttributeChange_int {
			add {
				if (_onAttributeChange_int == SigDef.dummy_handle_AttributeChange_int) {
					_onAttributeChange_int = value;
				} else {
					_onAttributeChange_int += value;
				}
			}
			remove {
				_onAttributeChange_int -= value;
				if (_onAttributeChange_int == null) {
					_onAttributeChange_int = SigDef.dummy_handle_AttributeChange_int;
				}
			}
		}

		/// <summary>
		/// String-typed attribute-change channel, kept apart from the numeric ones.
		/// </summary>
		private SigDef.AttributeChange_str _onAttributeChange_str = new SigDef.AttributeChange_str(SigDef.dummy_handle_AttributeChange_str);
		public SigDef.AttributeChange_str emit_AttributeChange_str {
			get {
				return _onAttributeChange_str;
			}
		}

		public event SigDef.AttributeChange_str slot_AttributeChange_str {
			add {
				if (_onAttributeChange_str == SigDef.dummy_handle_AttributeChange_str) {
					_onAttributeChange_str = value;
				} else {
					_onAttributeChange_str += value;
				}
			}
			remove {
				_onAttributeChange_str -= value;
				if (_onAttributeChange_str == null) {
					_onAttributeChange_str = SigDef.dummy_handle_AttributeChange_str;
				}
			}
		}

		/// <summary>
		/// Double-typed channel, separate from the float channel declared below. Raising on one
		/// does not reach subscribers of the other.
		/// </summary>
		private SigDef.AttributeChange_dou _onAttributeChange_dou = new SigDef.AttributeChange_dou(SigDef.dummy_handle_AttributeChange_dou);
		public SigDef.AttributeChange_dou emit_AttributeChange_dou {
			get {
				return _onAttributeChange_dou;
			}
		}

		public event SigDef.AttributeChange_dou slot_AttributeChange_dou {
			add {
				if (_onAttributeChange_dou == SigDef.dummy_handle_AttributeChange_dou) {
					_onAttributeChange_dou = value;
				} else {
					_onAttributeChange_dou += value;
				}
			}
			remove {
				_onAttributeChange_dou -= value;
				if (_onAttributeChange_dou == null) {
					_onAttributeChange_dou = SigDef.dummy_handle_AttributeChange_dou;
				}
			}
		}

		private SigDef.AttributeChange_float _onAttributeChange_float = new SigDef.AttributeChange_float(SigDef.dummy_handle_AttributeChange_float);
		public SigDef.AttributeChange_float emit_AttributeChange_float {
			get {
				return _onAttributeChange_float;
			}
		}

		public event SigDef.AttributeChange_float slot_AttributeChange_float {
			add {
				if (_onAttributeChange_float == SigDef.dummy_handle_AttributeChange_float) {
					_onAttributeChange_float = value;
				} else {
					_onAttributeChange_float += value;
				}
			}
			remove {
				_onAttributeChange_float -= value;
				if (_onAttributeChange_float == null) {
					_onAttributeChange_float = SigDef.dummy_handle_AttributeChange_float;
				}
			}
		}

		/// <summary>
		/// Object-typed channel for attribute changes raised with a general object value.
		/// </summary>
		private SigDef.AttributeChange_obj _onAttributeChange_obj = new SigDef.AttributeChange_obj(SigDef.dummy_handle_AttributeChange_obj);
		public SigDef.AttributeChange_obj emit_AttributeChange_obj {
			get {
				return _onAttributeChange_obj;
			}
		}

		public event SigDef.AttributeChange_obj slot_AttributeChange_obj {
			add {
				if (_onAttributeChange_obj == SigDef.dummy_handle_AttributeChange_obj) {
					_onAttributeChange_obj = value;
				} else {
					_onAttributeChange_obj += value;
				}
			}
			remove {
				_onAttributeChange_obj -= value;
				if (_onAttributeChange_obj == null) {
					_onAttributeChange_obj = SigDef.dummy_handle_AttributeChange_obj;
				}
			}
		}

		/// <summary>
		/// Unsigned 64-bit channel, separate from the int channel above.
		/// </summary>
		private SigDef.AttributeChange_UInt64 _onAttributeChange_UInt64 = new SigDef.AttributeChange_UInt64(SigDef.dummy_handle_AttributeChange_UInt64);
		public SigDef.AttributeChange_UInt64 emit_AttributeChange_UInt64 {
			get {
				return _onAttributeChange_UInt64;
			}
		}

		public event SigDef.AttributeChange_UInt64 slot_AttributeChange_UInt64 {
			add {
				if (_onAttributeChange_UInt64 == SigDef.dummy_handle_AttributeChange_UInt64) {
					_onAttributeChange_UInt64 = value;
				} else {
					_onAttributeChange_UInt64 += value;
				}
			}
			remove {
				_onAttributeChange_UInt64 -= value;
				if (_onAttributeChange_UInt64 == null) {
					_onAttributeChange_UInt64 = SigDef.dummy_handle_AttributeChange_UInt64;
				}
			}
		}

		/// <summary>
		/// Independent of the AllBattlePropInit channel at the top of this class. Raising either
		/// channel never invokes the other's subscribers.
		/// </summary>
		private SigDef.BattleProp _onBattleProp = new SigDef.BattleProp(SigDef.dummy_handle_BattleProp);
		public SigDef.BattleProp emit_BattleProp {
			get {
				return _onBattleProp;
			}
		}

		public event SigDef.BattleProp slot_BattleProp {
			add {
				if (_onBattleProp == SigDef.dummy_handle_BattleProp) {
					_onBattleProp = value;
				} else {
					_onBattleProp += value;
				}
			}
			remove {
				_onBattleProp -= value;
				if (_onBattleProp == null) {
					_onBattleProp = SigDef.dummy_handle_BattleProp;
				}
			}
		}

		/// <summary>
		/// Updating and clearing hate info are two separate lists. A listener that must react to
		/// both subscribes to each one.
		/// </summary>
		private SigDef.UpdateHateInfo _onUpdateHateInfo = new SigDef.UpdateHateInfo(SigDef.dummy_handle_UpdateHateInfo);
		public SigDef.UpdateHateInfo emit_UpdateHateInfo {
			get {
				return _onUpdateHateInfo;
			}
		}

		public event SigDef.UpdateHateInfo slot_UpdateHateInfo {
			add {
				if (_onUpdateHateInfo == SigDef.dummy_handle_UpdateHateInfo) {
					_onUpdateHateInfo = value;
				} else {
					_onUpdateHateInfo += value;
				}
			}
			remove {
				_onUpdateHateInfo -= value;
				if (_onUpdateHateInfo == null) {
					_onUpdateHateInfo = SigDef.dummy_handle_UpdateHateInfo;
				}
			}
		}

		private SigDef.ClearHateInfo _onClearHateInfo = new SigDef.ClearHateInfo(SigDef.dummy_handle_ClearHateInfo);
		public SigDef.ClearHateInfo emit_ClearHateInfo {
			get {
				return _onClearHateInfo;
			}
		}

		public event SigDef.ClearHateInfo slot_ClearHateInfo {
			add {
				if (_onClearHateInfo == SigDef.dummy_handle_ClearHateInfo) {
					_onClearHateInfo = value;
				} else {
					_onClearHateInfo += value;
				}
			}
			remove {
				_onClearHateInfo -= value;
				if (_onClearHateInfo == null) {
					_onClearHateInfo = SigDef.dummy_handle_ClearHateInfo;
				}
			}
		}

		/// <summary>
		/// Level channel, following the same placeholder rules as every other channel in this
		/// class.
		/// </summary>
		private SigDef.LevelUpTo _onLevelUpTo = new SigDef.LevelUpTo(SigDef.dummy_handle_LevelUpTo);
		public SigDef.LevelUpTo emit_LevelUpTo {
			get {
				return _onLevelUpTo;
			}
		}

		public event SigDef.LevelUpTo slot_LevelUpTo {
			add {
				if (_onLevelUpTo == SigDef.dummy_handle_LevelUpTo) {
					_onLevelUpTo = value;
				} else {
					_onLevelUpTo += value;
				}
			}
			remove {
				_onLevelUpTo -= value;
				if (_onLevelUpTo == null) {
					_onLevelUpTo = SigDef.dummy_handle_LevelUpTo;
				}
			}
		}

		/// <summary>
		/// Replaces each of the eleven fields with a fresh placeholder, dropping every subscriber
		/// without notifying it. A fresh placeholder still compares equal to the dummy member, so
		/// the next subscription replaces it as usual. A subscriber that unsubscribes after a Clear
		/// subtracts a handler that is no longer present, so the placeholder stays in place.
		/// </summary>
		public void Clear() {
			_onAllBattlePropInit = new SigDef.AllBattlePropInit(SigDef.dummy_handle_AllBattlePropInit);
			_onAttributeChange_int = new SigDef.AttributeChange_int(SigDef.dummy_handle_AttributeChange_int);
			_onAttributeChange_str = new SigDef.AttributeChange_str(SigDef.dummy_handle_AttributeChange_str);
			_onAttributeChange_dou = new SigDef.AttributeChange_dou(SigDef.dummy_handle_AttributeChange_dou);
			_onAttributeChange_float = new SigDef.AttributeChange_float(SigDef.dummy_handle_AttributeChange_float);
			_onAttributeChange_obj = new SigDef.AttributeChange_obj(SigDef.dummy_handle_AttributeChange_obj);
			_onAttributeChange_UInt64 = new SigDef.AttributeChange_UInt64(SigDef.dummy_handle_AttributeChange_UInt64);
			_onBattleProp = new SigDef.BattleProp(SigDef.dummy_handle_BattleProp);
			_onUpdateHateInfo = new SigDef.UpdateHateInfo(SigDef.dummy_handle_UpdateHateInfo);
			_onClearHateInfo = new SigDef.ClearHateInfo(SigDef.dummy_handle_ClearHateInfo);
			_onLevelUpTo = new SigDef.LevelUpTo(SigDef.dummy_handle_LevelUpTo);
		}
	}

	/// <summary>
	/// Two channels for entity-level signals, with the same field, emit_ and slot_ layout as the
	/// other groups.
	/// </summary>
	public class entity_SigGroup
	{
		private SigDef.EntityModelChanged _onEntityModelChanged = new SigDef.EntityModelChanged(SigDef.dummy_handle_EntityModelChanged);
		public SigDef.EntityModelChanged emit_EntityModelChanged {
			get {
				return _onEntityModelChanged;
			}
		}

		/// <summary>
		/// First subscriber replaces the placeholder, and any later subscriber is appended after
		/// it.
		/// </summary>
		public event SigDef.EntityModelChanged slot_EntityModelChanged {
			add {
				if (_onEntityModelChanged == SigDef.dummy_handle_EntityModelChanged) {
					_onEntityModelChanged = value;
				} else {
					_onEntityModelChanged += value;
				}
			}
			remove {
				_onEntityModelChanged -= value;
				if (_onEntityModelChanged == null) {
					_onEntityModelChanged = SigDef.dummy_handle_EntityModelChanged;
				}
			}
		}

		/// <summary>
		/// Separate from the model-changed channel above, with its own subscriber list.
		/// </summary>
		private SigDef.EntityUninitialize _onEntityUninitialize = new SigDef.EntityUninitialize(SigDef.dummy_handle_EntityUninitialize);
		public SigDef.EntityUninitialize emit_EntityUninitialize {
			get {
				return _onEntityUninitialize;
			}
		}

		public event SigDef.EntityUninitialize slot_EntityUninitialize {
			add {
				if (_onEntityUninitialize == SigDef.dummy_handle_EntityUninitialize) {
					_onEntityUninitialize = value;
				} else {
					_onEntityUninitialize += value;
				}
			}
			remove {
				_onEntityUninitialize -= value;
				if (_onEntityUninitialize == null) {
					_onEntityUninitialize = SigDef.dummy_handle_EntityUninitialize;
				}
			}
		}

		/// <summary>
		/// Resets both entity channels to placeholders. Handlers subscribed before this call no
		/// longer run.
		/// </summary>
		public void Clear() {
			_onEntityModelChanged = new SigDef.EntityModelChanged(SigDef.dummy_handle_EntityModelChanged);
			_onEntityUninitialize = new SigDef.EntityUninitialize(SigDef.dummy_handle_EntityUninitialize);
		}
	}

	/// <summary>
	/// Two channels for NPC signals, each independent of the entity and monster groups.
	/// </summary>
	public class npc_SigGroup
	{
		//
		// npc talk
		//
		private SigDef.NPCTalk _onNPCTalk = new SigDef.NPCTalk(SigDef.dummy_handle_NPCTalk);
		public SigDef.NPCTalk emit_NPCTalk {
			get {
				return _onNPCTalk;
			}
		}

		/// <summary>
		/// Handlers are removed by delegate equality, so unsubscribing needs the same method and
		/// target that were subscribed.
		/// </summary>
		public event SigDef.NPCTalk slot_NPCTalk {
			add {
				if (_onNPCTalk == SigDef.dummy_handle_NPCTalk) {
					_onNPCTalk = value;
				} else {
					_onNPCTalk += value;
				}
			}
			remove {
				_onNPCTalk -= value;
				if (_onNPCTalk == null) {
					_onNPCTalk = SigDef.dummy_handle_NPCTalk;
				}
			}
		}

		//
		// npc enitty inited
		//
		private SigDef.NPCEntityInited _onNPCEntityInited = new SigDef.NPCEntityInited(SigDef.dummy_handle_NPCEntityInited);
		public SigDef.NPCEntityInited emit_NPCEntityInited {
			get {
				return _onNPCEntityInited;
			}
		}

		public event SigDef.NPCEntityInited slot_NPCEntityInited {
			add {
				if (_onNPCEntityInited == SigDef.dummy_handle_NPCEntityInited) {
					_onNPCEntityInited = value;
				} else {
					_onNPCEntityInited += value;
				}
			}
			remove {
				_onNPCEntityInited -= value;
				if (_onNPCEntityInited == null) {
					_onNPCEntityInited = SigDef.dummy_handle_NPCEntityInited;
				}
			}
		}

		/// <summary>
		/// Drops all subscribers of both NPC channels at once, leaving each channel holding only
		/// its placeholder.
		/// </summary>
		public void Clear() {
			_onNPCTalk = new SigDef.NPCTalk(SigDef.dummy_handle_NPCTalk);
			_onNPCEntityInited = new SigDef.NPCEntityInited(SigDef.dummy_handle_NPCEntityInited);
		}
	}

	/// <summary>
	/// Holds a single channel for monster entity initialisation, with the same placeholder rules as
	/// the other groups.
	/// </summary>
	public class monster_SigGroup
	{
		//
		// monster enitty inited
		//
		private SigDef.MonsterEntityInited _onMonsterEntityInited = new SigDef.MonsterEntityInited(SigDef.dummy_handle_MonsterEntityInited);
		public SigDef.MonsterEntityInited emit_MonsterEntityInited {
			get {
				return _onMonsterEntityInited;
			}
		}

		public event SigDef.MonsterEntityInited slot_MonsterEntityInited {
			add {
				if (_onMonsterEntityInited == SigDef.dummy_handle_MonsterEntityInited) {
					_onMonsterEntityInited = value;
				} else {
					_onMonsterEntityInited += value;
				}
			}
			remove {
				_onMonsterEntityInited -= value;
				if (_onMonsterEntityInited == null) {
					_onMonsterEntityInited = SigDef.dummy_handle_MonsterEntityInited;
				}
			}
		}

		/// <summary>
		/// Resets the one monster channel. Emitting afterwards reaches only the placeholder until
		/// something subscribes again.
		/// </summary>
		public void Clear() {
			_onMonsterEntityInited = new SigDef.MonsterEntityInited(SigDef.dummy_handle_MonsterEntityInited);
		}
	}

	/// <summary>
	/// Seven pet channels. Enter and exit signals for each state are separate lists, and nothing in
	/// this class pairs them or tracks which state is current.
	/// </summary>
	public class pet_SigGroup
	{
		//
		// enter pet mount state
		//
		private SigDef.EnterMountState _onEnterMountState = new SigDef.EnterMountState(SigDef.dummy_handle_EnterMountState);
		public SigDef.EnterMountState emit_EnterMountState {
			get {
				return _onEnterMountState;
			}
		}

		public event SigDef.EnterMountState slot_EnterMountState {
			add {
				if (_onEnterMountState == SigDef.dummy_handle_EnterMountState) {
					_onEnterMountState = value;
				} else {
					_onEnterMountState += value;
				}
			}
			remove {
				_onEnterMountState -= value;
				if (_onEnterMountState == null) {
					_onEnterMountState = SigDef.dummy_handle_EnterMountState;
				}
			}
		}

		//
		// exit pet mount state
		//
		private SigDef.ExitMountState _onExitMountState = new SigDef.ExitMountState(SigDef.dummy_handle_ExitMountState);
		public SigDef.ExitMountState emit_ExitMountState {
			get {
				return _onExitMountState;
			}
		}

		/// <summary>
		/// Exit subscribers are managed on their own list. Subscribing to the matching enter signal
		/// does not subscribe here.
		/// </summary>
		public event SigDef.ExitMountState slot_ExitMountState {
			add {
				if (_onExitMountState == SigDef.dummy_handle_ExitMountState) {
					_onExitMountState = value;
				} else {
					_onExitMountState += value;
				}
			}
			remove {
				_onExitMountState -= value;
				if (_onExitMountState == null) {
					_onExitMountState = SigDef.dummy_handle_ExitMountState;
				}
			}
		}

		//
		// enter pet sleep state
		//
		private SigDef.EnterSleepState _onEnterSleepState = new SigDef.EnterSleepState(SigDef.dummy_handle_EnterSleepState);
		public SigDef.EnterSleepState emit_EnterSleepState {
			get {
				return _onEnterSleepState;
			}
		}

		public event SigDef.EnterSleepState slot_EnterSleepState {
			add {
				if (_onEnterSleepState == SigDef.dummy_handle_EnterSleepState) {
					_onEnterSleepState = value;
				} else {
					_onEnterSleepState += value;
				}
			}
			remove {
				_onEnterSleepState -= value;
				if (_onEnterSleepState == null) {
					_onEnterSleepState = SigDef.dummy_handle_EnterSleepState;
				}
			}
		}

		//
		// exit pet sleep state
		//
		private SigDef.ExitSleepState _onExitSleepState = new SigDef.ExitSleepState(SigDef.dummy_handle_ExitSleepState);
		public SigDef.ExitSleepState emit_ExitSleepState {
			get {
				return _onExitSleepState;
			}
		}

		public event SigDef.ExitSleepState slot_ExitSleepState {
			add {
				if (_onExitSleepState == SigDef.dummy_handle_ExitSleepState) {
					_onExitSleepState = value;
				} else {
					_onExitSleepState += value;
				}
			}
			remove {
				_onExitSleepState -= value;
				if (_onExitSleepState == null) {
					_onExitSleepState = SigDef.dummy_handle_ExitSleepState;
				}
			}
		}

		//
		// init system pet
		//
		private SigDef.InitSystemPet _onInitSystemPet = new SigDef.InitSystemPet(SigDef.dummy_handle_InitSystemPet);
		public SigDef.InitSystemPet emit_InitSystemPet {
			get {
				return _onInitSystemPet;
			}
		}

		/// <summary>
		/// System-pet initialisation channel, following the same replace-then-append subscription
		/// rule.
		/// </summary>
		public event SigDef.InitSystemPet slot_InitSystemPet {
			add {
				if (_onInitSystemPet == SigDef.dummy_handle_InitSystemPet) {
					_onInitSystemPet = value;
				} else {
					_onInitSystemPet += value;
				}
			}
			remove {
				_onInitSystemPet -= value;
				if (_onInitSystemPet == null) {
					_onInitSystemPet = SigDef.dummy_handle_InitSystemPet;
				}
			}
		}

		//
		// pet callback
		//
		private SigDef.PetCallBack _onPetCallBack = new SigDef.PetCallBack(SigDef.dummy_handle_PetCallBack);
		public SigDef.PetCallBack emit_PetCallBack {
			get {
				return _onPetCallBack;
			}
		}

		/// <summary>
		/// Callback channel. Raising it invokes whatever handlers are in the list when emit_ is
		/// read, or only the placeholder if none are.
		/// </summary>
		public event SigDef.PetCallBack slot_PetCallBack {
			add {
				if (_onPetCallBack == SigDef.dummy_handle_PetCallBack) {
					_onPetCallBack = value;
				} else {
					_onPetCallBack += value;
				}
			}
			remove {
				_onPetCallBack -= value;
				if (_onPetCallBack == null) {
					_onPetCallBack = SigDef.dummy_handle_PetCallBack;
				}
			}
		}

		//
		// pet enitty inited
		//
		private SigDef.PetEntityInited _onPetEntityInited = new SigDef.PetEntityInited(SigDef.dummy_handle_PetEntityInited);
		public SigDef.PetEntityInited emit_PetEntityInited {
			get {
				return _onPetEntityInited;
			}
		}

		/// <summary>
		/// Pet entity initialisation, separate from the NPC and monster initialisation channels in
		/// the other groups.
		/// </summary>
		public event SigDef.PetEntityInited slot_PetEntityInited {
			add {
				if (_onPetEntityInited == SigDef.dummy_handle_PetEntityInited) {
					_onPetEntityInited = value;
				} else {
					_onPetEntityInited += value;
				}
			}
			remove {
				_onPetEntityInited -= value;
				if (_onPetEntityInited == null) {
					_onPetEntityInited = SigDef.dummy_handle_PetEntityInited;
				}
			}
		}

		/// <summary>
		/// Resets all seven pet channels together. There is no per-channel reset, so clearing one
		/// signal alone means unsubscribing its handlers through the slot_ event.
		/// </summary>
		public void Clear() {
			_onEnterMountState = new SigDef.EnterMountState(SigDef.dummy_handle_EnterMountState);
			_onExitMountState = new SigDef.ExitMountState(SigDef.dummy_handle_ExitMountState);
			_onEnterSleepState = new SigDef.EnterSleepState(SigDef.dummy_handle_EnterSleepState);
			_onExitSleepState = new SigDef.ExitSleepState(SigDef.dummy_handle_ExitSleepState);
			_onInitSystemPet = new SigDef.InitSystemPet(SigDef.dummy_handle_InitSystemPet);
			_onPetCallBack = new SigDef.PetCallBack(SigDef.dummy_handle_PetCallBack);
			_onPetEntityInited = new SigDef.PetEntityInited(SigDef.dummy_handle_PetEntityInited);
		}
	}
}
