/*
 * Six signal groups, one per feature area, each hold a set of delegate fields. The fields start
 * out as matching `SigDef.dummy_handle_*` delegates. Listeners attach through the `slot_*` events
 * and the publisher invokes the delegate read from the matching `emit_*` property. The custom add
 * and remove accessors swap the dummy out on the first subscription and put it back when the last
 * handler is removed. As a result, the field holds the dummy rather than null after an unsubscribe
 * or a `Clear`. Every group follows the same field, event and property pattern, plus a `Clear`
 * that resets the whole group at once.
 */
namespace Game
{
  /// <summary>
  /// Groups the signals for this area. There are 23 triples (field, `slot_` event, `emit_` getter),
  /// and each triple stands alone; no triple touches another's field.
  /// </summary>
  public class MountAndPet_SigGroup
  {

    /// <summary>
    /// Backing delegate for this signal. It starts as the dummy handler, so `emit_OnUpdateOne` can
    /// be invoked before anyone subscribes.
    /// </summary>
    private SigDef.OnUpdateOne _onOnUpdateOne = SigDef.dummy_handle_OnUpdateOne;
    /// <summary>
    /// Adding compares the field with the dummy using delegate equality, which matches on target
    /// and method, so the dummy is replaced rather than combined. Trace: field D, add A gives A,
    /// add B gives A+B, remove A gives B, remove B gives null and is reset to D. Adding the same
    /// handler twice puts it in the list twice, and each `-=` takes out one occurrence.
    /// </summary>
    public event SigDef.OnUpdateOne slot_OnUpdateOne { add { if (_onOnUpdateOne == SigDef.dummy_handle_OnUpdateOne) { _onOnUpdateOne = value; } else _onOnUpdateOne += value; } remove { _onOnUpdateOne -= value; if (_onOnUpdateOne == null) _onOnUpdateOne = SigDef.dummy_handle_OnUpdateOne; } }
    /// <summary>
    /// Returns the delegate stored right now. Delegates are immutable, so a handler added or
    /// removed while a returned value is being invoked does not change that invocation.
    /// </summary>
    public SigDef.OnUpdateOne emit_OnUpdateOne { get { return _onOnUpdateOne; } }
    /// <summary>
    /// Same pattern as `OnUpdateOne`: it holds the dummy until the first handler is added through
    /// `slot_ChangePet`.
    /// </summary>
    private SigDef.ChangePet _onChangePet = SigDef.dummy_handle_ChangePet;
    public event SigDef.ChangePet slot_ChangePet { add { if (_onChangePet == SigDef.dummy_handle_ChangePet) { _onChangePet = value; } else _onChangePet += value; } remove { _onChangePet -= value; if (_onChangePet == null) _onChangePet = SigDef.dummy_handle_ChangePet; } }
    public SigDef.ChangePet emit_ChangePet { get { return _onChangePet; } }
    private SigDef.OnUpdateSkill _onOnUpdateSkill = SigDef.dummy_handle_OnUpdateSkill;
    public event SigDef.OnUpdateSkill slot_OnUpdateSkill { add { if (_onOnUpdateSkill == SigDef.dummy_handle_OnUpdateSkill) { _onOnUpdateSkill = value; } else _onOnUpdateSkill += value; } remove { _onOnUpdateSkill -= value; if (_onOnUpdateSkill == null) _onOnUpdateSkill = SigDef.dummy_handle_OnUpdateSkill; } }
    public SigDef.OnUpdateSkill emit_OnUpdateSkill { get { return _onOnUpdateSkill; } }
    /// <summary>
    /// Same pattern as `OnUpdateOne`. Changes to this field do not touch any other signal in the
    /// group.
    /// </summary>
    private SigDef.RecvPetSkillCast _onRecvPetSkillCast = SigDef.dummy_handle_RecvPetSkillCast;
    public event SigDef.RecvPetSkillCast slot_RecvPetSkillCast { add { if (_onRecvPetSkillCast == SigDef.dummy_handle_RecvPetSkillCast) { _onRecvPetSkillCast = value; } else _onRecvPetSkillCast += value; } remove { _onRecvPetSkillCast -= value; if (_onRecvPetSkillCast == null) _onRecvPetSkillCast = SigDef.dummy_handle_RecvPetSkillCast; } }
    public SigDef.RecvPetSkillCast emit_RecvPetSkillCast { get { return _onRecvPetSkillCast; } }
    private SigDef.RecvPetSkillReplace _onRecvPetSkillReplace = SigDef.dummy_handle_RecvPetSkillReplace;
    public event SigDef.RecvPetSkillReplace slot_RecvPetSkillReplace { add { if (_onRecvPetSkillReplace == SigDef.dummy_handle_RecvPetSkillReplace) { _onRecvPetSkillReplace = value; } else _onRecvPetSkillReplace += value; } remove { _onRecvPetSkillReplace -= value; if (_onRecvPetSkillReplace == null) _onRecvPetSkillReplace = SigDef.dummy_handle_RecvPetSkillReplace; } }
    public SigDef.RecvPetSkillReplace emit_RecvPetSkillReplace { get { return _onRecvPetSkillReplace; } }
    /// <summary>
    /// Same pattern as `OnUpdateOne`: a field that starts as its dummy, a `slot_` event with the
    /// dummy-swap accessors, and an `emit_` getter.
    /// </summary>
    private SigDef.UpdateBattlePetProp _onUpdateBattlePetProp = SigDef.dummy_handle_UpdateBattlePetProp;
    public event SigDef.UpdateBattlePetProp slot_UpdateBattlePetProp { add { if (_onUpdateBattlePetProp == SigDef.dummy_handle_UpdateBattlePetProp) { _onUpdateBattlePetProp = value; } else _onUpdateBattlePetProp += value; } remove { _onUpdateBattlePetProp -= value; if (_onUpdateBattlePetProp == null) _onUpdateBattlePetProp = SigDef.dummy_handle_UpdateBattlePetProp; } }
    public SigDef.UpdateBattlePetProp emit_UpdateBattlePetProp { get { return _onUpdateBattlePetProp; } }
    /// <summary>
    /// Same pattern as `OnUpdateOne`: a field that starts as its dummy, a `slot_` event with the
    /// dummy-swap accessors, and an `emit_` getter.
    /// </summary>
    private SigDef.OnForceChanged _onOnForceChanged = SigDef.dummy_handle_OnForceChanged;
    public event SigDef.OnForceChanged slot_OnForceChanged { add { if (_onOnForceChanged == SigDef.dummy_handle_OnForceChanged) { _onOnForceChanged = value; } else _onOnForceChanged += value; } remove { _onOnForceChanged -= value; if (_onOnForceChanged == null) _onOnForceChanged = SigDef.dummy_handle_OnForceChanged; } }
    public SigDef.OnForceChanged emit_OnForceChanged { get { return _onOnForceChanged; } }
    private SigDef.PetStrAck _onPetStrAck = SigDef.dummy_handle_PetStrAck;
    public event SigDef.PetStrAck slot_PetStrAck { add { if (_onPetStrAck == SigDef.dummy_handle_PetStrAck) { _onPetStrAck = value; } else _onPetStrAck += value; } remove { _onPetStrAck -= value; if (_onPetStrAck == null) _onPetStrAck = SigDef.dummy_handle_PetStrAck; } }
    public SigDef.PetStrAck emit_PetStrAck { get { return _onPetStrAck; } }
    /// <summary>
    /// Same pattern as `OnUpdateOne`: a field that starts as its dummy, a `slot_` event with the
    /// dummy-swap accessors, and an `emit_` getter.
    /// </summary>
    private SigDef.PetStateChanged _onPetStateChanged = SigDef.dummy_handle_PetStateChanged;
    public event SigDef.PetStateChanged slot_PetStateChanged { add { if (_onPetStateChanged == SigDef.dummy_handle_PetStateChanged) { _onPetStateChanged = value; } else _onPetStateChanged += value; } remove { _onPetStateChanged -= value; if (_onPetStateChanged == null) _onPetStateChanged = SigDef.dummy_handle_PetStateChanged; } }
    public SigDef.PetStateChanged emit_PetStateChanged { get { return _onPetStateChanged; } }
    private SigDef.PetReborn _onPetReborn = SigDef.dummy_handle_PetReborn;
    public event SigDef.PetReborn slot_PetReborn { add { if (_onPetReborn == SigDef.dummy_handle_PetReborn) { _onPetReborn = value; } else _onPetReborn += value; } remove { _onPetReborn -= value; if (_onPetReborn == null) _onPetReborn = SigDef.dummy_handle_PetReborn; } }
    public SigDef.PetReborn emit_PetReborn { get { return _onPetReborn; } }
    /// <summary>
    /// Same pattern as `OnUpdateOne`: a field that starts as its dummy, a `slot_` event with the
    /// dummy-swap accessors, and an `emit_` getter.
    /// </summary>
    private SigDef.SynCatalog _onSynCatalog = SigDef.dummy_handle_SynCatalog;
    /// <summary>
    /// Removing a handler that was never added leaves the list unchanged, so a field that holds
    /// only the dummy keeps the dummy.
    /// </summary>
    public event SigDef.SynCatalog slot_SynCatalog { add { if (_onSynCatalog == SigDef.dummy_handle_SynCatalog) { _onSynCatalog = value; } else _onSynCatalog += value; } remove { _onSynCatalog -= value; if (_onSynCatalog == null) _onSynCatalog = SigDef.dummy_handle_SynCatalog; } }
    public SigDef.SynCatalog emit_SynCatalog { get { return _onSynCatalog; } }
    private SigDef.SynRewardLevel _onSynRewardLevel = SigDef.dummy_handle_SynRewardLevel;
    public event SigDef.SynRewardLevel slot_SynRewardLevel { add { if (_onSynRewardLevel == SigDef.dummy_handle_SynRewardLevel) { _onSynRewardLevel = value; } else _onSynRewardLevel += value; } remove { _onSynRewardLevel -= value; if (_onSynRewardLevel == null) _onSynRewardLevel = SigDef.dummy_handle_SynRewardLevel; } }
    public SigDef.SynRewardLevel emit_SynRewardLevel { get { return _onSynRewardLevel; } }
    private SigDef.SynStandSort _onSynStandSort = SigDef.dummy_handle_SynStandSort;
    public event SigDef.SynStandSort slot_SynStandSort { add { if (_onSynStandSort == SigDef.dummy_handle_SynStandSort) { _onSynStandSort = value; } else _onSynStandSort += value; } remove { _onSynStandSort -= value; if (_onSynStandSort == null) _onSynStandSort = SigDef.dummy_handle_SynStandSort; } }
    public SigDef.SynStandSort emit_SynStandSort { get { return _onSynStandSort; } }
    private SigDef.SynPower _onSynPower = SigDef.dummy_handle_SynPower;
    public event SigDef.SynPower slot_SynPower { add { if (_onSynPower == SigDef.dummy_handle_SynPower) { _onSynPower = value; } else _onSynPower += value; } remove { _onSynPower -= value; if (_onSynPower == null) _onSynPower = SigDef.dummy_handle_SynPower; } }
    public SigDef.SynPower emit_SynPower { get { return _onSynPower; } }
    /// <summary>
    /// Same pattern as `OnUpdateOne`: a field that starts as its dummy, a `slot_` event with the
    /// dummy-swap accessors, and an `emit_` getter.
    /// </summary>
    private SigDef.NoticeBuyPower _onNoticeBuyPower = SigDef.dummy_handle_NoticeBuyPower;
    public event SigDef.NoticeBuyPower slot_NoticeBuyPower { add { if (_onNoticeBuyPower == SigDef.dummy_handle_NoticeBuyPower) { _onNoticeBuyPower = value; } else _onNoticeBuyPower += value; } remove { _onNoticeBuyPower -= value; if (_onNoticeBuyPower == null) _onNoticeBuyPower = SigDef.dummy_handle_NoticeBuyPower; } }
    public SigDef.NoticeBuyPower emit_NoticeBuyPower { get { return _onNoticeBuyPower; } }
    private SigDef.NoticeUpProps _onNoticeUpProps = SigDef.dummy_handle_NoticeUpProps;
    public event SigDef.NoticeUpProps slot_NoticeUpProps { add { if (_onNoticeUpProps == SigDef.dummy_handle_NoticeUpProps) { _onNoticeUpProps = value; } else _onNoticeUpProps += value; } remove { _onNoticeUpProps -= value; if (_onNoticeUpProps == null) _onNoticeUpProps = SigDef.dummy_handle_NoticeUpProps; } }
    public SigDef.NoticeUpProps emit_NoticeUpProps { get { return _onNoticeUpProps; } }
    private SigDef.NoticeSaveUpProps _onNoticeSaveUpProps = SigDef.dummy_handle_NoticeSaveUpProps;
    public event SigDef.NoticeSaveUpProps slot_NoticeSaveUpProps { add { if (_onNoticeSaveUpProps == SigDef.dummy_handle_NoticeSaveUpProps) { _onNoticeSaveUpProps = value; } else _onNoticeSaveUpProps += value; } remove { _onNoticeSaveUpProps -= value; if (_onNoticeSaveUpProps == null) _onNoticeSaveUpProps = SigDef.dummy_handle_NoticeSaveUpProps; } }
    public SigDef.NoticeSaveUpProps emit_NoticeSaveUpProps { get { return _onNoticeSaveUpProps; } }
    private SigDef.NoticeSackNum _onNoticeSackNum = SigDef.dummy_handle_NoticeSackNum;
    public event SigDef.NoticeSackNum slot_NoticeSackNum { add { if (_onNoticeSackNum == SigDef.dummy_handle_NoticeSackNum) { _onNoticeSackNum = value; } else _onNoticeSackNum += value; } remove { _onNoticeSackNum -= value; if (_onNoticeSackNum == null) _onNoticeSackNum = SigDef.dummy_handle_NoticeSackNum; } }
    public SigDef.NoticeSackNum emit_NoticeSackNum { get { return _onNoticeSackNum; } }
    /// <summary>
    /// Same pattern as `OnUpdateOne`: a field that starts as its dummy, a `slot_` event with the
    /// dummy-swap accessors, and an `emit_` getter.
    /// </summary>
    private SigDef.NoticeBattleReport _onNoticeBattleReport = SigDef.dummy_handle_NoticeBattleReport;
    public event SigDef.NoticeBattleReport slot_NoticeBattleReport { add { if (_onNoticeBattleReport == SigDef.dummy_handle_NoticeBattleReport) { _onNoticeBattleReport = value; } else _onNoticeBattleReport += value; } remove { _onNoticeBattleReport -= value; if (_onNoticeBattleReport == null) _onNoticeBattleReport = SigDef.dummy_handle_NoticeBattleReport; } }
    public SigDef.NoticeBattleReport emit_NoticeBattleReport { get { return _onNoticeBattleReport; } }
    private SigDef.NoticeCityList _onNoticeCityList = SigDef.dummy_handle_NoticeCityList;
    public event SigDef.NoticeCityList slot_NoticeCityList { add { if (_onNoticeCityList == SigDef.dummy_handle_NoticeCityList) { _onNoticeCityList = value; } else _onNoticeCityList += value; } remove { _onNoticeCityList -= value; if (_onNoticeCityList == null) _onNoticeCityList = SigDef.dummy_handle_NoticeCityList; } }
    public SigDef.NoticeCityList emit_NoticeCityList { get { return _onNoticeCityList; } }
    private SigDef.NoticeCityOne _onNoticeCityOne = SigDef.dummy_handle_NoticeCityOne;
    public event SigDef.NoticeCityOne slot_NoticeCityOne { add { if (_onNoticeCityOne == SigDef.dummy_handle_NoticeCityOne) { _onNoticeCityOne = value; } else _onNoticeCityOne += value; } remove { _onNoticeCityOne -= value; if (_onNoticeCityOne == null) _onNoticeCityOne = SigDef.dummy_handle_NoticeCityOne; } }
    public SigDef.NoticeCityOne emit_NoticeCityOne { get { return _onNoticeCityOne; } }
    /// <summary>
    /// Same pattern as `OnUpdateOne`: a field that starts as its dummy, a `slot_` event with the
    /// dummy-swap accessors, and an `emit_` getter.
    /// </summary>
    private SigDef.NoticePosition _onNoticePosition = SigDef.dummy_handle_NoticePosition;
    public event SigDef.NoticePosition slot_NoticePosition { add { if (_onNoticePosition == SigDef.dummy_handle_NoticePosition) { _onNoticePosition = value; } else _onNoticePosition += value; } remove { _onNoticePosition -= value; if (_onNoticePosition == null) _onNoticePosition = SigDef.dummy_handle_NoticePosition; } }
    public SigDef.NoticePosition emit_NoticePosition { get { return _onNoticePosition; } }
    /// <summary>
    /// Last signal in the group. Any signal added here also needs its own reset line in `Clear`
    /// below; otherwise it keeps its subscribers after a reset.
    /// </summary>
    private SigDef.PetSpirite _onPetSpirite = SigDef.dummy_handle_PetSpirite;
    public event SigDef.PetSpirite slot_PetSpirite { add { if (_onPetSpirite == SigDef.dummy_handle_PetSpirite) { _onPetSpirite = value; } else _onPetSpirite += value; } remove { _onPetSpirite -= value; if (_onPetSpirite == null) _onPetSpirite = SigDef.dummy_handle_PetSpirite; } }
    public SigDef.PetSpirite emit_PetSpirite { get { return _onPetSpirite; } }
    /// <summary>
    /// Puts every field back to its dummy at once, dropping all subscribers without running the
    /// remove accessors. A listener that later unsubscribes just subtracts from the dummy, which
    /// leaves the dummy in place. Clear holds one assignment per field in this group, 23 in total.
    /// </summary>
    public void Clear () {
      _onOnUpdateOne = SigDef.dummy_handle_OnUpdateOne;
      _onChangePet = SigDef.dummy_handle_ChangePet;
      _onOnUpdateSkill = SigDef.dummy_handle_OnUpdateSkill;
      _onRecvPetSkillCast = SigDef.dummy_handle_RecvPetSkillCast;
      _onRecvPetSkillReplace = SigDef.dummy_handle_RecvPetSkillReplace;
      _onUpdateBattlePetProp = SigDef.dummy_handle_UpdateBattlePetProp;
      _onOnForceChanged = SigDef.dummy_handle_OnForceChanged;
      _onPetStrAck = SigDef.dummy_handle_PetStrAck;
      _onPetStateChanged = SigDef.dummy_handle_PetStateChanged;
      _onPetReborn = SigDef.dummy_handle_PetReborn;
      _onSynCatalog = SigDef.dummy_handle_SynCatalog;
      _onSynRewardLevel = SigDef.dummy_handle_SynRewardLevel;
      _onSynStandSort = SigDef.dummy_handle_SynStandSort;
      _onSynPower = SigDef.dummy_handle_SynPower;
      _onNoticeBuyPower = SigDef.dummy_handle_NoticeBuyPower;
      _onNoticeUpProps = SigDef.dummy_handle_NoticeUpProps;
      _onNoticeSaveUpProps = SigDef.dummy_handle_NoticeSaveUpProps;
      _onNoticeSackNum = SigDef.dummy_handle_NoticeSackNum;
      _onNoticeBattleReport = SigDef.dummy_handle_NoticeBattleReport;
      _onNoticeCityList = SigDef.dummy_handle_NoticeCityList;
      _onNoticeCityOne = SigDef.dummy_handle_NoticeCityOne;
      _onNoticePosition = SigDef.dummy_handle_NoticePosition;
      _onPetSpirite = SigDef.dummy_handle_PetSpirite;
    }
  }
  /// <summary>
  /// Groups two signals with the same dummy-swap pattern as the class above.
  /// </summary>
  public class Rank_SigGroup
  {

