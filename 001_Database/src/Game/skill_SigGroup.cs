/*
 * Keeps 27 signals, each a private delegate field that callers fire through a read-only emit_
 * property and subscribe to through a matching slot_ event. Every field follows one pattern: it
 * starts as a wrapper around the matching SigDef dummy handler, the first add replaces that
 * placeholder, and further adds append in order. A remove that empties the list reinstates the
 * placeholder. The fields share no state, so subscribing to one signal never affects another, and
 * Clear resets all 27 at once.
 */
namespace Game
{
    public class skill_SigGroup
    {
        /// <summary>
        /// Returns the stored delegate. Each add or remove builds a new delegate rather than
        /// editing this one, so a reference read earlier still holds the subscribers it had when it
        /// was read.
        /// </summary>
        public SigDef.SkillCDUpdate emit_SkillCDUpdate
        {
            get { return _onSkillCDUpdate; }
        }
        public SigDef.InitPassiveSkillSlotInfo emit_InitPassiveSkillSlotInfo
        {
            get { return _onInitPassiveSkillSlotInfo; }
        }
        public SigDef.InitInitiativeSkillSlotInfo emit_InitInitiativeSkillSlotInfo
        {
            get { return _onInitInitiativeSkillSlotInfo; }
        }
        public SigDef.InitTransformSkillSlotInfo emit_InitTransformSkillSlotInfo
        {
            get { return _onInitTransformSkillSlotInfo; }
        }
        public SigDef.ChangeSInkillSlotInfo emit_ChangeSInkillSlotInfo
        {
            get { return _onChangeSInkillSlotInfo; }
        }
        public SigDef.ChangeSPakillSlotInfo emit_ChangeSPakillSlotInfo
        {
            get { return _onChangeSPakillSlotInfo; }
        }
        public SigDef.ChangeTransformSkillSlotInfo emit_ChangeTransformSkillSlotInfo
        {
            get { return _onChangeTransformSkillSlotInfo; }
        }
        /// <summary>
        /// Invoking the returned delegate runs each subscriber in the order it was added, once for
        /// every time it was added.
        /// </summary>
        public SigDef.SkillInfoList emit_SkillInfoList
        {
            get { return _onSkillInfoList; }
        }
        public SigDef.SkillInfo emit_SkillInfo
        {
            get { return _onSkillInfo; }
        }
        public SigDef.SetCD emit_SetCD
        {
            get { return _onSetCD; }
        }
        public SigDef.InitiativeHangUpSkillSlot emit_InitiativeHangUpSkillSlot
        {
            get { return _onInitiativeHangUpSkillSlot; }
        }
        public SigDef.AddHangUpSkillSlot emit_AddHangUpSkillSlot
        {
            get { return _onAddHangUpSkillSlot; }
        }
        public SigDef.DelHangUpSkillSlot emit_DelHangUpSkillSlot
        {
            get { return _onDelHangUpSkillSlot; }
        }
        public SigDef.SetSkillWaitCD emit_SetSkillWaitCD
        {
            get { return _onSetSkillWaitCD; }
        }
        public SigDef.CancelSkillWaitCD emit_CancelSkillWaitCD
        {
            get { return _onCancelSkillWaitCD; }
        }
        public SigDef.SkillSaveNumberChange emit_SkillSaveNumberChange
        {
            get { return _onSkillSaveNumberChange; }
        }
        /// <summary>
        /// These three buff signals are fields of this class only and share nothing with the fields
        /// of buff_SigGroup, so subscribing here does not hear anything fired through that class.
        /// </summary>
        public SigDef.AddBuff emit_AddBuff
        {
            get { return _onAddBuff; }
        }
        public SigDef.DeleteBuff emit_DeleteBuff
        {
            get { return _onDeleteBuff; }
        }
        public SigDef.UpdateBuff emit_UpdateBuff
        {
            get { return _onUpdateBuff; }
        }
        /// <summary>
        /// The four Ban signals and NoSelect each have their own field, so a handler on one of them
        /// is never called when another is fired.
        /// </summary>
        public SigDef.BanSkillAll emit_BanSkillAll
        {
            get { return _onBanSkillAll; }
        }
        public SigDef.BanSkillMp emit_BanSkillMp
        {
            get { return _onBanSkillMp; }
        }
        public SigDef.BanSkillWeapon emit_BanSkillWeapon
        {
            get { return _onBanSkillWeapon; }
        }
        public SigDef.BanUseGoods emit_BanUseGoods
        {
            get { return _onBanUseGoods; }
        }
        public SigDef.NoSelect emit_NoSelect
        {
            get { return _onNoSelect; }
        }
        public SigDef.ExchangeSkill emit_ExchangeSkill
        {
            get { return _onExchangeSkill; }
        }
        public SigDef.PreLoadSkill emit_PreLoadSkill
        {
            get { return _onPreLoadSkill; }
        }
        public SigDef.OpenSkillSlot emit_OpenSkillSlot
        {
            get { return _onOpenSkillSlot; }
        }

