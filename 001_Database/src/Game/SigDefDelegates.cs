/*
 * Declares the call signature of every signal channel as a nested delegate type, each paired with
 * a static method of the same signature that ignores its arguments. Because each no-op matches its
 * delegate exactly, a method group conversion turns it into a valid, non-null instance of that
 * delegate, which can be invoked without a null check. These parameter lists are the whole
 * contract between emitter and listener: an emitter passes values of these types in this order. A
 * listener declares the same parameter types, though its parameter names may differ.
 */
namespace Game
{
    /// <summary>
    /// Generated: one delegate type for each signal channel of the *_SigGroup classes, and its
    /// default listener dummy_handle_*, which does nothing. A group holds the default until a real
    /// listener subscribes and puts it back when the last one leaves.
    /// </summary>
    public class SigDef
    {
        /// <summary>
        /// Every pair follows one pattern: the delegate fixes the signature, and dummy_handle_ plus
        /// the same name supplies a body with nothing in it. If a delegate's parameters change but
        /// its dummy's do not, or the reverse, the conversion fails to compile, so the two are
        /// always edited together.
        /// </summary>
        public delegate void AcceptTask(int taskID);
        /// <summary>
        /// Static, so a delegate built from it has no target object. Two delegates made from the
        /// same static method compare equal, so the default can be recognised or removed by value
        /// rather than by keeping the first instance.
        /// </summary>
        public static void dummy_handle_AcceptTask(int taskID) { }

        /// <summary>
        /// Both arguments are bytes, so each lies between 0 and 255. A caller holding an int must
        /// cast, and in the default unchecked context a cast of 256 arrives as 0 and 300 arrives as
        /// 44.
        /// </summary>
        public delegate void AddBagSlot(byte bagType, byte openNum);
        public static void dummy_handle_AddBagSlot(byte bagType, byte openNum) { }

        /// <summary>
        /// Carries a buff in one call: owner, a ulong uid, an int id, a float during and the
        /// isRotate flag. UpdateBuff has an identical parameter list, yet the two are separate
        /// delegate types, and one cannot be assigned where the other is expected without wrapping
        /// it in a lambda.
        /// </summary>
        public delegate void AddBuff(PelnoTra.Character owner, ulong uid, int id, float during, bool isRotate);
        public static void dummy_handle_AddBuff(PelnoTra.Character owner, ulong uid, int id, float during, bool isRotate) { }

        /// <summary>
        /// An enum parameter accepts any value of its underlying type, including values with no
        /// named member, so a listener cannot assume that type matches one of TFriendType's names.
        /// </summary>
        public delegate void AddFriend(ulong id, TFriendType type);
        public static void dummy_handle_AddFriend(ulong id, TFriendType type) { }

        public delegate void AddHangUpSkillSlot(byte slotIndex, PelnoTra.Character owner);
        public static void dummy_handle_AddHangUpSkillSlot(byte slotIndex, PelnoTra.Character owner) { }

        /// <summary>
        /// AddItem, RemoveItem, UpdateItem and UpdateAllItems pass no arguments, so their listeners
        /// are told only that the event fired and get no detail through the call.
        /// </summary>
        public delegate void AddItem();
        public static void dummy_handle_AddItem() { }

        public delegate void AddNewAcceptTask(int id);
        public static void dummy_handle_AddNewAcceptTask(int id) { }

        public delegate void AddNewCompleteTask(int id);
        public static void dummy_handle_AddNewCompleteTask(int id) { }

        /// <summary>
        /// Takes the character alone. A listener that needs a particular battle value gets it from
        /// that object; the signature hands over nothing else.
        /// </summary>
        public delegate void AllBattlePropInit(PelnoTra.Character character);
        public static void dummy_handle_AllBattlePropInit(PelnoTra.Character character) { }

        public delegate void AppBecomeActiveFromBackground();
        public static void dummy_handle_AppBecomeActiveFromBackground() { }

        /// <summary>
        /// The AttributeChange_ channels split one kind of event by value type: the float, int, str
        /// and UInt64 forms each carry a value of the type in their suffix, while _dou and _obj
        /// take no arguments.
        /// </summary>
        public delegate void AttributeChange_dou();
        public static void dummy_handle_AttributeChange_dou() { }

        public delegate void AttributeChange_float(PelnoTra.Character owner, RolebaseAttribute type, float value);
        public static void dummy_handle_AttributeChange_float(PelnoTra.Character owner, RolebaseAttribute type, float value) { }

        /// <summary>
        /// Only the int form adds the relativeValue flag, and it calls its first parameter
        /// character instead of owner. The parameter count differs from the float form, so a
        /// listener written for one cannot be converted to the other.
        /// </summary>
        public delegate void AttributeChange_int(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue);
        public static void dummy_handle_AttributeChange_int(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue) { }

        public delegate void AttributeChange_obj();
        public static void dummy_handle_AttributeChange_obj() { }

