/*
 * Keeps the client-side state of a wardrobe of fashion items: the catalogue filtered for the local
 * player, the pieces the player owns, countdown timers for time-limited pieces, and the outfit
 * currently worn. Outgoing buy, dress/undress and room level-up requests go to the server through
 * Networker, and the replies arrive in the OnNetMessage handlers, which update the dictionaries
 * and raise the matching event. OnStart builds the catalogue and set tables once per login, and it
 * runs lazily from GetCheckedList or GetMyFashionCount. Update counts down the timers each frame.
 * The list of red-point items already seen is loaded from PlayerPrefs on first use and written
 * back in OnRelease.
 */
using Common;
namespace Closet.Model
{
    using System.Collections.Generic;
    using UnityEngine;
    using Goods;
    using Database;
    using Game;
    using UI;
    using PelnoTra;
    using Network;
    using Network.Messages;
    using EquipmentDefine;

    /// <summary>
    /// Exposes ICloset to outside callers and IClosetInternal to the closet UI. Both are
    /// implemented explicitly, so callers must cast the singleton to the interface to reach these
    /// members.
    /// </summary>
    public class ClosetManager : Singleton<ClosetManager>, IClosetInternal, ICloset
    {
        #region IClosetInternal

        /// <summary>
        /// All fashion of store.
        /// </summary>
        Dictionary<eFashionType, List<Cfgfashion>> IClosetInternal.AllFasionData
        {
            get
            {
                // Filled by OnStart with only the pieces that fit the local player's career, race
                // and sex, grouped by the SubType of each piece.
                return mAllFasionDic;
            }
        }

        /// <summary>
        /// My fashion data.
        /// </summary>
        Dictionary<Cfgfashion, uint> IClosetInternal.MyFasionData
        {
            get
            {
                // The value is the remaining time sent by the server. A value of 0 means the piece
                // has no timer, and Update counts down only the nonzero entries through the
                // parallel timer lists.
                return mMyFashionDic;
            }
        }

        /// <summary>
        /// All fashion set data.
        /// </summary>
        Dictionary<CfgfashionCollection, List<Cfgfashion>> IClosetInternal.AllFasionSetData
        {
            get
            {
                // Built in OnStart. Each set maps to the fitting pieces that list it in their
                // suits array, with no piece listed twice in one set.
                return mAllFashionSetDic;
            }
        }

        /// <summary>
        /// The select type.
        /// </summary>
        eFashionType IClosetInternal.CurSelectType
        {
            get
            {
                return mCurrentSelectType;
            }
        }

        /// <summary>
        /// Stores the new type before notifying, so a handler that reads CurSelectType gets the new
        /// value.
        /// </summary>
        void IClosetInternal.SelectFashionType(eFashionType type)
        {
            mCurrentSelectType = type;
            if (mSelectChange != null)
            {
                mSelectChange(mCurrentSelectType);
            }
        }

        /// <summary>
        /// The time argument is in days; SendMsg_BuyFashion converts it to seconds before sending.
        /// </summary>
        void IClosetInternal.BuyFashion(Cfgfashion cfg, uint time)
        {
            SendMsg_BuyFashion((uint)cfg.Id, time, (byte)cfg.SubType);
        }

        /// <summary>
        /// A null cfg sends nothing. Any operate value other than Dress is sent as flag false,
        /// which the server treats as an undress request.
        /// </summary>
        void IClosetInternal.OperateFashion(Cfgfashion cfg, eFashionOperate operate)
        {
            if (cfg != null)
            {
                SendMsg_OperateFashion((uint)cfg.Id, operate == eFashionOperate.Dress);
            }
        }

        void IClosetInternal.LevelUp()
        {
            SendMsg_FasionRoomLevelUp();
        }