        /// <summary>
        /// Starting from the dummy wrapper rather than null lets emit_SkillCDUpdate be invoked
        /// before anyone subscribes, with no null check.
        /// </summary>
        private SigDef.SkillCDUpdate _onSkillCDUpdate = new SigDef.SkillCDUpdate(SigDef.dummy_handle_SkillCDUpdate);
        public event SigDef.SkillCDUpdate slot_SkillCDUpdate
        {
            add
            {
                // The == operator on delegates compares target and method, not the reference, so
                // this fresh wrapper matches the placeholder set at construction, by Clear or by
                // remove. Example: the field holds only the dummy and H subscribes; the test is
                // true and the field becomes H alone, so the dummy is no longer called.
                if (this._onSkillCDUpdate == new SigDef.SkillCDUpdate(SigDef.dummy_handle_SkillCDUpdate))
                {
                    this._onSkillCDUpdate = value;
                }
                else
                {
                    // Combining appends to the invocation list. Example: after A and then B
                    // subscribe, the field is A+B, and firing calls A and then B.
                    this._onSkillCDUpdate += value;
                }
            }
            remove
            {
                // Removal takes out the last occurrence of the value in the list. Example: A+B+A
                // minus A gives A+B.
                this._onSkillCDUpdate -= value;
                // Null here means the last handler just left; putting the dummy back keeps
                // emit_SkillCDUpdate callable.
                if (this._onSkillCDUpdate == null)
                {
                    this._onSkillCDUpdate = new SigDef.SkillCDUpdate(SigDef.dummy_handle_SkillCDUpdate);
                }
            }
        }
        /// <summary>
        /// Each signal below has its own field and its own SigDef dummy handler, and follows the
        /// same placeholder pattern as _onSkillCDUpdate.
        /// </summary>
        private SigDef.InitPassiveSkillSlotInfo _onInitPassiveSkillSlotInfo = new SigDef.InitPassiveSkillSlotInfo(SigDef.dummy_handle_InitPassiveSkillSlotInfo);
        public event SigDef.InitPassiveSkillSlotInfo slot_InitPassiveSkillSlotInfo
        {
            add
            {
                // When the same handler is added twice, the first add replaces the dummy and the
                // second fails this test and combines. The field is then H+H and H runs twice per
                // firing; one removal leaves a single H.
                if (this._onInitPassiveSkillSlotInfo == new SigDef.InitPassiveSkillSlotInfo(SigDef.dummy_handle_InitPassiveSkillSlotInfo))
                {
                    this._onInitPassiveSkillSlotInfo = value;
                }
                else
                {
                    this._onInitPassiveSkillSlotInfo += value;
                }
            }
            remove
            {
                // Removing a handler that was never added leaves the list as it was; the field
                // stays non-null and the dummy is not reinstated.
                this._onInitPassiveSkillSlotInfo -= value;
                if (this._onInitPassiveSkillSlotInfo == null)
                {
                    this._onInitPassiveSkillSlotInfo = new SigDef.InitPassiveSkillSlotInfo(SigDef.dummy_handle_InitPassiveSkillSlotInfo);
                }
            }
        }
        private SigDef.InitInitiativeSkillSlotInfo _onInitInitiativeSkillSlotInfo = new SigDef.InitInitiativeSkillSlotInfo(SigDef.dummy_handle_InitInitiativeSkillSlotInfo);
        public event SigDef.InitInitiativeSkillSlotInfo slot_InitInitiativeSkillSlotInfo
        {
            add
            {
                // When value is itself a multicast delegate X+Y and the field holds only the
                // dummy, the field becomes X+Y; a later removal of X alone leaves Y.
                if (this._onInitInitiativeSkillSlotInfo == new SigDef.InitInitiativeSkillSlotInfo(SigDef.dummy_handle_InitInitiativeSkillSlotInfo))
                {
                    this._onInitInitiativeSkillSlotInfo = value;
                }
                else
                {
                    this._onInitInitiativeSkillSlotInfo += value;
                }
            }
            remove
            {
                // Removing the dummy wrapper while it is the only entry yields null, which the
                // next lines turn back into the dummy, so such a removal has no net effect.
                this._onInitInitiativeSkillSlotInfo -= value;
                if (this._onInitInitiativeSkillSlotInfo == null)
                {
                    this._onInitInitiativeSkillSlotInfo = new SigDef.InitInitiativeSkillSlotInfo(SigDef.dummy_handle_InitInitiativeSkillSlotInfo);
                }
            }
        }
        private SigDef.InitTransformSkillSlotInfo _onInitTransformSkillSlotInfo = new SigDef.InitTransformSkillSlotInfo(SigDef.dummy_handle_InitTransformSkillSlotInfo);
        public event SigDef.InitTransformSkillSlotInfo slot_InitTransformSkillSlotInfo
        {
            add
            {
                // After Clear this test is true again, so the next subscriber replaces the
                // placeholder instead of being combined with it.
                if (this._onInitTransformSkillSlotInfo == new SigDef.InitTransformSkillSlotInfo(SigDef.dummy_handle_InitTransformSkillSlotInfo))
                {
                    this._onInitTransformSkillSlotInfo = value;
                }
                else
                {
                    this._onInitTransformSkillSlotInfo += value;
                }
            }
            remove
            {
                // Equality also compares the target object, so the same method bound to two
                // different objects counts as two handlers; removing one leaves the other
                // subscribed.
                this._onInitTransformSkillSlotInfo -= value;
                if (this._onInitTransformSkillSlotInfo == null)
                {
                    this._onInitTransformSkillSlotInfo = new SigDef.InitTransformSkillSlotInfo(SigDef.dummy_handle_InitTransformSkillSlotInfo);
                }
            }
        }
        private SigDef.ChangeSInkillSlotInfo _onChangeSInkillSlotInfo = new SigDef.ChangeSInkillSlotInfo(SigDef.dummy_handle_ChangeSInkillSlotInfo);
        public event SigDef.ChangeSInkillSlotInfo slot_ChangeSInkillSlotInfo
        {
            add
            {
                // Order survives removal from the middle. Example: A, B and C subscribe, B is
                // removed, and the field is A+C, with A still firing first.
                if (this._onChangeSInkillSlotInfo == new SigDef.ChangeSInkillSlotInfo(SigDef.dummy_handle_ChangeSInkillSlotInfo))
                {
                    this._onChangeSInkillSlotInfo = value;
                }
                else
                {
                    this._onChangeSInkillSlotInfo += value;
                }
            }
            remove
            {
                // Clear does not pass through this accessor, so a subscriber that removes its
                // handler after Clear meets only the dummy, and the field is left unchanged.
                this._onChangeSInkillSlotInfo -= value;
                if (this._onChangeSInkillSlotInfo == null)
                {
                    this._onChangeSInkillSlotInfo = new SigDef.ChangeSInkillSlotInfo(SigDef.dummy_handle_ChangeSInkillSlotInfo);
                }
            }
        }
        /// <summary>
        /// If a handler throws while this signal fires, the handlers after it in the list are not
        /// run, because a multicast delegate calls its entries one by one and stops at the
        /// exception.
        /// </summary>
        private SigDef.ChangeSPakillSlotInfo _onChangeSPakillSlotInfo = new SigDef.ChangeSPakillSlotInfo(SigDef.dummy_handle_ChangeSPakillSlotInfo);
        public event SigDef.ChangeSPakillSlotInfo slot_ChangeSPakillSlotInfo
        {
            add
            {
                if (this._onChangeSPakillSlotInfo == new SigDef.ChangeSPakillSlotInfo(SigDef.dummy_handle_ChangeSPakillSlotInfo))
                {
                    this._onChangeSPakillSlotInfo = value;
                }
                else
                {
                    this._onChangeSPakillSlotInfo += value;
                }
            }
            remove
            {
                // Removing a whole combined delegate works only when its entries appear as one
                // contiguous run; the last such run is taken out. Example: A+B+C minus A+B gives
                // C, but A+B+C minus A+C stays A+B+C.
                this._onChangeSPakillSlotInfo -= value;
                if (this._onChangeSPakillSlotInfo == null)
                {
                    this._onChangeSPakillSlotInfo = new SigDef.ChangeSPakillSlotInfo(SigDef.dummy_handle_ChangeSPakillSlotInfo);
                }
            }
        }
        private SigDef.ChangeTransformSkillSlotInfo _onChangeTransformSkillSlotInfo = new SigDef.ChangeTransformSkillSlotInfo(SigDef.dummy_handle_ChangeTransformSkillSlotInfo);
        /// <summary>
        /// Because the event has its own add and remove accessors, code can only use += and -= on
        /// slot_ names; firing always goes through the emit_ property.
        /// </summary>
        public event SigDef.ChangeTransformSkillSlotInfo slot_ChangeTransformSkillSlotInfo
        {
            add
            {
                if (this._onChangeTransformSkillSlotInfo == new SigDef.ChangeTransformSkillSlotInfo(SigDef.dummy_handle_ChangeTransformSkillSlotInfo))
                {
                    this._onChangeTransformSkillSlotInfo = value;
                }
                else
                {
                    this._onChangeTransformSkillSlotInfo += value;
                }
            }
            remove
            {
                // Removal matches by equality, so a newly built delegate for the same method and
                // target removes the earlier one; the subscriber does not need to keep the exact
                // instance it added.
                this._onChangeTransformSkillSlotInfo -= value;
                if (this._onChangeTransformSkillSlotInfo == null)
                {
                    this._onChangeTransformSkillSlotInfo = new SigDef.ChangeTransformSkillSlotInfo(SigDef.dummy_handle_ChangeTransformSkillSlotInfo);
                }
            }
        }
        /// <summary>
        /// The initializers run per instance, so two skill_SigGroup objects keep separate
        /// subscriber lists for every signal.
        /// </summary>
        private SigDef.SkillInfoList _onSkillInfoList = new SigDef.SkillInfoList(SigDef.dummy_handle_SkillInfoList);
        public event SigDef.SkillInfoList slot_SkillInfoList
        {
            add
            {
                if (this._onSkillInfoList == new SigDef.SkillInfoList(SigDef.dummy_handle_SkillInfoList))
                {
                    this._onSkillInfoList = value;
                }
                else
                {
                    this._onSkillInfoList += value;
                }
            }
            remove
            {
                this._onSkillInfoList -= value;
                if (this._onSkillInfoList == null)
                {
                    this._onSkillInfoList = new SigDef.SkillInfoList(SigDef.dummy_handle_SkillInfoList);
                }
            }
        }
        private SigDef.SkillInfo _onSkillInfo = new SigDef.SkillInfo(SigDef.dummy_handle_SkillInfo);
        public event SigDef.SkillInfo slot_SkillInfo
        {
            add
            {
                if (this._onSkillInfo == new SigDef.SkillInfo(SigDef.dummy_handle_SkillInfo))
                {
                    this._onSkillInfo = value;
                }
                else
                {
                    this._onSkillInfo += value;
                }
            }
            remove
            {
                this._onSkillInfo -= value;
                if (this._onSkillInfo == null)
                {
                    this._onSkillInfo = new SigDef.SkillInfo(SigDef.dummy_handle_SkillInfo);
                }
            }
        }
        private SigDef.SetCD _onSetCD = new SigDef.SetCD(SigDef.dummy_handle_SetCD);
        public event SigDef.SetCD slot_SetCD
        {
            add
            {
                if (this._onSetCD == new SigDef.SetCD(SigDef.dummy_handle_SetCD))
                {
                    this._onSetCD = value;
                }
                else
                {
                    this._onSetCD += value;
                }
            }
            remove
            {
                this._onSetCD -= value;
                if (this._onSetCD == null)
                {
                    this._onSetCD = new SigDef.SetCD(SigDef.dummy_handle_SetCD);
                }
            }
        }
        /// <summary>
        /// Subscribing one method to two different slot_ events puts it in two independent fields;
        /// removing it from one leaves it on the other.
        /// </summary>
        private SigDef.InitiativeHangUpSkillSlot _onInitiativeHangUpSkillSlot = new SigDef.InitiativeHangUpSkillSlot(SigDef.dummy_handle_InitiativeHangUpSkillSlot);
        public event SigDef.InitiativeHangUpSkillSlot slot_InitiativeHangUpSkillSlot
        {
            add
            {
                if (this._onInitiativeHangUpSkillSlot == new SigDef.InitiativeHangUpSkillSlot(SigDef.dummy_handle_InitiativeHangUpSkillSlot))
                {
                    this._onInitiativeHangUpSkillSlot = value;
                }
                else
                {
                    this._onInitiativeHangUpSkillSlot += value;
                }
            }
            remove
            {
                this._onInitiativeHangUpSkillSlot -= value;
                if (this._onInitiativeHangUpSkillSlot == null)
                {
                    this._onInitiativeHangUpSkillSlot = new SigDef.InitiativeHangUpSkillSlot(SigDef.dummy_handle_InitiativeHangUpSkillSlot);
                }
            }
        }
        private SigDef.AddHangUpSkillSlot _onAddHangUpSkillSlot = new SigDef.AddHangUpSkillSlot(SigDef.dummy_handle_AddHangUpSkillSlot);
        public event SigDef.AddHangUpSkillSlot slot_AddHangUpSkillSlot
        {
            add
            {
                if (this._onAddHangUpSkillSlot == new SigDef.AddHangUpSkillSlot(SigDef.dummy_handle_AddHangUpSkillSlot))
                {
                    this._onAddHangUpSkillSlot = value;
                }
                else
                {
                    this._onAddHangUpSkillSlot += value;
                }
            }
            remove
            {
                this._onAddHangUpSkillSlot -= value;
                if (this._onAddHangUpSkillSlot == null)
                {
                    this._onAddHangUpSkillSlot = new SigDef.AddHangUpSkillSlot(SigDef.dummy_handle_AddHangUpSkillSlot);
                }
            }
        }
        private SigDef.DelHangUpSkillSlot _onDelHangUpSkillSlot = new SigDef.DelHangUpSkillSlot(SigDef.dummy_handle_DelHangUpSkillSlot);
        public event SigDef.DelHangUpSkillSlot slot_DelHangUpSkillSlot
        {
            add
            {
                if (this._onDelHangUpSkillSlot == new SigDef.DelHangUpSkillSlot(SigDef.dummy_handle_DelHangUpSkillSlot))
                {
                    this._onDelHangUpSkillSlot = value;
                }
                else
                {
                    this._onDelHangUpSkillSlot += value;
                }
            }
            remove
            {
                this._onDelHangUpSkillSlot -= value;
                if (this._onDelHangUpSkillSlot == null)
                {
                    this._onDelHangUpSkillSlot = new SigDef.DelHangUpSkillSlot(SigDef.dummy_handle_DelHangUpSkillSlot);
                }
            }
        }
        private SigDef.SetSkillWaitCD _onSetSkillWaitCD = new SigDef.SetSkillWaitCD(SigDef.dummy_handle_SetSkillWaitCD);
        public event SigDef.SetSkillWaitCD slot_SetSkillWaitCD
        {
            add
            {
                if (this._onSetSkillWaitCD == new SigDef.SetSkillWaitCD(SigDef.dummy_handle_SetSkillWaitCD))
                {
                    this._onSetSkillWaitCD = value;
                }
                else
                {
                    this._onSetSkillWaitCD += value;
                }
            }
            remove
            {
                this._onSetSkillWaitCD -= value;
                // A removal yields null only when the removed value covered the whole list.
                // Example: field A+B minus A+B.
                if (this._onSetSkillWaitCD == null)
                {
                    this._onSetSkillWaitCD = new SigDef.SetSkillWaitCD(SigDef.dummy_handle_SetSkillWaitCD);
                }
            }
        }
        private SigDef.CancelSkillWaitCD _onCancelSkillWaitCD = new SigDef.CancelSkillWaitCD(SigDef.dummy_handle_CancelSkillWaitCD);
        public event SigDef.CancelSkillWaitCD slot_CancelSkillWaitCD
        {
            add
            {
                if (this._onCancelSkillWaitCD == new SigDef.CancelSkillWaitCD(SigDef.dummy_handle_CancelSkillWaitCD))
                {
                    this._onCancelSkillWaitCD = value;
                }
                else
                {
                    this._onCancelSkillWaitCD += value;
                }
            }
            remove
            {
                this._onCancelSkillWaitCD -= value;
                if (this._onCancelSkillWaitCD == null)
                {
                    this._onCancelSkillWaitCD = new SigDef.CancelSkillWaitCD(SigDef.dummy_handle_CancelSkillWaitCD);
                }
            }
        }
        private SigDef.SkillSaveNumberChange _onSkillSaveNumberChange = new SigDef.SkillSaveNumberChange(SigDef.dummy_handle_SkillSaveNumberChange);
        public event SigDef.SkillSaveNumberChange slot_SkillSaveNumberChange
        {
            add
            {
                if (this._onSkillSaveNumberChange == new SigDef.SkillSaveNumberChange(SigDef.dummy_handle_SkillSaveNumberChange))
                {
                    this._onSkillSaveNumberChange = value;
                }
                else
                {
                    this._onSkillSaveNumberChange += value;
                }
            }
            remove
            {
                this._onSkillSaveNumberChange -= value;
                if (this._onSkillSaveNumberChange == null)
                {
                    this._onSkillSaveNumberChange = new SigDef.SkillSaveNumberChange(SigDef.dummy_handle_SkillSaveNumberChange);
                }
            }
        }
        private SigDef.AddBuff _onAddBuff = new SigDef.AddBuff(SigDef.dummy_handle_AddBuff);
        public event SigDef.AddBuff slot_AddBuff
        {
            add
            {
                // Testing against the dummy, rather than for null, keeps the placeholder out of
                // the list once real handlers arrive.
                if (this._onAddBuff == new SigDef.AddBuff(SigDef.dummy_handle_AddBuff))
                {
                    this._onAddBuff = value;
                }
                else
                {
                    this._onAddBuff += value;
                }
            }
            remove
            {
                this._onAddBuff -= value;
                if (this._onAddBuff == null)
                {
                    this._onAddBuff = new SigDef.AddBuff(SigDef.dummy_handle_AddBuff);
                }
            }
        }
        private SigDef.DeleteBuff _onDeleteBuff = new SigDef.DeleteBuff(SigDef.dummy_handle_DeleteBuff);
        public event SigDef.DeleteBuff slot_DeleteBuff
        {
            add
            {
                if (this._onDeleteBuff == new SigDef.DeleteBuff(SigDef.dummy_handle_DeleteBuff))
                {
                    this._onDeleteBuff = value;
                }
                else
                {
                    this._onDeleteBuff += value;
                }
            }
            remove
            {
                this._onDeleteBuff -= value;
                if (this._onDeleteBuff == null)
                {
                    this._onDeleteBuff = new SigDef.DeleteBuff(SigDef.dummy_handle_DeleteBuff);
                }
            }
        }
        private SigDef.UpdateBuff _onUpdateBuff = new SigDef.UpdateBuff(SigDef.dummy_handle_UpdateBuff);
        public event SigDef.UpdateBuff slot_UpdateBuff
        {
            add
            {
                if (this._onUpdateBuff == new SigDef.UpdateBuff(SigDef.dummy_handle_UpdateBuff))
                {
                    this._onUpdateBuff = value;
                }
                else
                {
                    this._onUpdateBuff += value;
                }
            }
            remove
            {
                this._onUpdateBuff -= value;
                if (this._onUpdateBuff == null)
                {
                    this._onUpdateBuff = new SigDef.UpdateBuff(SigDef.dummy_handle_UpdateBuff);
                }
            }
        }