        /// <summary>
        /// A string argument can be null or empty, and nothing in the delegate type rules either
        /// case out.
        /// </summary>
        public delegate void AttributeChange_str(PelnoTra.Character owner, RolebaseAttribute type, string name);
        public static void dummy_handle_AttributeChange_str(PelnoTra.Character owner, RolebaseAttribute type, string name) { }

        /// <summary>
        /// ulong reaches 18446744073709551615. A listener that stores the value in a long with an
        /// unchecked cast sees anything above 9223372036854775807 turn negative.
        /// </summary>
        public delegate void AttributeChange_UInt64(PelnoTra.Character owner, RolebaseAttribute type, ulong value);
        public static void dummy_handle_AttributeChange_UInt64(PelnoTra.Character owner, RolebaseAttribute type, ulong value) { }

        public delegate void BagPrompt(byte type, bool isPrompt);
        public static void dummy_handle_BagPrompt(byte type, bool isPrompt) { }

        /// <summary>
        /// The three BanSkill channels and BanUseGoods take no arguments, so a listener cannot tell
        /// from the call alone which character or skill is meant.
        /// </summary>
        public delegate void BanSkillAll();
        public static void dummy_handle_BanSkillAll() { }

        public delegate void BanSkillMp();
        public static void dummy_handle_BanSkillMp() { }

        public delegate void BanSkillWeapon();
        public static void dummy_handle_BanSkillWeapon() { }

        public delegate void BanUseGoods();
        public static void dummy_handle_BanUseGoods() { }

        /// <summary>
        /// Shaped like AttributeChange_float but keyed by AllBattleProp instead of
        /// RolebaseAttribute. A value of one enum cannot be passed as the other without an explicit
        /// cast.
        /// </summary>
        public delegate void BattleProp(PelnoTra.Character character, AllBattleProp type, float value);
        public static void dummy_handle_BattleProp(PelnoTra.Character character, AllBattleProp type, float value) { }

        /// <summary>
        /// The list is passed as a reference, so every listener in a multicast call receives the
        /// same list object, and a change one listener makes is seen by those invoked after it. The
        /// type does not rule out a null list.
        /// </summary>
        public delegate void BeAttackPets(System.Collections.Generic.List<ulong> beAttackCodeList);
        public static void dummy_handle_BeAttackPets(System.Collections.Generic.List<ulong> beAttackCodeList) { }

        public delegate void CancelDisconnectedState();
        public static void dummy_handle_CancelDisconnectedState() { }

        /// <summary>
        /// CancelSkillWaitCD and SetSkillWaitCD share the signature of a uint skillId followed by
        /// the owner, so one listener method can be converted to either delegate.
        /// </summary>
        public delegate void CancelSkillWaitCD(uint skillId, PelnoTra.Character owner);
        public static void dummy_handle_CancelSkillWaitCD(uint skillId, PelnoTra.Character owner) { }

        public delegate void ChangeFashion();
        public static void dummy_handle_ChangeFashion() { }

        /// <summary>
        /// ChangeMap and CopyMapResult both take a single Database.Cfgmapsetting, so one void
        /// method taking that type fits both channels.
        /// </summary>
        public delegate void ChangeMap(Database.Cfgmapsetting map);
        public static void dummy_handle_ChangeMap(Database.Cfgmapsetting map) { }

        /// <summary>
        /// MountAndPet.MAPNode is the argument of several channels, including ChangePet,
        /// NoticeUpProps, NoticeSaveUpProps, OnUpdateOne, PetReborn and UpdateBattlePetProp. A
        /// change to that type affects the listeners of all of them.
        /// </summary>
        public delegate void ChangePet(MountAndPet.MAPNode to);
        public static void dummy_handle_ChangePet(MountAndPet.MAPNode to) { }

        /// <summary>
        /// ChangeSInkillSlotInfo, ChangeSPakillSlotInfo and ChangeTransformSkillSlotInfo share one
        /// six-argument list: a ulong code, then five uints named index, mark, oldIndex, oldID and
        /// skillID. Because five arguments share one type, swapping two of them in an emit call
        /// still compiles; named arguments at the call site catch such a swap.
        /// </summary>
        public delegate void ChangeSInkillSlotInfo(ulong code, uint index, uint mark, uint oldIndex, uint oldID, uint skillID);
        public static void dummy_handle_ChangeSInkillSlotInfo(ulong code, uint index, uint mark, uint oldIndex, uint oldID, uint skillID) { }

        public delegate void ChangeSPakillSlotInfo(ulong code, uint index, uint mark, uint oldIndex, uint oldID, uint skillID);
        public static void dummy_handle_ChangeSPakillSlotInfo(ulong code, uint index, uint mark, uint oldIndex, uint oldID, uint skillID) { }