    /// <summary>
    /// Starts as its dummy, so `emit_OnRecvRankInfo` can be invoked before any listener has
    /// subscribed.
    /// </summary>
    private SigDef.OnRecvRankInfo _onOnRecvRankInfo = SigDef.dummy_handle_OnRecvRankInfo;
    /// <summary>
    /// On the first add the dummy is dropped, so it does not run alongside real handlers. After the
    /// last removal the field goes back to the dummy instead of staying null.
    /// </summary>
    public event SigDef.OnRecvRankInfo slot_OnRecvRankInfo { add { if (_onOnRecvRankInfo == SigDef.dummy_handle_OnRecvRankInfo) { _onOnRecvRankInfo = value; } else _onOnRecvRankInfo += value; } remove { _onOnRecvRankInfo -= value; if (_onOnRecvRankInfo == null) _onOnRecvRankInfo = SigDef.dummy_handle_OnRecvRankInfo; } }
    public SigDef.OnRecvRankInfo emit_OnRecvRankInfo { get { return _onOnRecvRankInfo; } }
    /// <summary>
    /// Second signal in this group. Its field changes independently of `_onOnRecvRankInfo`.
    /// </summary>
    private SigDef.OnRecvRankProp _onOnRecvRankProp = SigDef.dummy_handle_OnRecvRankProp;
    public event SigDef.OnRecvRankProp slot_OnRecvRankProp { add { if (_onOnRecvRankProp == SigDef.dummy_handle_OnRecvRankProp) { _onOnRecvRankProp = value; } else _onOnRecvRankProp += value; } remove { _onOnRecvRankProp -= value; if (_onOnRecvRankProp == null) _onOnRecvRankProp = SigDef.dummy_handle_OnRecvRankProp; } }
    public SigDef.OnRecvRankProp emit_OnRecvRankProp { get { return _onOnRecvRankProp; } }
    /// <summary>
    /// Resets both fields of this group to their dummies, detaching every listener registered
    /// through either `slot_` event.
    /// </summary>
    public void Clear () {
      _onOnRecvRankInfo = SigDef.dummy_handle_OnRecvRankInfo;
      _onOnRecvRankProp = SigDef.dummy_handle_OnRecvRankProp;
    }
  }
  /// <summary>
  /// Holds a single signal, wired the same way as the groups above.
  /// </summary>
  public class Time_SigGroup
  {