        private SigDef.BanSkillAll _onBanSkillAll = new SigDef.BanSkillAll(SigDef.dummy_handle_BanSkillAll);
        public event SigDef.BanSkillAll slot_BanSkillAll
        {
            add
            {
                if (this._onBanSkillAll == new SigDef.BanSkillAll(SigDef.dummy_handle_BanSkillAll))
                {
                    this._onBanSkillAll = value;
                }
                else
                {
                    this._onBanSkillAll += value;
                }
            }
            remove
            {
                this._onBanSkillAll -= value;
                if (this._onBanSkillAll == null)
                {
                    this._onBanSkillAll = new SigDef.BanSkillAll(SigDef.dummy_handle_BanSkillAll);
                }
            }
        }
        private SigDef.BanSkillMp _onBanSkillMp = new SigDef.BanSkillMp(SigDef.dummy_handle_BanSkillMp);
        public event SigDef.BanSkillMp slot_BanSkillMp
        {
            add
            {
                if (this._onBanSkillMp == new SigDef.BanSkillMp(SigDef.dummy_handle_BanSkillMp))
                {
                    this._onBanSkillMp = value;
                }
                else
                {
                    this._onBanSkillMp += value;
                }
            }
            remove
            {
                this._onBanSkillMp -= value;
                if (this._onBanSkillMp == null)
                {
                    this._onBanSkillMp = new SigDef.BanSkillMp(SigDef.dummy_handle_BanSkillMp);
                }
            }
        }
        private SigDef.BanSkillWeapon _onBanSkillWeapon = new SigDef.BanSkillWeapon(SigDef.dummy_handle_BanSkillWeapon);
        public event SigDef.BanSkillWeapon slot_BanSkillWeapon
        {
            add
            {
                if (this._onBanSkillWeapon == new SigDef.BanSkillWeapon(SigDef.dummy_handle_BanSkillWeapon))
                {
                    this._onBanSkillWeapon = value;
                }
                else
                {
                    this._onBanSkillWeapon += value;
                }
            }
            remove
            {
                this._onBanSkillWeapon -= value;
                if (this._onBanSkillWeapon == null)
                {
                    this._onBanSkillWeapon = new SigDef.BanSkillWeapon(SigDef.dummy_handle_BanSkillWeapon);
                }
            }
        }
        private SigDef.BanUseGoods _onBanUseGoods = new SigDef.BanUseGoods(SigDef.dummy_handle_BanUseGoods);
        public event SigDef.BanUseGoods slot_BanUseGoods
        {
            add
            {
                if (this._onBanUseGoods == new SigDef.BanUseGoods(SigDef.dummy_handle_BanUseGoods))
                {
                    this._onBanUseGoods = value;
                }
                else
                {
                    this._onBanUseGoods += value;
                }
            }
            remove
            {
                this._onBanUseGoods -= value;
                if (this._onBanUseGoods == null)
                {
                    this._onBanUseGoods = new SigDef.BanUseGoods(SigDef.dummy_handle_BanUseGoods);
                }
            }
        }
        private SigDef.NoSelect _onNoSelect = new SigDef.NoSelect(SigDef.dummy_handle_NoSelect);
        public event SigDef.NoSelect slot_NoSelect
        {
            add
            {
                if (this._onNoSelect == new SigDef.NoSelect(SigDef.dummy_handle_NoSelect))
                {
                    this._onNoSelect = value;
                }
                else
                {
                    this._onNoSelect += value;
                }
            }
            remove
            {
                this._onNoSelect -= value;
                if (this._onNoSelect == null)
                {
                    this._onNoSelect = new SigDef.NoSelect(SigDef.dummy_handle_NoSelect);
                }
            }
        }
        private SigDef.ExchangeSkill _onExchangeSkill = new SigDef.ExchangeSkill(SigDef.dummy_handle_ExchangeSkill);
        public event SigDef.ExchangeSkill slot_ExchangeSkill
        {
            add
            {
                if (this._onExchangeSkill == new SigDef.ExchangeSkill(SigDef.dummy_handle_ExchangeSkill))
                {
                    this._onExchangeSkill = value;
                }
                else
                {
                    this._onExchangeSkill += value;
                }
            }
            remove
            {
                this._onExchangeSkill -= value;
                if (this._onExchangeSkill == null)
                {
                    this._onExchangeSkill = new SigDef.ExchangeSkill(SigDef.dummy_handle_ExchangeSkill);
                }
            }
        }
        private SigDef.PreLoadSkill _onPreLoadSkill = new SigDef.PreLoadSkill(SigDef.dummy_handle_PreLoadSkill);
        public event SigDef.PreLoadSkill slot_PreLoadSkill
        {
            add
            {
                if (this._onPreLoadSkill == new SigDef.PreLoadSkill(SigDef.dummy_handle_PreLoadSkill))
                {
                    this._onPreLoadSkill = value;
                }
                else
                {
                    this._onPreLoadSkill += value;
                }
            }
            remove
            {
                this._onPreLoadSkill -= value;
                if (this._onPreLoadSkill == null)
                {
                    this._onPreLoadSkill = new SigDef.PreLoadSkill(SigDef.dummy_handle_PreLoadSkill);
                }
            }
        }
        /// <summary>
        /// Each signal needs five matching pieces: a field with its dummy initializer, an emit_
        /// getter, a slot_ event with both accessors, the dummy comparison in add, and a line in
        /// Clear. A signal left out of Clear keeps its subscribers after Clear runs.
        /// </summary>
        private SigDef.OpenSkillSlot _onOpenSkillSlot = new SigDef.OpenSkillSlot(SigDef.dummy_handle_OpenSkillSlot);
        public event SigDef.OpenSkillSlot slot_OpenSkillSlot
        {
            add
            {
                if (this._onOpenSkillSlot == new SigDef.OpenSkillSlot(SigDef.dummy_handle_OpenSkillSlot))
                {
                    this._onOpenSkillSlot = value;
                }
                else
                {
                    this._onOpenSkillSlot += value;
                }
            }
            remove
            {
                this._onOpenSkillSlot -= value;
                if (this._onOpenSkillSlot == null)
                {
                    this._onOpenSkillSlot = new SigDef.OpenSkillSlot(SigDef.dummy_handle_OpenSkillSlot);
                }
            }
        }
        /// <summary>
        /// Assigns fresh placeholders directly instead of removing handlers one by one, so
        /// subscribers get no notice and their delegates simply stop being called. The 27
        /// assignments are independent, so their order does not matter. Example: with A and B on
        /// slot_AddBuff, after Clear emit_AddBuff runs only the dummy.
        /// </summary>
        public void Clear()
        {
            _onSkillCDUpdate = new SigDef.SkillCDUpdate(SigDef.dummy_handle_SkillCDUpdate);
            _onInitPassiveSkillSlotInfo = new SigDef.InitPassiveSkillSlotInfo(SigDef.dummy_handle_InitPassiveSkillSlotInfo);
            _onInitInitiativeSkillSlotInfo = new SigDef.InitInitiativeSkillSlotInfo(SigDef.dummy_handle_InitInitiativeSkillSlotInfo);
            _onInitTransformSkillSlotInfo = new SigDef.InitTransformSkillSlotInfo(SigDef.dummy_handle_InitTransformSkillSlotInfo);
            _onChangeSInkillSlotInfo = new SigDef.ChangeSInkillSlotInfo(SigDef.dummy_handle_ChangeSInkillSlotInfo);
            _onChangeSPakillSlotInfo = new SigDef.ChangeSPakillSlotInfo(SigDef.dummy_handle_ChangeSPakillSlotInfo);
            _onChangeTransformSkillSlotInfo = new SigDef.ChangeTransformSkillSlotInfo(SigDef.dummy_handle_ChangeTransformSkillSlotInfo);
            _onSkillInfoList = new SigDef.SkillInfoList(SigDef.dummy_handle_SkillInfoList);
            _onSkillInfo = new SigDef.SkillInfo(SigDef.dummy_handle_SkillInfo);
            _onSetCD = new SigDef.SetCD(SigDef.dummy_handle_SetCD);
            _onInitiativeHangUpSkillSlot = new SigDef.InitiativeHangUpSkillSlot(SigDef.dummy_handle_InitiativeHangUpSkillSlot);
            _onAddHangUpSkillSlot = new SigDef.AddHangUpSkillSlot(SigDef.dummy_handle_AddHangUpSkillSlot);
            _onDelHangUpSkillSlot = new SigDef.DelHangUpSkillSlot(SigDef.dummy_handle_DelHangUpSkillSlot);
            _onSetSkillWaitCD = new SigDef.SetSkillWaitCD(SigDef.dummy_handle_SetSkillWaitCD);
            _onCancelSkillWaitCD = new SigDef.CancelSkillWaitCD(SigDef.dummy_handle_CancelSkillWaitCD);
            _onSkillSaveNumberChange = new SigDef.SkillSaveNumberChange(SigDef.dummy_handle_SkillSaveNumberChange);
            _onAddBuff = new SigDef.AddBuff(SigDef.dummy_handle_AddBuff);
            _onDeleteBuff = new SigDef.DeleteBuff(SigDef.dummy_handle_DeleteBuff);
            _onUpdateBuff = new SigDef.UpdateBuff(SigDef.dummy_handle_UpdateBuff);
            _onBanSkillAll = new SigDef.BanSkillAll(SigDef.dummy_handle_BanSkillAll);
            _onBanSkillMp = new SigDef.BanSkillMp(SigDef.dummy_handle_BanSkillMp);
            _onBanSkillWeapon = new SigDef.BanSkillWeapon(SigDef.dummy_handle_BanSkillWeapon);
            _onBanUseGoods = new SigDef.BanUseGoods(SigDef.dummy_handle_BanUseGoods);
            _onNoSelect = new SigDef.NoSelect(SigDef.dummy_handle_NoSelect);
            _onExchangeSkill = new SigDef.ExchangeSkill(SigDef.dummy_handle_ExchangeSkill);
            _onPreLoadSkill = new SigDef.PreLoadSkill(SigDef.dummy_handle_PreLoadSkill);
            _onOpenSkillSlot = new SigDef.OpenSkillSlot(SigDef.dummy_handle_OpenSkillSlot);
        }
    }
}