        public delegate void ChangeTransformSkillSlotInfo(ulong code, uint index, uint mark, uint oldIndex, uint oldID, uint skillID);
        public static void dummy_handle_ChangeTransformSkillSlotInfo(ulong code, uint index, uint mark, uint oldIndex, uint oldID, uint skillID) { }

        public delegate void ClearCornerMark(int guideId);
        public static void dummy_handle_ClearCornerMark(int guideId) { }

        public delegate void ClearHateInfo();
        public static void dummy_handle_ClearHateInfo() { }

        /// <summary>
        /// The panel is identified only by its string name, so listeners match on exact text, and a
        /// difference in case is a different name.
        /// </summary>
        public delegate void ClosePanel(string panelName);
        public static void dummy_handle_ClosePanel(string panelName) { }

        public delegate void Command();
        public static void dummy_handle_Command() { }

        public delegate void CompleteTask(int taskid);
        public static void dummy_handle_CompleteTask(int taskid) { }

        public delegate void CopyMapResult(Database.Cfgmapsetting map);
        public static void dummy_handle_CopyMapResult(Database.Cfgmapsetting map) { }

        /// <summary>
        /// Both values are plain strings. Nothing in the signature checks that jsonEventData holds
        /// well-formed JSON, so a listener that parses it handles a parse failure itself.
        /// </summary>
        public delegate void Currency_Statistics(string eventId, string jsonEventData);
        public static void dummy_handle_Currency_Statistics(string eventId, string jsonEventData) { }

        public delegate void DeadResponse(PelnoTra.Player pl);
        public static void dummy_handle_DeadResponse(PelnoTra.Player pl) { }

        public delegate void DeleteBuff(PelnoTra.Character owner, ulong uid);
        public static void dummy_handle_DeleteBuff(PelnoTra.Character owner, ulong uid) { }

        public delegate void DelFriend(ulong id, TFriendType type);
        public static void dummy_handle_DelFriend(ulong id, TFriendType type) { }

        public delegate void DelHangUpSkillSlot(byte slotIndex, PelnoTra.Character owner);
        public static void dummy_handle_DelHangUpSkillSlot(byte slotIndex, PelnoTra.Character owner) { }

        /// <summary>
        /// Same first three parameters as AttributeChange_int, with a ushort reason in place of
        /// relativeValue. reason ranges from 0 to 65535.
        /// </summary>
        public delegate void DiamondChanged(PelnoTra.Character owner, RolebaseAttribute type, int value, ushort reason);
        public static void dummy_handle_DiamondChanged(PelnoTra.Character owner, RolebaseAttribute type, int value, ushort reason) { }

        public delegate void Disapear(ulong code);
        public static void dummy_handle_Disapear(ulong code) { }

        public delegate void EndPKProtectBuff();
        public static void dummy_handle_EndPKProtectBuff() { }

        public delegate void EnterMountState();
        public static void dummy_handle_EnterMountState() { }

        public delegate void EnterPlanesInstance();
        public static void dummy_handle_EnterPlanesInstance() { }

        /// <summary>
        /// EnterScene and ExitScene take the same single int. One listener method with the
        /// signature void(int) can be converted to either delegate type, each subscription being
        /// its own conversion.
        /// </summary>
        public delegate void EnterScene(int mapid);
        public static void dummy_handle_EnterScene(int mapid) { }

        public delegate void EnterSleepState(PelnoTra.Pet pet);
        public static void dummy_handle_EnterSleepState(PelnoTra.Pet pet) { }

        public delegate void EntityModelChanged();
        public static void dummy_handle_EntityModelChanged() { }

        /// <summary>
        /// Takes a PelroTo.Entity rather than one of the PelnoTra types used by the other entity
        /// channels, so a listener of this channel declares that parameter type.
        /// </summary>
        public delegate void EntityUninitialize(PelroTo.Entity entity);
        public static void dummy_handle_EntityUninitialize(PelroTo.Entity entity) { }

        public delegate void ExchangeFashion();
        public static void dummy_handle_ExchangeFashion() { }

        public delegate void ExchangeSkill(bool toSubtitude);
        public static void dummy_handle_ExchangeSkill(bool toSubtitude) { }

        public delegate void ExitGame();
        public static void dummy_handle_ExitGame() { }

        public delegate void ExitMountState();
        public static void dummy_handle_ExitMountState() { }

        public delegate void ExitScene(int mapid);
        public static void dummy_handle_ExitScene(int mapid) { }

        public delegate void ExitSleepState(PelnoTra.Pet pet);
        public static void dummy_handle_ExitSleepState(PelnoTra.Pet pet) { }

        /// <summary>
        /// Identified by an int alone. Any int, including zero or a negative value, is accepted by
        /// the type.
        /// </summary>
        public delegate void FunctionOpen(int functionid);
        public static void dummy_handle_FunctionOpen(int functionid) { }

        public delegate void GetNewModel(ushort shapeId);
        public static void dummy_handle_GetNewModel(ushort shapeId) { }

        public delegate void GetPKProtectBuff();
        public static void dummy_handle_GetPKProtectBuff() { }