    /// <summary>
    /// Starts as its dummy. `emit_TimeInterval` returns whatever the field holds when read.
    /// </summary>
    private SigDef.TimeInterval _onTimeInterval = SigDef.dummy_handle_TimeInterval;
    /// <summary>
    /// Two subscribers added in order A then B run in that order when the value from
    /// `emit_TimeInterval` is invoked, since a combined delegate calls its list in the order it was
    /// built.
    /// </summary>
    public event SigDef.TimeInterval slot_TimeInterval { add { if (_onTimeInterval == SigDef.dummy_handle_TimeInterval) { _onTimeInterval = value; } else _onTimeInterval += value; } remove { _onTimeInterval -= value; if (_onTimeInterval == null) _onTimeInterval = SigDef.dummy_handle_TimeInterval; } }
    public SigDef.TimeInterval emit_TimeInterval { get { return _onTimeInterval; } }
    /// <summary>
    /// Resets the only signal in this group to its dummy, dropping all of its subscribers.
    /// </summary>
    public void Clear () {
      _onTimeInterval = SigDef.dummy_handle_TimeInterval;
    }
  }
  /// <summary>
  /// Holds three independent signals, each with its own field, event and getter.
  /// </summary>
  public class fashion_SigGroup
  {

    /// <summary>
    /// Starts as its dummy. The first handler added through `slot_UpdateFashion` replaces it.
    /// </summary>
    private SigDef.UpdateFashion _onUpdateFashion = SigDef.dummy_handle_UpdateFashion;
    public event SigDef.UpdateFashion slot_UpdateFashion { add { if (_onUpdateFashion == SigDef.dummy_handle_UpdateFashion) { _onUpdateFashion = value; } else _onUpdateFashion += value; } remove { _onUpdateFashion -= value; if (_onUpdateFashion == null) _onUpdateFashion = SigDef.dummy_handle_UpdateFashion; } }
    public SigDef.UpdateFashion emit_UpdateFashion { get { return _onUpdateFashion; } }
    /// <summary>
    /// Same pattern as `UpdateFashion`: a field that starts as its dummy, a `slot_` event with the
    /// dummy-swap accessors, and an `emit_` getter.
    /// </summary>
    private SigDef.ChangeFashion _onChangeFashion = SigDef.dummy_handle_ChangeFashion;
    public event SigDef.ChangeFashion slot_ChangeFashion { add { if (_onChangeFashion == SigDef.dummy_handle_ChangeFashion) { _onChangeFashion = value; } else _onChangeFashion += value; } remove { _onChangeFashion -= value; if (_onChangeFashion == null) _onChangeFashion = SigDef.dummy_handle_ChangeFashion; } }
    public SigDef.ChangeFashion emit_ChangeFashion { get { return _onChangeFashion; } }
    /// <summary>
    /// Same pattern as `UpdateFashion`. Removing the last handler restores
    /// `SigDef.dummy_handle_ExchangeFashion`.
    /// </summary>
    private SigDef.ExchangeFashion _onExchangeFashion = SigDef.dummy_handle_ExchangeFashion;
    public event SigDef.ExchangeFashion slot_ExchangeFashion { add { if (_onExchangeFashion == SigDef.dummy_handle_ExchangeFashion) { _onExchangeFashion = value; } else _onExchangeFashion += value; } remove { _onExchangeFashion -= value; if (_onExchangeFashion == null) _onExchangeFashion = SigDef.dummy_handle_ExchangeFashion; } }
    public SigDef.ExchangeFashion emit_ExchangeFashion { get { return _onExchangeFashion; } }
    /// <summary>
    /// Resets all three signals in this group to their dummies.
    /// </summary>
    public void Clear () {
      _onUpdateFashion = SigDef.dummy_handle_UpdateFashion;
      _onChangeFashion = SigDef.dummy_handle_ChangeFashion;
      _onExchangeFashion = SigDef.dummy_handle_ExchangeFashion;
    }
  }
  /// <summary>
  /// Holds a single signal with the same dummy-swap wiring.
  /// </summary>
  public class GameAnalysis_SigGroup
  {