        /// <summary>
        /// Returns true once the request is sent, not when the server accepts it. The real outcome
        /// comes later through FashionOperateResultEvent from the GS2U_FashionResult handler.
        /// </summary>
        bool IClosetInternal.Operate(eFashionOperate operate, Cfgfashion fashion)
        {
            bool success = false;
            if (fashion != null)
            {
                SendMsg_OperateFashion((uint)fashion.Id, operate == eFashionOperate.Dress);
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Counts an entry as owned whether it is permanent (value 0) or time-limited.
        /// </summary>
        bool IClosetInternal.HavedThis(Cfgfashion cfg)
        {
            return mMyFashionDic.ContainsKey(cfg);
        }

        /// <summary>
        /// A set counts as owned only when every member is present with value 0, so one
        /// time-limited member makes this false, and a set with an empty list gives true. A
        /// collection that OnStart did not add makes the dictionary indexer throw.
        /// </summary>
        bool IClosetInternal.HavedThis(CfgfashionCollection cfg)
        {
            List<Cfgfashion> all = mAllFashionSetDic[cfg];
            bool haved = true;
            all.ForEach((item) =>
            {
                // Once haved turns false it stays false through the rest of the loop.
                haved = haved && (mMyFashionDic.ContainsKey(item) ? mMyFashionDic[item] == 0 : false);
            });

            return haved;
        }

        /// <summary>
        /// Get surplus time.
        /// </summary>
        string IClosetInternal.GetTime(Cfgfashion cfg)
        {
            // The fashion must be in the timer lists. Otherwise IndexOf returns -1 and the list
            // indexer throws.
            int index = mTimeLimitKeys.IndexOf(cfg);
            float seconds = mTimeLimitValues[index];
            // The fractional part of the second is dropped. For example, 90061.7 seconds becomes
            // 90061, which is 1 day, 1 hour and 1 minute.
            System.TimeSpan timeSpan = new System.TimeSpan(0, 0, (int)seconds);

            // The text resource gets days, hours and minutes as placeholders 0, 1 and 2. Leftover
            // seconds are not shown.
            return string.Format(STR_TIMELIMIT, timeSpan.Days, timeSpan.Hours, timeSpan.Minutes);
        }

        bool IClosetInternal.FashionActivate(Cfgfashion cfg, bool isRedPoint)
        {
            // The first call loads the seen list, and through it OnStart builds the catalogue, so
            // later checks work on filled data.
            if (mfirstCheck)
            {
                GetCheckedList();
            }

            if (isRedPoint) //红点
            {
                // Red-point mode only considers the permanent (forever) purchase path, and it
                // hides any piece the player has already marked as seen with AddCheckedList.
                return (CouldBeActivate(cfg, true) && !mCheckedList.Contains(cfg.Id));
            }
            else
            {
                return CouldBeActivate(cfg);
            }
        }

        /// <summary>
        /// 红点可用信息
        /// </summary>
        bool IClosetInternal.FashionActivate(eFashionType fashionType, bool isRedPoint)
        {
            if (mfirstCheck)
            {
                GetCheckedList();
            }

            // A type whose numeric value is zero scans every catalogue list. Any other type
            // indexes the dictionary directly, which throws if OnStart added no piece of that
            // type.
            if (fashionType == 0)
            {
                foreach (KeyValuePair<eFashionType, List<Cfgfashion>> kidAndList in mAllFasionDic)
                {
                    for (int i = 0; i < kidAndList.Value.Count; i++)
                    {
                        Cfgfashion cfg = kidAndList.Value[i];
                        if (isRedPoint)
                        {
                            if (mCheckedList.Contains(cfg.Id))
                            {
                                continue;
                            }
                        }

                        // Returns at the first piece that qualifies, so the result only says
                        // whether at least one piece qualifies.
                        if (CouldBeActivate(cfg, isRedPoint))
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                foreach (Cfgfashion item in mAllFasionDic[fashionType])
                {
                    if (isRedPoint)
                    {
                        if (mCheckedList.Contains(item.Id))
                        {
                            continue;
                        }
                    }

                    if (CouldBeActivate(item, isRedPoint))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Snapshots the six worn slots from the local player's base properties so the UI can later
        /// restore them through GetStartFashion. Each slot is overwritten if present and added if
        /// not, so repeated calls replace the old snapshot. Cfgfashion.Get receives whatever id the
        /// property holds.
        /// </summary>
        void IClosetInternal.SaveStartState()
        {
            LocalPlayer lp = GameUtil.GetLocalPlayer();

            if (mCurrentFashionList.ContainsKey(eFashionType.Hand))
            {
                mCurrentFashionList[eFashionType.Hand] = Cfgfashion.Get(lp.props.GetBaseProp<int>(RolebaseAttribute.FashionMajorHand));
            }
            else
            {
                mCurrentFashionList.Add(eFashionType.Hand, Cfgfashion.Get(lp.props.GetBaseProp<int>(RolebaseAttribute.FashionMajorHand)));
            }

            if (mCurrentFashionList.ContainsKey(eFashionType.Helmat))
            {
                mCurrentFashionList[eFashionType.Helmat] = Cfgfashion.Get(lp.props.GetBaseProp<int>(RolebaseAttribute.FashionHead));
            }
            else
            {
                mCurrentFashionList.Add(eFashionType.Helmat, Cfgfashion.Get(lp.props.GetBaseProp<int>(RolebaseAttribute.FashionHead)));
            }

            if (mCurrentFashionList.ContainsKey(eFashionType.Emoticon))
            {
                mCurrentFashionList[eFashionType.Emoticon] = Cfgfashion.Get(lp.props.GetBaseProp<int>(RolebaseAttribute.FashionExpression));
            }
            else
            {
                mCurrentFashionList.Add(eFashionType.Emoticon, Cfgfashion.Get(lp.props.GetBaseProp<int>(RolebaseAttribute.FashionExpression)));
            }
            if (mCurrentFashionList.ContainsKey(eFashionType.Breastplate))
            {
                mCurrentFashionList[eFashionType.Breastplate] = Cfgfashion.Get(lp.props.GetBaseProp<int>(RolebaseAttribute.FashionClothes));
            }
            else
            {
                mCurrentFashionList.Add(eFashionType.Breastplate, Cfgfashion.Get(lp.props.GetBaseProp<int>(RolebaseAttribute.FashionClothes)));
            }

            if (mCurrentFashionList.ContainsKey(eFashionType.Back))
            {
                mCurrentFashionList[eFashionType.Back] = Cfgfashion.Get(lp.props.GetBaseProp<int>(RolebaseAttribute.FashionWing));
            }
            else
            {
                mCurrentFashionList.Add(eFashionType.Back, Cfgfashion.Get(lp.props.GetBaseProp<int>(RolebaseAttribute.FashionWing)));
            }

            if (mCurrentFashionList.ContainsKey(eFashionType.Spirit))
            {
                mCurrentFashionList[eFashionType.Spirit] = Cfgfashion.Get(lp.props.GetBaseProp<int>(RolebaseAttribute.FashionSpirit));
            }
            else
            {
                mCurrentFashionList.Add(eFashionType.Spirit, Cfgfashion.Get(lp.props.GetBaseProp<int>(RolebaseAttribute.FashionSpirit)));
            }
        }

        /// <summary>
        /// Get from start data.
        /// </summary>
        Cfgfashion IClosetInternal.GetStartFashion(eFashionType fashionType)
        {
            // Returns null for a type that was never recorded, and also for a slot that the
            // undress handler has set to null.
            Cfgfashion cfg = null;
            if (mCurrentFashionList.ContainsKey(fashionType))
            {
                cfg = mCurrentFashionList[fashionType];
            }

            return cfg;
        }

        /// <summary>
        /// Save to red point data.
        /// </summary>
        void IClosetInternal.AddCheckedList(Cfgfashion cfg)
        {
            // Only pieces that pass the non-red-point activation check are recorded, and each id
            // is recorded once. The list must already be loaded, since mCheckedList is null until
            // GetCheckedList runs.
            if (CouldBeActivate(cfg) && !mCheckedList.Contains(cfg.Id))
            {
                mCheckedList.Add(cfg.Id);
                if (mFashionOperateResult != null)
                {
                    // Fires with a null message so listeners redraw red points. Handlers of this
                    // event must accept a null argument.
                    mFashionOperateResult(null);
                }
            }
        }

        /// <summary>
        /// The add and remove accessors guard the null case and combine delegates. Subscribers are
        /// kept until QuitToLogin clears them.
        /// </summary>
        event SelectFashionTypeChange IClosetInternal.SelectFashionTypeChangeEvent
        {
            add
            {
                if (mSelectChange == null)
                {
                    mSelectChange = value;
                }
                else
                {
                    mSelectChange += value;
                }
            }
            remove
            {
                if (mSelectChange != null)
                {
                    mSelectChange -= value;
                }
            }
        }

        /// <summary>
        /// Uses the same add/remove pattern; handlers receive the new room level from the level-up
        /// reply.
        /// </summary>
        event ClosetLevelUp IClosetInternal.CloseLevelUpEvent
        {
            add
            {
                if (mClosetLevelUp == null)
                {
                    mClosetLevelUp = value;
                }
                else
                {
                    mClosetLevelUp += value;
                }
            }
            remove
            {
                if (mClosetLevelUp != null)
                {
                    mClosetLevelUp -= value;
                }
            }
        }

        /// <summary>
        /// Raised for each processed operation reply and by AddCheckedList, which passes null.
        /// </summary>
        event FashionOperateResult IClosetInternal.FashionOperateResultEvent
        {
            add
            {
                if (mFashionOperateResult == null)
                {
                    mFashionOperateResult = value;
                }
                else
                {
                    mFashionOperateResult += value;
                }
            }
            remove
            {
                if (mFashionOperateResult != null)
                {
                    mFashionOperateResult -= value;
                }
            }
        }

        #endregion

        #region Messages
        /// <summary>
        /// Get my fashion list message.
        /// </summary>
        private void OnNetMessage(GS2U_FashionList msg)
        {
            // The full list replaces all owned data. Both timer lists are cleared together so that
            // their indexes stay aligned.
            mMyFashionDic.Clear();
            mTimeLimitKeys.Clear();
            mTimeLimitValues.Clear();
            if (msg.m_datas != null)
            {
                foreach (var item in msg.m_datas)
                {
                    Cfgfashion cfg = Cfgfashion.Get((int)item.m_fashionID);
                    if (cfg != null)
                    {
                        mMyFashionDic.Add(cfg, item.m_time);
                        // Only nonzero times start a countdown. Update then subtracts frame time
                        // in seconds until the entry expires.
                        if (item.m_time != 0)
                        {
                            mTimeLimitKeys.Add(cfg);
                            mTimeLimitValues.Add(item.m_time);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Operate fashion message.
        /// </summary>
        private void OnNetMessage(GS2U_FashionResult msg)
        {
            Cfgfashion cfg = Cfgfashion.Get((int)msg.m_fashionID);
            if (cfg == null)
            {
                return;
            }
            // For dress or undress replies (m_type not 0), a value of 0 is ignored without raising
            // the event. Buy replies go on whatever their value.
            if (msg.m_type != 0 && msg.m_value == 0)
            {
                return;
            }
            eFashionType type = (eFashionType)cfg.SubType;

            if (msg.m_type == 0)// buy
            {
                if (mMyFashionDic.ContainsKey(cfg))
                {
                    mMyFashionDic[cfg] = msg.m_value;
                }
                else
                {
                    mMyFashionDic.Add(cfg, msg.m_value);
                }
                // A nonzero buy value adds or refreshes the countdown. A zero value means the
                // piece is now permanent, so any running timer is removed, value first and then
                // key, to keep the two lists aligned.
                if (msg.m_value != 0)
                {
                    if (mTimeLimitKeys.Contains(cfg))
                    {
                        mTimeLimitValues[mTimeLimitKeys.IndexOf(cfg)] = msg.m_value;
                    }
                    else
                    {
                        mTimeLimitKeys.Add(cfg);
                        mTimeLimitValues.Add(msg.m_value);
                    }
                }
                else if (mTimeLimitKeys.Contains(cfg))
                {
                    // The index is read from the keys list before the key is removed, so both
                    // lists drop the same position.
                    mTimeLimitValues.RemoveAt(mTimeLimitKeys.IndexOf(cfg));
                    mTimeLimitKeys.Remove(cfg);
                }
            }
            else if (msg.m_type == 1)//dress
            {
                // Records the piece as the worn one for its type, then shows it on the local
                // player model.
                if (mCurrentFashionList.ContainsKey(type))
                {
                    mCurrentFashionList[type] = cfg;
                }
                else
                {
                    mCurrentFashionList.Add(type, cfg);
                }

                GameUtil.GetLocalPlayer().EquipFashion((FashionEquipType)cfg.SubType, cfg.Id);
            }
            else if (msg.m_type == 2)//undress
            {
                // Undress sets the slot to null instead of removing it, so GetStartFashion returns
                // null for it. Equip id 0 clears the slot on the player model.
                if (mCurrentFashionList.ContainsKey((eFashionType)cfg.SubType))
                {
                    mCurrentFashionList[type] = null;
                }
                LocalPlayer lp = GameUtil.GetLocalPlayer();
                if (lp != null)
                {
                    lp.EquipFashion((FashionEquipType)cfg.SubType, 0);
                }
            }

            // Listeners are notified after the dictionaries and the model are updated, so they
            // read the new state.
            if (mFashionOperateResult != null)
            {
                mFashionOperateResult(msg);
            }
        }

        /// <summary>
        /// LevelUp closet message.
        /// </summary>
        private void OnNetMessage(GS2U_FashionRoomLevelUp msg)
        {
            if (mClosetLevelUp != null)
            {
                // Forwards only the new room level; this manager does not store it.
                mClosetLevelUp(msg.m_roomLevel);
            }
        }
        #endregion

        #region Model Logic

        /// <summary>
        /// Send op msg.
        /// </summary>
        private void SendMsg_OperateFashion(uint fashionID, bool flag)
        {
            U2GS_OperateFashion msg = new U2GS_OperateFashion();
            msg.m_fashionID = fashionID;
            msg.m_flag = flag;

            Networker.Instance.SendMessage(msg);
        }

        /// <summary>
        /// Send buy msg.
        /// </summary>
        private void SendMsg_BuyFashion(uint fashionID, uint time, byte type)
        {
            U2GS_BuyFashion msg = new U2GS_BuyFashion();
            msg.m_fashionID = fashionID;
            // Converts days to seconds, for example 7 days gives 604800. With uint arithmetic,
            // values above 49710 days wrap around.
            msg.m_time = time * 24 * 60 * 60;
            msg.m_type = type;

            Networker.Instance.SendMessage(msg);
        }

        /// <summary>
        /// Send levelUp msg.
        /// </summary>
        private void SendMsg_FasionRoomLevelUp()
        {
            U2GS_FashionRoomLevelUp msg = new U2GS_FashionRoomLevelUp();

            Networker.Instance.SendMessage(msg);
        }

        /// <summary>
        /// Equipment change,update my character.
        /// </summary>
        private void OnFashionChange(Character character, RolebaseAttribute type, int value, bool relativeValue)
        {
            // Called for every integer attribute change on any character. Changes unrelated to
            // fashion fall through the switch without effect.
            if (character == null || character.props == null || character.skin == null)
            {
                return;
            }
            // Bit 0 of FashionFlag hides fashion when it is set. For example, a flag of 3 gives
            // false, and every slot is equipped with 0.
            bool FashionSwitch = 0 == (character.props.GetBaseProp<int>(RolebaseAttribute.FashionFlag) & 1);

            switch (type)
            {
                case RolebaseAttribute.FashionClothes:
                    character.EquipFashion(FashionEquipType.Body, FashionSwitch ? value : 0);
                    break;
                case RolebaseAttribute.FashionMajorHand:
                    character.EquipFashion(FashionEquipType.Weapon, FashionSwitch ? value : 0);
                    break;
                case RolebaseAttribute.FashionHead:
                    character.EquipFashion(FashionEquipType.Head, FashionSwitch ? value : 0);
                    break;
                case RolebaseAttribute.FashionWing:
                    character.EquipFashion(FashionEquipType.Wing, FashionSwitch ? value : 0);
                    break;
                case RolebaseAttribute.FashionSpirit:
                    character.EquipFashion(FashionEquipType.Spirit, FashionSwitch ? value : 0);
                    break;
                case RolebaseAttribute.FashionExpression:
                    character.EquipFashion(FashionEquipType.Expression, FashionSwitch ? value : 0);
                    break;
                // A flag change re-applies all six slots from the current properties, so toggling
                // the flag shows or hides the whole outfit at once.
                case RolebaseAttribute.FashionFlag:
                    character.EquipFashion(FashionEquipType.Body,
                        FashionSwitch ? character.props.GetBaseProp<int>(RolebaseAttribute.FashionClothes) : 0);
                    character.EquipFashion(FashionEquipType.Weapon,
                        FashionSwitch ? character.props.GetBaseProp<int>(RolebaseAttribute.FashionMajorHand) : 0);
                    character.EquipFashion(FashionEquipType.Head,
                        FashionSwitch ? character.props.GetBaseProp<int>(RolebaseAttribute.FashionHead) : 0);
                    character.EquipFashion(FashionEquipType.Spirit,
                        FashionSwitch ? character.props.GetBaseProp<int>(RolebaseAttribute.FashionSpirit) : 0);
                    character.EquipFashion(FashionEquipType.Wing,
                        FashionSwitch ? character.props.GetBaseProp<int>(RolebaseAttribute.FashionWing) : 0);
                    character.EquipFashion(FashionEquipType.Expression,
                        FashionSwitch ? character.props.GetBaseProp<int>(RolebaseAttribute.FashionExpression) : 0);
                    break;
            }
        }

        /// <summary>
        /// Check selected fashion whether could be used
        /// </summary>
        private bool CouldBeActivate(Cfgfashion cfg, bool isRedPoint = false)
        {
            // Despite its name, this returns true when the item value appears anywhere in the
            // timeLimit array. Here it is always called with 0, the permanent option.
            System.Func<int, bool> IsTimelimitOnlyForever = (item) =>
            {
                if (cfg.timeLimit.Length == 0)
                {
                    return false;
                }
                for (int i = 0; i < cfg.timeLimit.Length; i++)
                {
                    if (cfg.timeLimit[i] == item)
                    {
                        return true;
                    }
                }

                return false;
            };
            // A piece already owned qualifies only if it is still time-limited (nonzero) and can
            // be upgraded to permanent. A permanently owned piece (value 0) never qualifies.
            if (mMyFashionDic.ContainsKey(cfg))
            {
                if (mMyFashionDic[cfg] == 0)
                {
                    return false;
                }
                return IsTimelimitOnlyForever(0) && CouldBeAcivatedItem(cfg, true);
            }
            else
            {
                // For a piece not owned, either purchase path may qualify. For example, timeLimit
                // {0, 7} checks the forever cost first, then the timed cost, and red-point mode
                // skips the timed cost.
                bool success = false;
                if (IsTimelimitOnlyForever(0))
                {
                    success = success || CouldBeAcivatedItem(cfg, true);
                }
                if (cfg.timeLimit.Length > 1)
                {
                    if (!isRedPoint)
                    {
                        success = success || CouldBeAcivatedItem(cfg, false);
                    }
                }

                return success;
            }
        }

        private bool CouldBeAcivatedItem(Cfgfashion cfg, bool isForever)
        {
            bool success1 = true;
            // cost[0] is an item id and cost[1] the amount needed. A null or empty array, or an id
            // with no Cfgitem row, leaves this check true.
            int[] cost = isForever ? cfg.costItemForever : cfg.costItem;
            if (cost != null && cost.Length != 0 && Cfgitem.Get(cost[0]) != null)
            {
                uint haveCount = (uint)BackpackInfoManager.Instance.GetItemCountInBag(cost[0]);
                success1 = haveCount >= cost[1];
            }
            bool success2 = true;
            int[][] condition = cfg.condition;
            // The condition is checked only when there is exactly one entry of length 2 or 3.
            // Kinds 1 and 2 compare a DataUtil maximum level with attr[1], and kinds 3 and 4
            // compare DataUtil.EquipQuliaty or PetQuliaty of attr[1] with attr[2]. Any other kind
            // passes.
            if (condition != null && condition.Length == 1)
            {
                if (condition[0].Length == 3 || condition[0].Length == 2)
                {
                    int[] attr = condition[0];
                    switch (attr[0])
                    {
                        case 1:
                        case 2:
                            success2 = (attr[0] == 1 ? DataUtil.EquipRefineMaxLevel() : DataUtil.EquipStarMaxLevel()) >= attr[1];
                            break;
                        case 3:
                        case 4:
                            success2 = (attr[0] == 3 ? DataUtil.EquipQuliaty(attr[1]) : DataUtil.PetQuliaty(attr[1])) >= attr[2];
                            break;
                    }
                }
            }

            return success1 && success2;
        }

        /// <summary>
        /// One closet could be levelUp.
        /// </summary>
        private bool CouldLevelUp()
        {
            int maxLevel = 0;
            // Finds the highest Level among all rows by a linear scan. With no rows, maxLevel
            // stays 0.
            foreach (var item in CfgfashionCollectionLevel.GetAll())
            {
                maxLevel = maxLevel > item.Level ? maxLevel : item.Level;
            }
            LocalPlayer lp = GameUtil.GetLocalPlayer();
            if (lp == null)
            {
                return false;
            }
            uint roomLevel = lp.props.GetBaseProp<uint>(RolebaseAttribute.PriProp_ClosetLevel);
            // The uint level and the int maximum are both widened to long for this comparison, so
            // it is exact.
            bool isMax = roomLevel >= maxLevel;
            // The level is clamped into 0..maxLevel before the lookup. A missing row gives a
            // required score of 0, so only the max-level test can block.
            var cfg = CfgfashionCollectionLevel.Get(Mathf.Clamp((int)roomLevel, 0, maxLevel));
            int score = cfg != null ? cfg.Exp : 0;
            // Example: with rows for levels 1 to 5, room level 2, an Exp of 300 on row 2 and a
            // score of 350, the result is true.
            if (lp.props.GetBaseProp<int>(RolebaseAttribute.PriProp_ClosetScore) >= score && !isMax)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get the red point data.
        /// </summary>
        private void GetCheckedList()
        {
            // OnStart must run while mfirstCheck is still true, because it returns at once
            // otherwise. That is why the flag is cleared only after this call.
            OnStart();
            mCheckedList = new List<int>();
            mfirstCheck = false;
            // Entries are stored per player name, so characters on the same device keep separate
            // seen lists.
            string playerName = LPersistentData.localPlayer.props.GetBaseProp<string>(RolebaseAttribute.Name);
            if (!PlayerPrefs.HasKey(STR_LOCAL_REDPOINT_INFO + playerName))
            {
                return;
            }
            string str = PlayerPrefs.GetString(STR_LOCAL_REDPOINT_INFO + playerName);
            if (string.IsNullOrEmpty(str))
            {
                return;
            }
            // The saved text has the form "+12+15". Splitting it gives an empty first piece, which
            // is skipped. int.Parse throws on any non-numeric piece.
            string[] list = str.Split('+');
            for (int i = 0; i < list.Length; i++)
            {
                if (!string.IsNullOrEmpty(list[i]))
                {
                    mCheckedList.Add(int.Parse(list[i]));
                }
            }
        }

        /// <summary>
        /// Save red point data.
        /// </summary>
        private void SaveCheckedList()
        {
            // Does nothing before the list has been loaded.
            if (mCheckedList == null)
            {
                return;
            }
            // Each id is prefixed with '+', so ids 12 and 15 produce "+12+15", the format that
            // GetCheckedList reads back.
            string list = "";
            mCheckedList.ForEach((temp) =>
            {
                list = list + "+" + temp.ToString();
            });
            // An empty list writes nothing, so an earlier saved value stays in PlayerPrefs.
            if (string.IsNullOrEmpty(list))
            {
                return;
            }
            string playerName = LPersistentData.localPlayer.props.GetBaseProp<string>(RolebaseAttribute.Name);
            PlayerPrefs.SetString(STR_LOCAL_REDPOINT_INFO + playerName, list);
            PlayerPrefs.Save();
        }
        #endregion

        #region Model initial

        public override void Initialize()
        {
            base.Initialize();
            // The handlers that are added here are removed in Uninitialize. Network message
            // bindings last until mMsgReger is disposed.
            Sig.scene.slot_QuitToLogin += QuitToLogin;
            Sig.property.slot_AttributeChange_int += OnFashionChange;
            mMsgReger = new NetMessageReg(
                NetMessageReg.Bind<GS2U_FashionList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_FashionResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_FashionRoomLevelUp>(OnNetMessage));

            // Set last. ICloset.FashionActivate returns false while this is still null, that is,
            // before Initialize runs.
            mInternalIns = this as IClosetInternal;
        }

        public override void Uninitialize()
        {
            base.Uninitialize();
            Sig.scene.slot_QuitToLogin -= QuitToLogin;
            Sig.property.slot_AttributeChange_int -= OnFashionChange;
            if (mMsgReger != null)
            {
                mMsgReger.Dispose();
                mMsgReger = null;
            }
        }

        /// <summary>
        /// Clears per-login state and drops all event subscribers. Setting mfirstCheck to true
        /// makes the next query rebuild the catalogue and reload the seen list.
        /// </summary>
        public void QuitToLogin()
        {
            mCurrentFashionList.Clear();
            mCurrentSelectType = eFashionType.Hand;
            mMyFashionDic.Clear();
            mFashionOperateResult = null;
            mSelectChange = null;
            mClosetLevelUp = null;
            mCheckedList = null;
            mfirstCheck = true;
        }

        /// <summary>
        /// Application start.
        /// </summary>
        public void OnStart()
        {
            // Runs once per login: after GetCheckedList has cleared mfirstCheck, every later call
            // returns here.
            if (!mfirstCheck)
            {
                return;
            }

            LocalPlayer lp = GameUtil.GetLocalPlayer();
            int circleInt = lp.props.GetBaseProp<int>(RolebaseAttribute.Career);
            // The career property is mapped to its base career before comparing, so each career in
            // a line matches catalogue entries for the base career.
            Career careerProp = (Career)Cfgplayer_desc.GetBaseCareer(circleInt);
            Race raceProp = (Race)lp.props.GetBaseProp<int>(RolebaseAttribute.Race);
            Sex sexProp = (Sex)lp.props.GetBaseProp<int>(RolebaseAttribute.Sex);

            Cfgfashion[] allArray = Cfgfashion.GetAll();
            if (allArray != null)
            {
                // A piece fits only when its career array contains 0 or the base career (SubType 6
                // passes any non-empty array), and its race array holds a [race, sex] pair equal
                // to the player's. A null or empty array on either side excludes the piece.
                System.Func<Cfgfashion, bool> NotFit = (cfg) =>
                {
                    bool isRace = false;
                    int[] cfgCareerArray = cfg.career;
                    if (cfgCareerArray != null && cfgCareerArray.Length != 0)
                    {
                        foreach (int cfgCareer in cfgCareerArray)
                        {
                            isRace = cfg.SubType == 6 ? true : (cfgCareer == 0 || cfgCareer == (int)careerProp);
                            if (isRace)
                            {
                                break;
                            }
                        }
                    }

                    bool isCareer = false;
                    int[][] cfgRaceArray = cfg.race;
                    if (cfgRaceArray != null && cfgRaceArray.Length != 0)
                    {
                        foreach (int[] cfgRace in cfgRaceArray)
                        {
                            isCareer = (cfgRace[0] == (int)raceProp && cfgRace[1] == (int)sexProp);
                            if (isCareer)
                            {
                                break;
                            }
                        }
                    }

                    return !isRace || !isCareer;
                };
                // Both tables are rebuilt from scratch, so pieces from an earlier character do not
                // remain.
                mAllFashionSetDic.Clear();
                mAllFasionDic.Clear();
                foreach (Cfgfashion cfg in allArray)
                {
                    if (NotFit(cfg))
                    {
                        continue;
                    }
                    eFashionType fashionType = (eFashionType)cfg.SubType;
                    //存入所有装备到字典
                    if (mAllFasionDic.ContainsKey(fashionType))
                    {
                        mAllFasionDic[fashionType].Add(cfg);
                    }
                    else
                    {
                        List<Cfgfashion> newList = new List<Cfgfashion>();
                        newList.Add(cfg);
                        mAllFasionDic.Add((eFashionType)cfg.SubType, newList);
                    }
                    //拿到所有套装数据
                    if (cfg.suits != null && cfg.SubType != 25)
                    {
                        for (int i = 0; i < cfg.suits.Length; i++)
                        {
                            int col = cfg.suits[i];
                            if (col != 0)
                            {
                                CfgfashionCollection collectionCfg = CfgfashionCollection.Get(col);
                                if (collectionCfg != null)
                                {
                                    // Player sex 0 needs a set with gender 0. Any other sex value
                                    // needs gender 1.
                                    if (collectionCfg.gender == ((int)sexProp == 0 ? 0 : 1))
                                    {
                                        if (mAllFashionSetDic.ContainsKey(collectionCfg))
                                        {
                                            if (!mAllFashionSetDic[collectionCfg].Contains(cfg))
                                            {
                                                mAllFashionSetDic[collectionCfg].Add(cfg);
                                            }
                                        }
                                        else
                                        {
                                            List<Cfgfashion> newList = new List<Cfgfashion>();
                                            newList.Add(cfg);
                                            mAllFashionSetDic.Add(collectionCfg, newList);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Application close.
        /// </summary>
        public void OnRelease()
        {
            // The catalogue is dropped before saving. The seen list stays in memory and is written
            // to PlayerPrefs.
            mAllFasionDic.Clear();
            SaveCheckedList();
        }

        /// <summary>
        /// Call per frame.
        /// </summary>
        public void Update()
        {

            if (mTimeLimitValues.Count > 0)
            {
                // Walks backwards so that RemoveAt on an expired entry does not shift the entries
                // still to be visited.
                for (int i = mTimeLimitValues.Count - 1; i >= 0; i--)
                {
                    // Each frame's deltaTime, in seconds, is taken from the remaining time. For
                    // example, 0.5 remaining minus a 0.6 frame expires the entry.
                    float fValue = mTimeLimitValues[i] - UnityEngine.Time.deltaTime;
                    if (fValue > 0)
                    {
                        mTimeLimitValues[i] = fValue;
                    }
                    else
                    {
                        // The key is read before either removal. The value, the ownership entry
                        // and the key are then removed at the same index so the lists stay
                        // aligned.
                        Cfgfashion cfg = mTimeLimitKeys[i];
                        mTimeLimitValues.RemoveAt(i);
                        mMyFashionDic.Remove(cfg);
                        mTimeLimitKeys.RemoveAt(i);

                        LocalPlayer lp = GameUtil.GetLocalPlayer();
                        if (lp != null)
                        {
                            eFashionType type = (eFashionType)cfg.SubType;
                            // Sends an undress request only if the expired piece is the one the
                            // attribute shows as worn. The local slot and model change later, when
                            // the server reply arrives.
                            System.Action<RolebaseAttribute> wear = (att) =>
                            {
                                if (lp.props.GetBaseProp<int>(att) == cfg.Id)
                                {
                                    ((IClosetInternal)Singleton<ClosetManager>.Instance).OperateFashion(cfg, eFashionOperate.Undress);
                                }
                            };
                            switch (type)
                            {
                                case eFashionType.Back:
                                    wear(RolebaseAttribute.FashionWing);
                                    break;
                                case eFashionType.Breastplate:
                                    wear(RolebaseAttribute.FashionClothes);
                                    break;
                                case eFashionType.Emoticon:
                                    wear(RolebaseAttribute.FashionExpression);
                                    break;
                                case eFashionType.Hand:
                                    wear(RolebaseAttribute.FashionMajorHand);
                                    break;
                                case eFashionType.Helmat:
                                    wear(RolebaseAttribute.FashionHead);
                                    break;
                                case eFashionType.Spirit:
                                    wear(RolebaseAttribute.FashionSpirit);
                                    break;
                            }
                        }
                        // The panel refresh runs for each expired entry, even when no local player
                        // exists.
                        ClosetPanel.RefrashRight();
                    }
                }
            }
        }
        #endregion

        #region ICloset
        int ICloset.GetMyFashionCount()
        {
            // Makes sure the catalogue exists before the count is read. The count includes both
            // permanent and time-limited pieces.
            OnStart();
            return mMyFashionDic.Count;
        }

        bool ICloset.FashionActivate()
        {
            if (mInternalIns == null)
            {
                return false;
            }
            // The red point shows when the room can level up or when any catalogue piece qualifies
            // in red-point mode. CouldLevelUp runs first, and the catalogue scan runs only if it
            // returns false.
            if (CouldLevelUp() || mInternalIns.FashionActivate(eFashionType.None, true))
            {
                return true;
            }
            return false;
        }

        bool ICloset.HaveThis(int id)
        {
            // Goes through the singleton instance instead of this, and the lookup result may be
            // null if the id has no row.
            return ((IClosetInternal)Singleton<ClosetManager>.Instance).HavedThis(Cfgfashion.Get(id));
        }
        bool ICloset.HavedThis(Cfgfashion cfg)
        {
            return ((IClosetInternal)Singleton<ClosetManager>.Instance).HavedThis(cfg);
        }
        #endregion

        #region Model Data Attribute
        /// <summary>
        /// Store fashion data.
        /// </summary>
        private Dictionary<eFashionType, List<Cfgfashion>> mAllFasionDic = new Dictionary<eFashionType, List<Cfgfashion>>();
        /// <summary>
        /// My fashion data.
        /// </summary>
        private Dictionary<Cfgfashion, uint> mMyFashionDic = new Dictionary<Cfgfashion, uint>();
        /// <summary>
        /// Time limit fashion data.
        /// </summary>
        private List<Cfgfashion> mTimeLimitKeys = new List<Cfgfashion>();
        /// <summary>
        /// Remaining seconds for each time-limited piece, at the same index as its key in
        /// mTimeLimitKeys. Any insert or removal must touch both lists at the same position.
        /// </summary>
        private List<float> mTimeLimitValues = new List<float>();
        /// <summary>
        /// Start fashion of dressed.
        /// </summary>
        private Dictionary<eFashionType, Cfgfashion> mCurrentFashionList = new Dictionary<eFashionType, Cfgfashion>();
        /// <summary>
        /// Store fashion set.
        /// </summary>
        private Dictionary<CfgfashionCollection, List<Cfgfashion>> mAllFashionSetDic = new Dictionary<CfgfashionCollection, List<Cfgfashion>>();
        /// <summary>
        /// Current select fasion type.
        /// </summary>
        private eFashionType mCurrentSelectType = eFashionType.Hand;
        /// <summary>
        /// Red view data.
        /// </summary>
        private List<int> mCheckedList = null;
        #endregion

        #region Model Data Events
        /// <summary>
        /// Select fashion type event.
        /// </summary>
        private SelectFashionTypeChange mSelectChange = null;
        /// <summary>
        /// LevelUp closet event.
        /// </summary>
        private ClosetLevelUp mClosetLevelUp = null;
        /// <summary>
        /// Fashion request event.
        /// </summary>
        private FashionOperateResult mFashionOperateResult = null;
        #endregion

        #region Others
        /// <summary>
        /// Message reger.
        /// </summary>
        private NetMessageReg mMsgReger;
        /// <summary>
        /// Inner ioc interface.
        /// </summary>
        private IClosetInternal mInternalIns;
        /// <summary>
        /// Get red point data finished.
        /// </summary>
        private bool mfirstCheck = true;
        /// <summary>
        /// Time limit text.
        /// </summary>
        private readonly string STR_TIMELIMIT = Locale.TextManager.GetText_S(Locale.TextDef.closet_timelimit);
        /// <summary>
        /// Red point key.
        /// </summary>
        private readonly string STR_LOCAL_REDPOINT_INFO = "ClosetRedPointInfo_";
        #endregion

        /// <summary>
        /// Provide ioc interface.
        /// </summary>
        public static ICloset GetInterface()
        {
            // Callers get only the ICloset view of the singleton. The internal interface stays
            // reachable only by an explicit cast.
            return Singleton<ClosetManager>.Instance;
        }


    }
}