        public delegate void GoodsDelete(ulong uid);
        public static void dummy_handle_GoodsDelete(ulong uid) { }

        /// <summary>
        /// GoodsUpdateAll names a whole bag by its byte type, while GoodsUpdateOne adds a byte
        /// sortId to reach one entry. Both are bytes, so passing them in the wrong order still
        /// compiles.
        /// </summary>
        public delegate void GoodsUpdateAll(byte bagType);
        public static void dummy_handle_GoodsUpdateAll(byte bagType) { }

        public delegate void GoodsUpdateOne(byte bagType, byte sortId);
        public static void dummy_handle_GoodsUpdateOne(byte bagType, byte sortId) { }

        public delegate void GuildGrabMap();
        public static void dummy_handle_GuildGrabMap() { }

        public delegate void HangUpModelChange(PelnoTra.Character owner);
        public static void dummy_handle_HangUpModelChange(PelnoTra.Character owner) { }

        /// <summary>
        /// The heartbeat channels take no arguments. A listener that needs a time or count supplies
        /// it itself.
        /// </summary>
        public delegate void HeartBeatReceived();
        public static void dummy_handle_HeartBeatReceived() { }

        public delegate void HeartBeatSent();
        public static void dummy_handle_HeartBeatSent() { }

        public delegate void HightestScoreChanged(int id, int score);
        public static void dummy_handle_HightestScoreChanged(int id, int score) { }

        public delegate void InfoChanged();
        public static void dummy_handle_InfoChanged() { }

        public delegate void InitiativeHangUpSkillSlot(PelnoTra.Character owner);
        public static void dummy_handle_InitiativeHangUpSkillSlot(PelnoTra.Character owner) { }

        /// <summary>
        /// The three Init...SkillSlotInfo channels take only the ulong code, the same first
        /// argument the Change...SkillSlotInfo channels carry.
        /// </summary>
        public delegate void InitInitiativeSkillSlotInfo(ulong code);
        public static void dummy_handle_InitInitiativeSkillSlotInfo(ulong code) { }

        public delegate void InitPassiveSkillSlotInfo(ulong code);
        public static void dummy_handle_InitPassiveSkillSlotInfo(ulong code) { }

        public delegate void InitSystemPet(PelnoTra.Pet pet);
        public static void dummy_handle_InitSystemPet(PelnoTra.Pet pet) { }

        public delegate void InitTransformSkillSlotInfo(ulong code);
        public static void dummy_handle_InitTransformSkillSlotInfo(ulong code) { }

        /// <summary>
        /// Carries both the previous and the new value, so a listener needs no stored state to see
        /// the change: moving from 1 to 3 delivers preType 1 and nowType 3.
        /// </summary>
        public delegate void InputPriorityChange(int preType, int nowType);
        public static void dummy_handle_InputPriorityChange(int preType, int nowType) { }

        public delegate void ItemCD(byte bagType, ushort itemType);
        public static void dummy_handle_ItemCD(byte bagType, ushort itemType) { }

        public delegate void LeaveWorldState(PelnoTra.Scene mainScene);
        public static void dummy_handle_LeaveWorldState(PelnoTra.Scene mainScene) { }

        /// <summary>
        /// A list of bytes passed by reference, so each element lies from 0 to 255 and the list
        /// object is shared by all listeners of one emit.
        /// </summary>
        public delegate void LevelReward(System.Collections.Generic.List<byte> ary);
        public static void dummy_handle_LevelReward(System.Collections.Generic.List<byte> ary) { }

        public delegate void LevelUpTo(int level);
        public static void dummy_handle_LevelUpTo(int level) { }

        public delegate void LPersistentData_Cleared();
        public static void dummy_handle_LPersistentData_Cleared() { }

        public delegate void MemoryWarning();
        public static void dummy_handle_MemoryWarning() { }

        public delegate void MergeFail();
        public static void dummy_handle_MergeFail() { }

        public delegate void MergeResult();
        public static void dummy_handle_MergeResult() { }

        public delegate void MissionCompleted();
        public static void dummy_handle_MissionCompleted() { }

        public delegate void ModelChanged(ushort shapeId);
        public static void dummy_handle_ModelChanged(ushort shapeId) { }

        public delegate void MonsterEntityInited(PelnoTra.Monster monster);
        public static void dummy_handle_MonsterEntityInited(PelnoTra.Monster monster) { }

        /// <summary>
        /// Network.SocketClient.Status is an enum nested in SocketClient, so listeners refer to it
        /// through the outer type name.
        /// </summary>
        public delegate void NetConditionChanged(Network.SocketClient.Status condition);
        public static void dummy_handle_NetConditionChanged(Network.SocketClient.Status condition) { }

        public delegate void NewTaskAccepted();
        public static void dummy_handle_NewTaskAccepted() { }

        public delegate void NoSelect();
        public static void dummy_handle_NoSelect() { }