    /// <summary>
    /// Starts as its dummy. Subscribers attach through `slot_DiamondChanged` and the publisher
    /// reads `emit_DiamondChanged`.
    /// </summary>
    private SigDef.DiamondChanged _onDiamondChanged = SigDef.dummy_handle_DiamondChanged;
    public event SigDef.DiamondChanged slot_DiamondChanged { add { if (_onDiamondChanged == SigDef.dummy_handle_DiamondChanged) { _onDiamondChanged = value; } else _onDiamondChanged += value; } remove { _onDiamondChanged -= value; if (_onDiamondChanged == null) _onDiamondChanged = SigDef.dummy_handle_DiamondChanged; } }
    public SigDef.DiamondChanged emit_DiamondChanged { get { return _onDiamondChanged; } }
    /// <summary>
    /// Resets the only signal in this group to its dummy, dropping its subscribers.
    /// </summary>
    public void Clear () {
      _onDiamondChanged = SigDef.dummy_handle_DiamondChanged;
    }
  }
  /// <summary>
  /// Holds a single signal with the same dummy-swap wiring.
  /// </summary>
  public class GameData_SigGroup
  {

    /// <summary>
    /// Starts as its dummy and goes back to it when the last subscriber leaves or `Clear` runs.
    /// </summary>
    private SigDef.LPersistentData_Cleared _onLPersistentData_Cleared = SigDef.dummy_handle_LPersistentData_Cleared;
    /// <summary>
    /// Adding replaces the dummy only when the field still equals it; otherwise the new handler is
    /// appended to the existing list.
    /// </summary>
    public event SigDef.LPersistentData_Cleared slot_LPersistentData_Cleared { add { if (_onLPersistentData_Cleared == SigDef.dummy_handle_LPersistentData_Cleared) { _onLPersistentData_Cleared = value; } else _onLPersistentData_Cleared += value; } remove { _onLPersistentData_Cleared -= value; if (_onLPersistentData_Cleared == null) _onLPersistentData_Cleared = SigDef.dummy_handle_LPersistentData_Cleared; } }
    public SigDef.LPersistentData_Cleared emit_LPersistentData_Cleared { get { return _onLPersistentData_Cleared; } }
    /// <summary>
    /// Resets the only signal in this group to its dummy, dropping its subscribers.
    /// </summary>
    public void Clear () {
      _onLPersistentData_Cleared = SigDef.dummy_handle_LPersistentData_Cleared;
    }
  }
}