        /// <summary>
        /// This and the other channels typed with Network.Messages classes hand listeners the
        /// message object itself. Those listeners depend on that message's members, and a change to
        /// the message type reaches all of them.
        /// </summary>
        public delegate void NoticeBattleReport(System.Collections.Generic.List<Network.Messages.PvpBattleReportInfo> ary);
        public static void dummy_handle_NoticeBattleReport(System.Collections.Generic.List<Network.Messages.PvpBattleReportInfo> ary) { }

        public delegate void NoticeBuyPower(Network.Messages.GS2U_BuyPowerInfo msg);
        public static void dummy_handle_NoticeBuyPower(Network.Messages.GS2U_BuyPowerInfo msg) { }

        /// <summary>
        /// NoticeCityList delivers a list of MountAndPet.CityInfo, and NoticeCityOne a single entry
        /// of the same type. A listener can route both through one routine that handles a CityInfo.
        /// </summary>
        public delegate void NoticeCityList(System.Collections.Generic.List<MountAndPet.CityInfo> ary);
        public static void dummy_handle_NoticeCityList(System.Collections.Generic.List<MountAndPet.CityInfo> ary) { }

        public delegate void NoticeCityOne(MountAndPet.CityInfo info);
        public static void dummy_handle_NoticeCityOne(MountAndPet.CityInfo info) { }

        public delegate void NoticePosition();
        public static void dummy_handle_NoticePosition() { }

        public delegate void NoticeSackNum(int num);
        public static void dummy_handle_NoticeSackNum(int num) { }

        public delegate void NoticeSaveUpProps(MountAndPet.MAPNode data);
        public static void dummy_handle_NoticeSaveUpProps(MountAndPet.MAPNode data) { }

        public delegate void NoticeUpProps(MountAndPet.MAPNode data);
        public static void dummy_handle_NoticeUpProps(MountAndPet.MAPNode data) { }

        public delegate void NPCEntityInited(PelnoTra.Npc npc);
        public static void dummy_handle_NPCEntityInited(PelnoTra.Npc npc) { }

        /// <summary>
        /// The ulong code and int id are both plain numbers with no check on their range. Nothing
        /// in the type prevents passing them in swapped order if a caller casts.
        /// </summary>
        public delegate void NPCTalk(ulong code, int id);
        public static void dummy_handle_NPCTalk(ulong code, int id) { }

        public delegate void OnActStateChanged(int id, bool isOpen);
        public static void dummy_handle_OnActStateChanged(int id, bool isOpen) { }

        public delegate void OnForceChanged();
        public static void dummy_handle_OnForceChanged() { }

        public delegate void OnFriendInfoChanged(ulong friendid);
        public static void dummy_handle_OnFriendInfoChanged(ulong friendid) { }

        public delegate void OnFriendOffline(ulong id);
        public static void dummy_handle_OnFriendOffline(ulong id) { }

        public delegate void OnFriendOnline(ulong id);
        public static void dummy_handle_OnFriendOnline(ulong id) { }

        public delegate void OnlineReward();
        public static void dummy_handle_OnlineReward() { }

        public delegate void OnRecvActivity(int type);
        public static void dummy_handle_OnRecvActivity(int type) { }

        /// <summary>
        /// Several OnRecv channels carry a message object, while OnRecvLastResult and
        /// OnRecvQuestion carry none, so their listeners get no data through the call.
        /// </summary>
        public delegate void OnRecvAnswerInfo(Network.Messages.GS2U_PlayerAnswerInfo msg);
        public static void dummy_handle_OnRecvAnswerInfo(Network.Messages.GS2U_PlayerAnswerInfo msg) { }

        public delegate void OnRecvAnswerResult(Network.Messages.GS2U_PlayerAnswerResult msg);
        public static void dummy_handle_OnRecvAnswerResult(Network.Messages.GS2U_PlayerAnswerResult msg) { }

        public delegate void OnRecvGetRewardAck(int type, int id);
        public static void dummy_handle_OnRecvGetRewardAck(int type, int id) { }

        public delegate void OnRecvLastResult();
        public static void dummy_handle_OnRecvLastResult() { }

        public delegate void OnRecvQuestion();
        public static void dummy_handle_OnRecvQuestion() { }

        /// <summary>
        /// Rank type is a byte and playerID a ulong, so the two rank channels cannot share one
        /// listener method.
        /// </summary>
        public delegate void OnRecvRankInfo(byte type);
        public static void dummy_handle_OnRecvRankInfo(byte type) { }

        public delegate void OnRecvRankProp(ulong playerID);
        public static void dummy_handle_OnRecvRankProp(ulong playerID) { }

        public delegate void OnSlashSucc();
        public static void dummy_handle_OnSlashSucc() { }

        /// <summary>
        /// Vector2 is a struct, so each listener receives its own copy of startPos and endPos, and
        /// changes to them stay local to that listener.
        /// </summary>
        public delegate void OnSlashSuccExpert(UnityEngine.Vector2 startPos, UnityEngine.Vector2 endPos);
        public static void dummy_handle_OnSlashSuccExpert(UnityEngine.Vector2 startPos, UnityEngine.Vector2 endPos) { }

        public delegate void OnUpdateOne(MountAndPet.MAPNode info);
        public static void dummy_handle_OnUpdateOne(MountAndPet.MAPNode info) { }

        /// <summary>
        /// petId and skillId are ushorts, ranging from 0 to 65535. A caller holding an int must
        /// cast, and values above 65535 wrap.
        /// </summary>
        public delegate void OnUpdateSkill(ushort petId, ushort skillId, bool isAdd);
        public static void dummy_handle_OnUpdateSkill(ushort petId, ushort skillId, bool isAdd) { }

        public delegate void OpenLoadingPanel();
        public static void dummy_handle_OpenLoadingPanel() { }

        /// <summary>
        /// The slot is addressed by a SkillTypeMark, a byte index and the owner. Any byte value
        /// from 0 to 255 is accepted as slotIndex.
        /// </summary>
        public delegate void OpenSkillSlot(SkillTypeMark type, byte slotIndex, PelnoTra.Character owner);
        public static void dummy_handle_OpenSkillSlot(SkillTypeMark type, byte slotIndex, PelnoTra.Character owner) { }

        public delegate void OpTradeResult(Network.Messages.GS2U_OpTradeResult msg);
        public static void dummy_handle_OpTradeResult(Network.Messages.GS2U_OpTradeResult msg) { }

        public delegate void PetBattleOver();
        public static void dummy_handle_PetBattleOver() { }

        public delegate void PetBattleSceneQuit();
        public static void dummy_handle_PetBattleSceneQuit() { }

        /// <summary>
        /// Both battle-round channels pass their list by reference: PetBattleSequence holds
        /// RoundBattleSequence items and PetBeAttack holds RoundBattleResultHp items.
        /// </summary>
        public delegate void PetBattleSequence(System.Collections.Generic.List<RoundBattleSequence> petDataList);
        public static void dummy_handle_PetBattleSequence(System.Collections.Generic.List<RoundBattleSequence> petDataList) { }

        /// <summary>
        /// A signed int, so zero and negative counts are representable; the signature does not rule
        /// them out.
        /// </summary>
        public delegate void PetBattleTurn(int leftTurn);
        public static void dummy_handle_PetBattleTurn(int leftTurn) { }

        public delegate void PetBeAttack(System.Collections.Generic.List<RoundBattleResultHp> petResultList);
        public static void dummy_handle_PetBeAttack(System.Collections.Generic.List<RoundBattleResultHp> petResultList) { }

        public delegate void PetCallBack();
        public static void dummy_handle_PetCallBack() { }

        public delegate void PetEntityInited(PelnoTra.Pet pet);
        public static void dummy_handle_PetEntityInited(PelnoTra.Pet pet) { }

        /// <summary>
        /// PetMove and PetUseSkill both begin with a ulong ownerCode, but PetUseSkill adds an int
        /// skillId, so their delegates are not interchangeable.
        /// </summary>
        public delegate void PetMove(ulong ownerCode);
        public static void dummy_handle_PetMove(ulong ownerCode) { }

        public delegate void PetReborn(MountAndPet.MAPNode info);
        public static void dummy_handle_PetReborn(MountAndPet.MAPNode info) { }

        public delegate void PetSpirite();
        public static void dummy_handle_PetSpirite() { }

        public delegate void PetStateChanged();
        public static void dummy_handle_PetStateChanged() { }

        public delegate void PetStrAck(int index);
        public static void dummy_handle_PetStrAck(int index) { }

        public delegate void PetUseSkill(ulong ownerCode, int skillId);
        public static void dummy_handle_PetUseSkill(ulong ownerCode, int skillId) { }

        public delegate void PlayerDead();
        public static void dummy_handle_PlayerDead() { }

        /// <summary>
        /// PlayerDead takes no arguments, while PlayerDead_NoEntity carries a GS2U_DeadToTeam
        /// message. A listener that needs both forms subscribes to both channels.
        /// </summary>
        public delegate void PlayerDead_NoEntity(Network.Messages.GS2U_DeadToTeam msg);
        public static void dummy_handle_PlayerDead_NoEntity(Network.Messages.GS2U_DeadToTeam msg) { }

        public delegate void PlayerDead_TalkingData(string eventId, string jsonEventData);
        public static void dummy_handle_PlayerDead_TalkingData(string eventId, string jsonEventData) { }

        public delegate void PlayerEntityInited(PelnoTra.Player player);
        public static void dummy_handle_PlayerEntityInited(PelnoTra.Player player) { }

        /// <summary>
        /// The list is shared by reference, but its elements are Vector2 structs, so reading one
        /// yields a copy, and changing that copy does not change the list.
        /// </summary>
        public delegate void PlayerMoveToWayPointInfo(ulong code, System.Collections.Generic.List<UnityEngine.Vector2> ptlist);
        public static void dummy_handle_PlayerMoveToWayPointInfo(ulong code, System.Collections.Generic.List<UnityEngine.Vector2> ptlist) { }

        /// <summary>
        /// Pairs a TMenuType with a flag, the same shape as BagPrompt, which uses a byte instead of
        /// the enum.
        /// </summary>
        public delegate void PlayerPrompt(TMenuType type, bool isPrompt);
        public static void dummy_handle_PlayerPrompt(TMenuType type, bool isPrompt) { }

        public delegate void PlayerRevived(PelnoTra.Player player);
        public static void dummy_handle_PlayerRevived(PelnoTra.Player player) { }

        /// <summary>
        /// PlayerRevived takes a PelnoTra.Player, while its _NoEntity form takes a
        /// GS2U_BroadcastTeamRevive message.
        /// </summary>
        public delegate void PlayerRevived_NoEntity(Network.Messages.GS2U_BroadcastTeamRevive msg);
        public static void dummy_handle_PlayerRevived_NoEntity(Network.Messages.GS2U_BroadcastTeamRevive msg) { }

        public delegate void PlayerTargetChanged(ulong targetCode);
        public static void dummy_handle_PlayerTargetChanged(ulong targetCode) { }

        public delegate void PlaySound(string sound);
        public static void dummy_handle_PlaySound(string sound) { }

        /// <summary>
        /// The skill id is a uint, so it is never negative, and an int id must be cast before the
        /// emit.
        /// </summary>
        public delegate void PreLoadSkill(uint skillId);
        public static void dummy_handle_PreLoadSkill(uint skillId) { }

        public delegate void PrepareEnterCopy(int time);
        public static void dummy_handle_PrepareEnterCopy(int time) { }

        /// <summary>
        /// ProcessChanged and ProgressChanged differ by two letters and by signature. A void(float)
        /// method converts only to ProcessChanged, and subscribing it to the other fails to
        /// compile.
        /// </summary>
        public delegate void ProcessChanged(float value);
        public static void dummy_handle_ProcessChanged(float value) { }

        public delegate void ProgressChanged();
        public static void dummy_handle_ProgressChanged() { }

        /// <summary>
        /// QueryTradeInfo and QueryTradeList carry different message types, GS2U_QueryTradeInfo and
        /// GS2U_QueryTrade, so each channel needs its own listener method.
        /// </summary>
        public delegate void QueryTradeInfo(Network.Messages.GS2U_QueryTradeInfo msg);
        public static void dummy_handle_QueryTradeInfo(Network.Messages.GS2U_QueryTradeInfo msg) { }

        public delegate void QueryTradeList(Network.Messages.GS2U_QueryTrade msg);
        public static void dummy_handle_QueryTradeList(Network.Messages.GS2U_QueryTrade msg) { }

        public delegate void QuitToLogin();
        public static void dummy_handle_QuitToLogin() { }

        public delegate void RecvPetSkillCast(Network.Messages.GS2U_PetSkillCastResult msg);
        public static void dummy_handle_RecvPetSkillCast(Network.Messages.GS2U_PetSkillCastResult msg) { }

        public delegate void RecvPetSkillReplace(Network.Messages.PetSkillReplace msg);
        public static void dummy_handle_RecvPetSkillReplace(Network.Messages.PetSkillReplace msg) { }

        public delegate void RecvSettingInfo();
        public static void dummy_handle_RecvSettingInfo() { }

        /// <summary>
        /// RecvSettingInfo takes nothing, while RecvSettingInfoEX carries a
        /// GameSettingData.GameSettingType, an enum nested in GameSettingData.
        /// </summary>
        public delegate void RecvSettingInfoEX(GameSettingData.GameSettingType type);
        public static void dummy_handle_RecvSettingInfoEX(GameSettingData.GameSettingType type) { }

        public delegate void RefindRes(System.Collections.Generic.List<Network.Messages.RefindResInfo> ary);
        public static void dummy_handle_RefindRes(System.Collections.Generic.List<Network.Messages.RefindResInfo> ary) { }

        public delegate void RemoveItem();
        public static void dummy_handle_RemoveItem() { }

        public delegate void RequestChangeMap(string name);
        public static void dummy_handle_RequestChangeMap(string name) { }

        public delegate void RequestEnterWorld();
        public static void dummy_handle_RequestEnterWorld() { }

        /// <summary>
        /// The second parameter is a type nested in PelnoTra.Character, so a listener names it as
        /// Character.DeadInfo.
        /// </summary>
        public delegate void RoleDead(PelnoTra.Character character, PelnoTra.Character.DeadInfo deadMsg);
        public static void dummy_handle_RoleDead(PelnoTra.Character character, PelnoTra.Character.DeadInfo deadMsg) { }

        public delegate void SampleTeamApplySuccess();
        public static void dummy_handle_SampleTeamApplySuccess() { }

        public delegate void SetCD(ulong code, int id);
        public static void dummy_handle_SetCD(ulong code, int id) { }

        public delegate void SetSkillWaitCD(uint skillId, PelnoTra.Character owner);
        public static void dummy_handle_SetSkillWaitCD(uint skillId, PelnoTra.Character owner) { }

        public delegate void SkillCDUpdate();
        public static void dummy_handle_SkillCDUpdate() { }

        /// <summary>
        /// All three values are unsigned: a ulong code, then uint skillID and uint playerLevel.
        /// </summary>
        public delegate void SkillInfo(ulong code, uint skillID, uint playerLevel);
        public static void dummy_handle_SkillInfo(ulong code, uint skillID, uint playerLevel) { }

        public delegate void SkillInfoList(PelnoTra.Character owner);
        public static void dummy_handle_SkillInfoList(PelnoTra.Character owner) { }

        public delegate void SkillSaveNumberChange(uint skillId, PelnoTra.Character owner);
        public static void dummy_handle_SkillSaveNumberChange(uint skillId, PelnoTra.Character owner) { }

        /// <summary>
        /// SynCatalog, SynStandSort and the other list channels share their list object across all
        /// listeners of one emit, as with the other list parameters here.
        /// </summary>
        public delegate void SynCatalog(System.Collections.Generic.List<MountAndPet.CatalogInfo> ary);
        public static void dummy_handle_SynCatalog(System.Collections.Generic.List<MountAndPet.CatalogInfo> ary) { }

        public delegate void SyncTaskWithServer(int id);
        public static void dummy_handle_SyncTaskWithServer(int id) { }

        public delegate void SynPower(int power);
        public static void dummy_handle_SynPower(int power) { }

        /// <summary>
        /// The level is a byte, so it runs from 0 to 255, a narrower range than the int in
        /// LevelUpTo.
        /// </summary>
        public delegate void SynRewardLevel(byte level);
        public static void dummy_handle_SynRewardLevel(byte level) { }

        public delegate void SynStandSort(System.Collections.Generic.List<ushort> ary);
        public static void dummy_handle_SynStandSort(System.Collections.Generic.List<ushort> ary) { }

        /// <summary>
        /// Both team channels pass a TeamManager.TeamInfo. Only TeamMemberChanged adds a ulong
        /// whoChanged, so the two cannot share a listener method.
        /// </summary>
        public delegate void TeamMemberChanged(TeamManager.TeamInfo data, ulong whoChanged);
        public static void dummy_handle_TeamMemberChanged(TeamManager.TeamInfo data, ulong whoChanged) { }

        public delegate void TeamMemberPosChanged(TeamManager.TeamInfo data);
        public static void dummy_handle_TeamMemberPosChanged(TeamManager.TeamInfo data) { }

        /// <summary>
        /// The two values differ in sign: hashCode may be any int, including a negative one, while
        /// time is a ulong and never below zero.
        /// </summary>
        public delegate void TimeInterval(int hashCode, ulong time);
        public static void dummy_handle_TimeInterval(int hashCode, ulong time) { }

        public delegate void TransformInfoChanged();
        public static void dummy_handle_TransformInfoChanged() { }

        public delegate void TransformLevelChanged();
        public static void dummy_handle_TransformLevelChanged() { }

        public delegate void UpdateAcceptTask();
        public static void dummy_handle_UpdateAcceptTask() { }

        public delegate void UpdateAllItems();
        public static void dummy_handle_UpdateAllItems() { }

        public delegate void UpdateBattlePetProp(MountAndPet.MAPNode petNode);
        public static void dummy_handle_UpdateBattlePetProp(MountAndPet.MAPNode petNode) { }

        /// <summary>
        /// Identical in parameters to AddBuff. Any listener method that fits one fits the other,
        /// but each subscription is a separate conversion to its own delegate type.
        /// </summary>
        public delegate void UpdateBuff(PelnoTra.Character owner, ulong uid, int id, float during, bool isRotate);
        public static void dummy_handle_UpdateBuff(PelnoTra.Character owner, ulong uid, int id, float during, bool isRotate) { }

        public delegate void UpdateFashion();
        public static void dummy_handle_UpdateFashion() { }

        public delegate void UpdateHateInfo();
        public static void dummy_handle_UpdateHateInfo() { }

        public delegate void UpdateItem();
        public static void dummy_handle_UpdateItem() { }

        public delegate void UpdateSlotOne();
        public static void dummy_handle_UpdateSlotOne() { }

        /// <summary>
        /// Like every channel here with no parameters, its delegate accepts any void method with no
        /// parameters, whether static, instance or a lambda such as () =&gt; {}.
        /// </summary>
        public delegate void WindowChanged();
        public static void dummy_handle_WindowChanged() { }
    }
}
