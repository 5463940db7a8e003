/*
 * Reads one packed configuration binary and hands each table stored in it to its own Cfg class,
 * then builds caches for a fixed group of fifteen of those tables. A lazily created singleton owns
 * the whole byte buffer and an init flag. Initialize calls LoadCfgBinary, which walks
 * length-prefixed records and passes each one to FillBinaryToCfg by table name, and after that it
 * runs the CacheAll steps. Uninitialize goes the other way: it calls Clear on the table classes
 * and resets the flag so Initialize can load again. The time taken by the binary pass is kept in a
 * static field that any caller can read.
 */
using UnityEngine;
using JsonFx.Json;
namespace Database
{
    /// <summary>
    /// The table data itself lives in the static Cfg classes. This object only holds the raw buffer
    /// and the init flag, and baAll reads the buffer only through the instance stored in _inst.
    /// </summary>
    public class ConfigManager
    {
        /// <summary>
        /// Created on the first GetInstance call. No code here ever sets it back to null, so the
        /// same object survives any number of Initialize and Uninitialize cycles.
        /// </summary>
        private static ConfigManager _inst;
        /// <summary>
        /// Guards both directions. Initialize turns it on and refuses to run again while it is on.
        /// Uninitialize turns it off and does nothing when it is already off. So a repeated call in
        /// either direction is a no-op rather than a second load or a second clear.
        /// </summary>
        private bool hasInit = false;
        /// <summary>
        /// Holds -1 until the first binary load finishes, then the elapsed seconds of that load. It
        /// is static and nothing in Uninitialize resets it, so after an unload it still reports the
        /// last load until the next Initialize overwrites it.
        /// </summary>
        private static float _timeOfLoadCfgBinary = -1;
        /// <summary>
        /// Covers only the parsing pass in LoadCfgBinary, not the CacheAll calls that Initialize
        /// runs afterwards. A value of 0.35 means the record walk took 350 milliseconds of real
        /// time. A value of -1 means no load has finished yet.
        /// </summary>
        public static float timeOfLoadCfgBinary{get{return _timeOfLoadCfgBinary;}}

        /// <summary>
        /// The entire config file as one buffer, replaced by a new ByteArray on every load. When
        /// the load loop ends, the position is left at or past the end of the data, so code that
        /// reads this buffer later must set the position itself before reading.
        /// </summary>
        private ByteArray _baAll;
        /// <summary>
        /// Internal, so only code in the same assembly can reach the shared buffer. It is exposed
        /// as a static property even though the field belongs to the singleton instance.
        /// </summary>
        internal static ByteArray baAll
        {
            // Dereferences _inst directly, so reading this before GetInstance has ever run throws
            // a NullReferenceException. Reading it after GetInstance but before Initialize returns
            // the field's default, null.
            get{return _inst._baAll;}
        }
        /// <summary>
        /// Lazy singleton accessor. Callers must go through this before calling Initialize,
        /// Uninitialize or reading baAll.
        /// </summary>
        public static ConfigManager GetInstance()
        {
            // The first call builds the instance. Every later call skips this and gets the same
            // object back.
            if (_inst == null)
                _inst = new ConfigManager();
            
            // Always the single stored instance. No code in this class replaces it once it has
            // been created.
            return _inst;
        }

        /// <summary>
        /// Loads the binary at path and then builds the caches, once per initialized state. The
        /// path only matters on the first call, or the first call after an Uninitialize. Any other
        /// call returns before the path is used.
        /// </summary>
        public void Initialize(string path)
        {
            // Already loaded, so a second Initialize does not re-read the file or rebuild caches,
            // even if it is given a different path.
            if (hasInit)
                return;
            // The flag is set before loading starts. If LoadCfgBinary or a CacheAll call throws,
            // the flag stays true, and later Initialize calls return at once until Uninitialize
            // resets it.
            hasInit = true;

            // Must come before every CacheAll call. It reads the whole file and runs FillBinary
            // for each record it finds, so all table data is in place before any cache step
            // starts.
            LoadCfgBinary(path);
            // Cfgbuff is the first of fifteen tables cached here. Each one has a matching Clear
            // call in Uninitialize, so an unload followed by a load rebuilds its cache from fresh
            // data.
            Cfgbuff.CacheAll();
            Cfgdrop.CacheAll();
            // Runs only after every record in the file has been dispatched. If drop_package
            // appears anywhere in the binary, its FillBinary has already run by the time this line
            // executes.
            Cfgdrop_package.CacheAll();
            CfgEquipAffixes.CacheAll();
            Cfgequipdrop.CacheAll();
            Cfgequipment_randomprop.CacheAll();
            // Cfgglobalsetup is cached here alongside the gameplay tables. Like the others, it is
            // cached only once per initialized state because of the hasInit guard.
            Cfgglobalsetup.CacheAll();
            // Cfgitem is filled from the record named "item" in FillBinaryToCfg and cached here.
            // Its Clear call is in the long list in Uninitialize.
            Cfgitem.CacheAll();
            Cfgmonster.CacheAll();
            Cfgoffstringingame.CacheAll();
            Cfgplayer_skills_upgrading.CacheAll();
            Cfgshow2.CacheAll();
            Cfgskill.CacheAll();
            Cfgskill_effect.CacheAll();
            // Last cache step. Tables with no CacheAll call here keep only what their FillBinary
            // stored while the binary was loaded.
            Cfgtask.CacheAll();
        }

        /// <summary>
        /// Clears the static table classes and resets the flag. It does not touch _baAll or the
        /// stored load time. The old buffer stays referenced until the next Initialize replaces it
        /// with a new ByteArray.
        /// </summary>
        public void Uninitialize()
        {
            // Not loaded, or already unloaded, so there is nothing to clear and the flag is left
            // as it is.
            if (!hasInit)
                return;
            // The flag is reset before any Clear runs. A later Initialize is allowed even if one
            // of the Clear calls below throws partway through the list.
            hasInit = false;

            //清除缓存
            CfgAccessresources.Clear();
            // Clears the companion table of Accessresources. Each Clear here targets one static
            // Cfg class, the same set of class names that FillBinaryToCfg writes to.
            CfgAccessresources_exp.Clear();
            Cfgachievecollection.Clear();
            Cfgachievement.Clear();
            CfgacKingBattleBuyBuff.Clear();
            Cfgactivity.Clear();
            Cfgactivitylist.Clear();
            Cfgalive.Clear();
            Cfgalive_reward.Clear();
            Cfgallplayerquestion.Clear();
            Cfgangel_investment.Clear();
            Cfganimation.Clear();
            Cfgappointment.Clear();
            Cfgappointment_reward.Clear();
            Cfgarena.Clear();
            Cfgattedf.Clear();
            CfgattributeRegent.Clear();
            Cfgbasic_head.Clear();
            Cfgbattlepower.Clear();
            CfgbattlePropInfo.Clear();
            Cfgbkreward.Clear();
            Cfgbloom.Clear();
            Cfgbribery_money.Clear();
            CfgBubbleExpression.Clear();
            Cfgbuddy_dailytask.Clear();
            Cfgbuddy_gift.Clear();
            // Cfgbuff is one of the tables cached in Initialize. Clearing it here is what lets the
            // next Initialize build its cache again from the newly loaded data.
            Cfgbuff.Clear();
            CfgBuffAnnounce.Clear();
            Cfgbusiness.Clear();
            CfgbussyItemTree.Clear();
            Cfgcamera_setting.Clear();
            Cfgcamera_shake.Clear();
            Cfgchangemaphelp.Clear();
            Cfgchaos.Clear();
            CfgChatCommon.Clear();
            Cfgcollect_word.Clear();
            Cfgcollect_word_des.Clear();
            CfgCollectActivity.Clear();
            Cfgcolor.Clear();
            CfgcomboSkill.Clear();
            Cfgcondition.Clear();
            Cfgcondition_group.Clear();
            CfgcopymapScheduleCharacters.Clear();
            CfgcopymapScheduleInit.Clear();
            CfgcopymapScheduleSettle.Clear();
            Cfgcost.Clear();
            CfgDailyActive.Clear();
            CfgDailyInterface.Clear();
            Cfgdailyinterface_index.Clear();
            CfgDailyrecharge.Clear();
            CfgDailytask.Clear();
            Cfgdarkness.Clear();
            CfgdefRegent.Clear();
            CfgdemonBattleID.Clear();
            CfgdemonBattleLoc.Clear();
            Cfgdemonreward.Clear();
            Cfgdi_mixcost.Clear();
            Cfgdivine.Clear();
            // Cfgdrop and Cfgdrop_package, two lines below, are both cached in Initialize, so both
            // are cleared here along with the tables that only receive FillBinary data.
            Cfgdrop.Clear();
            Cfgdrop_control.Clear();
            Cfgdrop_package.Clear();
            Cfgdungeonschallenge.Clear();
            Cfgeq_charge.Clear();
            // CfgEquipAffixes, Cfgequipdrop and Cfgequipment_randomprop are all cached in
            // Initialize and are cleared in this block.
            CfgEquipAffixes.Clear();
            Cfgequipdrop.Clear();
            CfgequipIntenLevel.Clear();
            CfgequipIntensify.Clear();
            Cfgequipment.Clear();
            Cfgequipment_randomprop.Clear();
            CfgEquipmentDisplay.Clear();
            CfgequipNewInten.Clear();
            CfgequipRecastAdvance.Clear();
            CfgequipRecastInit.Clear();
            CfgequipRecastRand.Clear();
            Cfgequipstar.Clear();
            CfgequipWash.Clear();
            CfgequipWashEco.Clear();
            Cfgescort_event.Clear();
            Cfgescort_monster.Clear();
            CfgEventSoundCfg.Clear();
            CfgFactionList.Clear();
            Cfgfashion.Clear();
            CfgfashionCollection.Clear();
            CfgfashionCollectionLevel.Clear();
            Cfgfightall.Clear();
            CfgFightbossActivity.Clear();
            CfgfightForce.Clear();
            Cfgfind_res.Clear();
            CfgFloatingClue.Clear();
            CfgFloatingPiece.Clear();
            Cfggem_level.Clear();
            Cfggembox_info.Clear();
            Cfggemproperty.Clear();
            // Cfgglobalsetup is also cached in Initialize, and it is cleared here with the rest of
            // the tables.
            Cfgglobalsetup.Clear();
            Cfggoblin.Clear();
            Cfggoddess.Clear();
            CfggoldDragon.Clear();
            CfgGorgeous.Clear();
            Cfggroup_buy.Clear();
            Cfggroup_buy_des.Clear();
            Cfggroup_buy_score.Clear();
            CfgguideAction.Clear();
            Cfgguild.Clear();
            Cfgguild_boss.Clear();
            Cfgguild_reward.Clear();
            Cfgguild_ride.Clear();
            Cfgguildbless.Clear();
            Cfgguildbless_schedule.Clear();
            Cfgguildboss_touchreward.Clear();
            Cfgguildbuff.Clear();
            CfgguildDonation_reward.Clear();
            Cfgguildexchange.Clear();
            Cfgguildhome_task.Clear();
            Cfgguildshop.Clear();
            Cfgguildskill.Clear();
            Cfgguildsnoman_settle.Clear();
            Cfgguildsnowman.Clear();
            Cfgguildsupplies.Clear();
            Cfghelp.Clear();
            Cfgheraldry.Clear();
            Cfghome.Clear();
            Cfghome_area.Clear();
            Cfghome_furniture.Clear();
            Cfghome_level.Clear();
            Cfghome_plants.Clear();
            Cfghome_zoo.Clear();
            Cfghome_zoofood.Clear();
            CfgHonor.Clear();
            Cfgidentity_area.Clear();
            Cfgidentity_tag.Clear();
            Cfgidentity_zodiac.Clear();
            CfgImprovePower.Clear();
            CfgindexFunction.Clear();
            CfgIndexGrowth.Clear();
            // Cfgitem is cached in Initialize. Code that reads items after Uninitialize sees
            // whatever state Clear leaves behind until the next Initialize.
            Cfgitem.Clear();
            CfgitemCDandCount.Clear();
            CfgItemTinker.Clear();
            Cfgknighted_level.Clear();
            CfgknightedPackage.Clear();
            Cfgkoreangift.Clear();
            Cfgladder_1v1.Clear();
            Cfgladder_1v1_rand.Clear();
            Cfgladder_1v1_reward.Clear();
            Cfgladder_item.Clear();
            Cfglevel_reward.Clear();
            Cfglifeskill.Clear();
            Cfglifeskill_everydayexp.Clear();
            Cfglifeskill_info.Clear();
            Cfglogic.Clear();
            Cfglogic_group.Clear();
            CfgLottery.Clear();
            Cfglottery_goblin_free_cd.Clear();
            Cfglottery_once.Clear();
            Cfglottery_store.Clear();
            Cfglottery_ten_times.Clear();
            CfgLotteryForTower.Clear();
            CfgmainMenu.Clear();
            CfgMainmenu_FunctionOpen.Clear();
            Cfgmall.Clear();
            CfgmapConvey.Clear();
            Cfgmapsetting.Clear();
            Cfgmapshadow.Clear();
            // Cfgmonster is cached in Initialize, while the neighbouring monster tables below only
            // receive FillBinary data.
            Cfgmonster.Clear();
            Cfgmonster_file.Clear();
            CfgmonsterBoss.Clear();
            Cfgmonsterbox.Clear();
            CfgmonsterElite.Clear();
            Cfgmonstergroup.Clear();
            CfgMonthCard.Clear();
            Cfgmonthly_signinaward.Clear();
            CfgMountSkin.Clear();
            Cfgmysterious_shop.Clear();
            Cfgnewplayer_Story.Clear();
            CfgNotification.Clear();
            Cfgnpc.Clear();
            Cfgnpcdancer.Clear();
            Cfgnpcstore.Clear();
            Cfgobject.Clear();
            // Cfgoffstringingame is one of the fifteen cached tables and is cleared in the same
            // pass as the others.
            Cfgoffstringingame.Clear();
            Cfgonline_reward.Clear();
            Cfgopenbag.Clear();
            CfgPanelHelp.Clear();
            Cfgpartner_animation.Clear();
            Cfgper_book.Clear();
            Cfgpet.Clear();
            Cfgpet_pvp.Clear();
            Cfgpet_rebirth.Clear();
            Cfgpet_skills_upgrading.Clear();
            Cfgpet_star.Clear();
            Cfgpet_stronger.Clear();
            Cfgpet_territory_force.Clear();
            Cfgpet_territory_reward.Clear();
            Cfgpet_territory_search.Clear();
            Cfgpet_territory_time.Clear();
            CfgpetAvatareffect.Clear();
            Cfgpetenhance.Clear();
            CfgpetEquipment.Clear();
            CfgpetEquipmentLevel.Clear();
            Cfgpetfairy_level.Clear();
            Cfgpetfairy_point.Clear();
            CfgpetfightForce.Clear();
            CfgpetLevelProperty.Clear();
            Cfgpetreborn.Clear();
            Cfgpetrelation.Clear();
            CfgpetSkill.Clear();
            CfgpetSkillRoll.Clear();
            CfgpetWar.Clear();
            Cfgplayer_base.Clear();
            Cfgplayer_desc.Clear();
            // Cfgplayer_skills_upgrading is cached in Initialize. The pet counterpart,
            // Cfgpet_skills_upgrading, is only filled from the binary and cleared, not cached.
            Cfgplayer_skills_upgrading.Clear();
            CfgPrestige_Reward.Clear();
            Cfgprice.Clear();
            Cfgquestion.Clear();
            Cfgrace_chaosmode.Clear();
            Cfgrace_item.Clear();
            Cfgrace_waypoint.Clear();
            Cfgrank.Clear();
            Cfgrecharge_item_relation.Clear();
            CfgRechargeAccumulation.Clear();
            CfgRechargeActivitie.Clear();
            CfgRechargeFirst.Clear();
            CfgRechargeFirstAD.Clear();
            CfgRemoveSkillAffix.Clear();
            Cfgride.Clear();
            Cfgride_system.Clear();
            Cfgrift.Clear();
            Cfgrift_rand.Clear();
            Cfgrndname.Clear();
            Cfgrune.Clear();
            Cfgrune_basePro.Clear();
            Cfgrune_battlepower.Clear();
            Cfgrune_compound.Clear();
            Cfgrune_level.Clear();
            Cfgrune_randomPro.Clear();
            Cfgrune_smeltcost.Clear();
            Cfgrune_suite.Clear();
            Cfgserverstrings.Clear();
            Cfgseven_day_aim.Clear();
            Cfgseverday_task.Clear();
            Cfgshenqi.Clear();
            Cfgshootingeffect.Clear();
            Cfgshop_deal.Clear();
            // Cfgshow1 only receives FillBinary data, while Cfgshow2 on the next line is also
            // cached in Initialize. Both still need a Clear call here.
            Cfgshow1.Clear();
            Cfgshow2.Clear();
            Cfgsigninaward.Clear();
            Cfgsixwar_monster.Clear();
            // Cfgskill and Cfgskill_effect are both cached in Initialize. The other skill tables
            // in this block only receive FillBinary data.
            Cfgskill.Clear();
            Cfgskill_effect.Clear();
            Cfgskill_up.Clear();
            CfgSkillBase.Clear();
            CfgskillCDGroup.Clear();
            CfgSkillLevelParam.Clear();
            Cfgskillmoneycost.Clear();
            Cfgsourceshop.Clear();
            Cfgspecialinstance.Clear();
            CfgspiritArea.Clear();
            Cfgspouseskill.Clear();
            Cfgstarmoonbox.Clear();
            Cfgstrref.Clear();
            Cfgsweeping_drop.Clear();
            CfgtalentExp.Clear();
            CfgtalentProp.Clear();
            Cfgtalktoplayer.Clear();
            Cfgtarget.Clear();
            // Cfgtask is the last table that Initialize caches. The other task tables that follow
            // are filled from the binary only.
            Cfgtask.Clear();
            Cfgtask_group.Clear();
            Cfgtask_new.Clear();
            Cfgtask_obj.Clear();
            Cfgtask_other.Clear();
            Cfgthirty_day_login_gift.Clear();
            CfgTierBonus.Clear();
            Cfgtitlesystem.Clear();
            CfgTop_award.Clear();
            Cfgtransform.Clear();
            Cfgtransformspell.Clear();
            CfgTreasure_event.Clear();
            // CfgTreasure_map and Cfgtreasuremap are separate classes, fed by the distinct record
            // names "Treasure_map" and "treasuremap", so each one needs its own Clear call.
            CfgTreasure_map.Clear();
            Cfgtreasuremap.Clear();
            Cfgtrigger.Clear();
            Cfgturn_plate_box.Clear();
            Cfgturn_plate_lucky_cost.Clear();
            Cfgturn_plate_rule_reward.Clear();
            CfgUiSoundCfg.Clear();
            CfgUniqTierProperty.Clear();
            CfgUserFeedbackType.Clear();
            Cfgvip_card_eco.Clear();
            Cfgvip_card_effect.Clear();
            CfgVIP_color.Clear();
            CfgVIP_expression.Clear();
            Cfgvip_power.Clear();
            Cfgwarriortrial.Clear();
            Cfgwarriortrial_battle_power.Clear();
            Cfgwedding_fireworkshow.Clear();
            // Cfgwedding_ring is a different class from Cfgweddingring further down. Each is
            // filled from its own record name, "wedding_ring" and "weddingring" respectively.
            Cfgwedding_ring.Clear();
            Cfgwedding_time.Clear();
            Cfgwedding_type.Clear();
            Cfgwedding_type_candy.Clear();
            Cfgweddingring.Clear();
            CfgWelfare.Clear();
            Cfgwildboss.Clear();
            Cfgwing.Clear();
            Cfgworldboss.Clear();
            // Last Clear call. After it, a new Initialize reloads the file from scratch into a
            // fresh buffer and runs the CacheAll steps again.
            Cfgworldlevel_exp.Clear();
        }

        /// <summary>
        /// Walks the file as a sequence of records. Each record starts with an int holding the
        /// record's total length, including that length field itself, followed by a string table
        /// name and then the table payload. It hands each payload to FillBinaryToCfg and uses the
        /// stored length to move on to the next record, whatever the table reader actually
        /// consumed.
        /// </summary>
        void LoadCfgBinary(string path)
        {
            // Start of the timed section. realtimeSinceStartup is in seconds, so the difference
            // taken at the end is the elapsed time of this pass in seconds.
            float time = Time.realtimeSinceStartup;
            // The whole file is held in memory as one buffer for the entire walk. Its position
            // starts at the front of the data.
            _baAll = new ByteArray(path);
            // Loops until the position reaches the end of the data. An empty file skips the loop
            // entirely, fills no table, and still records a load time.
            while (_baAll.position < _baAll.length)
            {
                // Start of this record. Both the length check and the jump to the next record are
                // measured from this point.
                int oldPos = _baAll.position;
                // The record length. Because the next record starts at oldPos + len, the value
                // counts the 4-byte length field, the name, and the payload together.
                int len = _baAll.Read_int();
                // Pins the position just past the 4-byte length field, whatever Read_int did to
                // it, so the name is always read from a fixed offset within the record.
                _baAll.position = oldPos + 4;
                // The table name, used to pick the Cfg class and also written into the error log
                // if the record does not parse to its stated length.
                string fileName = _baAll.Read_string();
                // The chosen table reader consumes its payload starting right after the name. It
                // is expected to stop exactly at the end of the record.
                FillBinaryToCfg(fileName, _baAll);
                // A mismatch means the table reader read too much or too little, or that no reader
                // matched the name. When no name matches, nothing is consumed, so the position
                // sits just after the name and is short of the record end. Either way, the file
                // name and the three offsets are logged.
                if (oldPos + len != _baAll.position)
                    Debug.LogError("解析配置错误：" + fileName
                        + ",oldPos=" + oldPos
                        + ",len=" + len
                        + ",pos=" + _baAll.position);
                // Always jumps to the next record by the stored length, so one mis-read table
                // cannot shift the reading of the ones after it. For example, with oldPos=100 and
                // len=250 the next record starts at 350, even if the reader stopped at 340. The
                // length must be positive for the loop to move forward.
                _baAll.position = oldPos + len;
            }
            // Stores the elapsed seconds for the binary walk only. The CacheAll calls in
            // Initialize run after this and are not included in the value.
            _timeOfLoadCfgBinary = Time.realtimeSinceStartup - time;
        }

        /// <summary>
        /// Routes one record's payload to the table class matching its name. The ba passed in is
        /// positioned at the start of the payload, and the chosen FillBinary reads from there. A
        /// name that matches no branch calls nothing and leaves the position unchanged, which
        /// LoadCfgBinary then reports and skips.
        /// </summary>
        void FillBinaryToCfg(string fileName, ByteArray ba)
        {
            // C# string == compares exact and case-sensitive, so every branch name must match the
            // name stored in the binary character for character. Pairs such as "Treasure_map" and
            // "treasuremap", or "weddingring" and "wedding_ring", go to different classes. The
            // names are all distinct, so the order of the branches affects only how many
            // comparisons run, not which table is picked.
            if (fileName == "Accessresources")
                CfgAccessresources.FillBinary(ba);
            else if (fileName == "Accessresources_exp")
                CfgAccessresources_exp.FillBinary(ba);
            else if (fileName == "achievecollection")
                Cfgachievecollection.FillBinary(ba);
            else if (fileName == "achievement")
                Cfgachievement.FillBinary(ba);
            else if (fileName == "acKingBattleBuyBuff")
                CfgacKingBattleBuyBuff.FillBinary(ba);
            else if (fileName == "activity")
                Cfgactivity.FillBinary(ba);
            else if (fileName == "activitylist")
                Cfgactivitylist.FillBinary(ba);
            else if (fileName == "alive")
                Cfgalive.FillBinary(ba);
            else if (fileName == "alive_reward")
                Cfgalive_reward.FillBinary(ba);
            else if (fileName == "allplayerquestion")
                Cfgallplayerquestion.FillBinary(ba);
            else if (fileName == "angel_investment")
                Cfgangel_investment.FillBinary(ba);
            else if (fileName == "animation")
                Cfganimation.FillBinary(ba);
            else if (fileName == "appointment")
                Cfgappointment.FillBinary(ba);
            else if (fileName == "appointment_reward")
                Cfgappointment_reward.FillBinary(ba);
            else if (fileName == "arena")
                Cfgarena.FillBinary(ba);
            else if (fileName == "attedf")
                Cfgattedf.FillBinary(ba);
            else if (fileName == "attributeRegent")
                CfgattributeRegent.FillBinary(ba);
            else if (fileName == "basic_head")
                Cfgbasic_head.FillBinary(ba);
            else if (fileName == "battlepower")
                Cfgbattlepower.FillBinary(ba);
            else if (fileName == "battlePropInfo")
                CfgbattlePropInfo.FillBinary(ba);
            else if (fileName == "bkreward")
                Cfgbkreward.FillBinary(ba);
            else if (fileName == "bloom")
                Cfgbloom.FillBinary(ba);
            else if (fileName == "bribery_money")
                Cfgbribery_money.FillBinary(ba);
            else if (fileName == "BubbleExpression")
                CfgBubbleExpression.FillBinary(ba);
            else if (fileName == "buddy_dailytask")
                Cfgbuddy_dailytask.FillBinary(ba);
            else if (fileName == "buddy_gift")
                Cfgbuddy_gift.FillBinary(ba);
            else if (fileName == "buff")
                Cfgbuff.FillBinary(ba);
            else if (fileName == "BuffAnnounce")
                CfgBuffAnnounce.FillBinary(ba);
            else if (fileName == "business")
                Cfgbusiness.FillBinary(ba);
            else if (fileName == "bussyItemTree")
                CfgbussyItemTree.FillBinary(ba);
            else if (fileName == "camera_setting")
                Cfgcamera_setting.FillBinary(ba);
            else if (fileName == "camera_shake")
                Cfgcamera_shake.FillBinary(ba);
            else if (fileName == "changemaphelp")
                Cfgchangemaphelp.FillBinary(ba);
            else if (fileName == "chaos")
                Cfgchaos.FillBinary(ba);
            else if (fileName == "ChatCommon")
                CfgChatCommon.FillBinary(ba);
            else if (fileName == "collect_word")
                Cfgcollect_word.FillBinary(ba);
            else if (fileName == "collect_word_des")
                Cfgcollect_word_des.FillBinary(ba);
            else if (fileName == "CollectActivity")
                CfgCollectActivity.FillBinary(ba);
            else if (fileName == "color")
                Cfgcolor.FillBinary(ba);
            else if (fileName == "comboSkill")
                CfgcomboSkill.FillBinary(ba);
            else if (fileName == "condition")
                Cfgcondition.FillBinary(ba);
            else if (fileName == "condition_group")
                Cfgcondition_group.FillBinary(ba);
            else if (fileName == "copymapScheduleCharacters")
                CfgcopymapScheduleCharacters.FillBinary(ba);
            else if (fileName == "copymapScheduleInit")
                CfgcopymapScheduleInit.FillBinary(ba);
            else if (fileName == "copymapScheduleSettle")
                CfgcopymapScheduleSettle.FillBinary(ba);
            else if (fileName == "cost")
                Cfgcost.FillBinary(ba);
            else if (fileName == "DailyActive")
                CfgDailyActive.FillBinary(ba);
            else if (fileName == "DailyInterface")
                CfgDailyInterface.FillBinary(ba);
            else if (fileName == "dailyinterface_index")
                Cfgdailyinterface_index.FillBinary(ba);
            else if (fileName == "Dailyrecharge")
                CfgDailyrecharge.FillBinary(ba);
            else if (fileName == "Dailytask")
                CfgDailytask.FillBinary(ba);
            else if (fileName == "darkness")
                Cfgdarkness.FillBinary(ba);
            else if (fileName == "defRegent")
                CfgdefRegent.FillBinary(ba);
            else if (fileName == "demonBattleID")
                CfgdemonBattleID.FillBinary(ba);
            else if (fileName == "demonBattleLoc")
                CfgdemonBattleLoc.FillBinary(ba);
            else if (fileName == "demonreward")
                Cfgdemonreward.FillBinary(ba);
            else if (fileName == "di_mixcost")
                Cfgdi_mixcost.FillBinary(ba);
            else if (fileName == "divine")
                Cfgdivine.FillBinary(ba);
            else if (fileName == "drop")
                Cfgdrop.FillBinary(ba);
            else if (fileName == "drop_control")
                Cfgdrop_control.FillBinary(ba);
            else if (fileName == "drop_package")
                Cfgdrop_package.FillBinary(ba);
            else if (fileName == "dungeonschallenge")
                Cfgdungeonschallenge.FillBinary(ba);
            else if (fileName == "eq_charge")
                Cfgeq_charge.FillBinary(ba);
            else if (fileName == "EquipAffixes")
                CfgEquipAffixes.FillBinary(ba);
            else if (fileName == "equipdrop")
                Cfgequipdrop.FillBinary(ba);
            else if (fileName == "equipIntenLevel")
                CfgequipIntenLevel.FillBinary(ba);
            else if (fileName == "equipIntensify")
                CfgequipIntensify.FillBinary(ba);
            else if (fileName == "equipment")
                Cfgequipment.FillBinary(ba);
            else if (fileName == "equipment_randomprop")
                Cfgequipment_randomprop.FillBinary(ba);
            else if (fileName == "EquipmentDisplay")
                CfgEquipmentDisplay.FillBinary(ba);
            else if (fileName == "equipNewInten")
                CfgequipNewInten.FillBinary(ba);
            else if (fileName == "equipRecastAdvance")
                CfgequipRecastAdvance.FillBinary(ba);
            else if (fileName == "equipRecastInit")
                CfgequipRecastInit.FillBinary(ba);
            else if (fileName == "equipRecastRand")
                CfgequipRecastRand.FillBinary(ba);
            else if (fileName == "equipstar")
                Cfgequipstar.FillBinary(ba);
            else if (fileName == "equipWash")
                CfgequipWash.FillBinary(ba);
            else if (fileName == "equipWashEco")
                CfgequipWashEco.FillBinary(ba);
            else if (fileName == "escort_event")
                Cfgescort_event.FillBinary(ba);
            else if (fileName == "escort_monster")
                Cfgescort_monster.FillBinary(ba);
            else if (fileName == "EventSoundCfg")
                CfgEventSoundCfg.FillBinary(ba);
            else if (fileName == "FactionList")
                CfgFactionList.FillBinary(ba);
            else if (fileName == "fashion")
                Cfgfashion.FillBinary(ba);
            else if (fileName == "fashionCollection")
                CfgfashionCollection.FillBinary(ba);
            else if (fileName == "fashionCollectionLevel")
                CfgfashionCollectionLevel.FillBinary(ba);
            else if (fileName == "fightall")
                Cfgfightall.FillBinary(ba);
            else if (fileName == "FightbossActivity")
                CfgFightbossActivity.FillBinary(ba);
            else if (fileName == "fightForce")
                CfgfightForce.FillBinary(ba);
            else if (fileName == "find_res")
                Cfgfind_res.FillBinary(ba);
            else if (fileName == "FloatingClue")
                CfgFloatingClue.FillBinary(ba);
            else if (fileName == "FloatingPiece")
                CfgFloatingPiece.FillBinary(ba);
            else if (fileName == "gem_level")
                Cfggem_level.FillBinary(ba);
            else if (fileName == "gembox_info")
                Cfggembox_info.FillBinary(ba);
            else if (fileName == "gemproperty")
                Cfggemproperty.FillBinary(ba);
            else if (fileName == "globalsetup")
                Cfgglobalsetup.FillBinary(ba);
            else if (fileName == "goblin")
                Cfggoblin.FillBinary(ba);
            else if (fileName == "goddess")
                Cfggoddess.FillBinary(ba);
            else if (fileName == "goldDragon")
                CfggoldDragon.FillBinary(ba);
            else if (fileName == "Gorgeous")
                CfgGorgeous.FillBinary(ba);
            else if (fileName == "group_buy")
                Cfggroup_buy.FillBinary(ba);
            else if (fileName == "group_buy_des")
                Cfggroup_buy_des.FillBinary(ba);
            else if (fileName == "group_buy_score")
                Cfggroup_buy_score.FillBinary(ba);
            else if (fileName == "guideAction")
                CfgguideAction.FillBinary(ba);
            else if (fileName == "guild")
                Cfgguild.FillBinary(ba);
            else if (fileName == "guild_boss")
                Cfgguild_boss.FillBinary(ba);
            else if (fileName == "guild_reward")
                Cfgguild_reward.FillBinary(ba);
            else if (fileName == "guild_ride")
                Cfgguild_ride.FillBinary(ba);
            else if (fileName == "guildbless")
                Cfgguildbless.FillBinary(ba);
            else if (fileName == "guildbless_schedule")
                Cfgguildbless_schedule.FillBinary(ba);
            else if (fileName == "guildboss_touchreward")
                Cfgguildboss_touchreward.FillBinary(ba);
            else if (fileName == "guildbuff")
                Cfgguildbuff.FillBinary(ba);
            else if (fileName == "guildDonation_reward")
                CfgguildDonation_reward.FillBinary(ba);
            else if (fileName == "guildexchange")
                Cfgguildexchange.FillBinary(ba);
            else if (fileName == "guildhome_task")
                Cfgguildhome_task.FillBinary(ba);
            else if (fileName == "guildshop")
                Cfgguildshop.FillBinary(ba);
            else if (fileName == "guildskill")
                Cfgguildskill.FillBinary(ba);
            else if (fileName == "guildsnoman_settle")
                Cfgguildsnoman_settle.FillBinary(ba);
            else if (fileName == "guildsnowman")
                Cfgguildsnowman.FillBinary(ba);
            else if (fileName == "guildsupplies")
                Cfgguildsupplies.FillBinary(ba);
            else if (fileName == "help")
                Cfghelp.FillBinary(ba);
            else if (fileName == "heraldry")
                Cfgheraldry.FillBinary(ba);
            else if (fileName == "home")
                Cfghome.FillBinary(ba);
            else if (fileName == "home_area")
                Cfghome_area.FillBinary(ba);
            else if (fileName == "home_furniture")
                Cfghome_furniture.FillBinary(ba);
            else if (fileName == "home_level")
                Cfghome_level.FillBinary(ba);
            else if (fileName == "home_plants")
                Cfghome_plants.FillBinary(ba);
            else if (fileName == "home_zoo")
                Cfghome_zoo.FillBinary(ba);
            else if (fileName == "home_zoofood")
                Cfghome_zoofood.FillBinary(ba);
            else if (fileName == "Honor")
                CfgHonor.FillBinary(ba);
            else if (fileName == "identity_area")
                Cfgidentity_area.FillBinary(ba);
            else if (fileName == "identity_tag")
                Cfgidentity_tag.FillBinary(ba);
            else if (fileName == "identity_zodiac")
                Cfgidentity_zodiac.FillBinary(ba);
            else if (fileName == "ImprovePower")
                CfgImprovePower.FillBinary(ba);
            else if (fileName == "indexFunction")
                CfgindexFunction.FillBinary(ba);
            else if (fileName == "IndexGrowth")
                CfgIndexGrowth.FillBinary(ba);
            else if (fileName == "item")
                Cfgitem.FillBinary(ba);
            else if (fileName == "itemCDandCount")
                CfgitemCDandCount.FillBinary(ba);
            else if (fileName == "ItemTinker")
                CfgItemTinker.FillBinary(ba);
            else if (fileName == "knighted_level")
                Cfgknighted_level.FillBinary(ba);
            else if (fileName == "knightedPackage")
                CfgknightedPackage.FillBinary(ba);
            else if (fileName == "koreangift")
                Cfgkoreangift.FillBinary(ba);
            else if (fileName == "ladder_1v1")
                Cfgladder_1v1.FillBinary(ba);
            else if (fileName == "ladder_1v1_rand")
                Cfgladder_1v1_rand.FillBinary(ba);
            else if (fileName == "ladder_1v1_reward")
                Cfgladder_1v1_reward.FillBinary(ba);
            else if (fileName == "ladder_item")
                Cfgladder_item.FillBinary(ba);
            else if (fileName == "level_reward")
                Cfglevel_reward.FillBinary(ba);
            else if (fileName == "lifeskill")
                Cfglifeskill.FillBinary(ba);
            else if (fileName == "lifeskill_everydayexp")
                Cfglifeskill_everydayexp.FillBinary(ba);
            else if (fileName == "lifeskill_info")
                Cfglifeskill_info.FillBinary(ba);
            else if (fileName == "logic")
                Cfglogic.FillBinary(ba);
            else if (fileName == "logic_group")
                Cfglogic_group.FillBinary(ba);
            else if (fileName == "Lottery")
                CfgLottery.FillBinary(ba);
            else if (fileName == "lottery_goblin_free_cd")
                Cfglottery_goblin_free_cd.FillBinary(ba);
            else if (fileName == "lottery_once")
                Cfglottery_once.FillBinary(ba);
            else if (fileName == "lottery_store")
                Cfglottery_store.FillBinary(ba);
            else if (fileName == "lottery_ten_times")
                Cfglottery_ten_times.FillBinary(ba);
            else if (fileName == "LotteryForTower")
                CfgLotteryForTower.FillBinary(ba);
            else if (fileName == "mainMenu")
                CfgmainMenu.FillBinary(ba);
            else if (fileName == "Mainmenu_FunctionOpen")
                CfgMainmenu_FunctionOpen.FillBinary(ba);
            else if (fileName == "mall")
                Cfgmall.FillBinary(ba);
            else if (fileName == "mapConvey")
                CfgmapConvey.FillBinary(ba);
            else if (fileName == "mapsetting")
                Cfgmapsetting.FillBinary(ba);
            else if (fileName == "mapshadow")
                Cfgmapshadow.FillBinary(ba);
            else if (fileName == "monster")
                Cfgmonster.FillBinary(ba);
            else if (fileName == "monster_file")
                Cfgmonster_file.FillBinary(ba);
            else if (fileName == "monsterBoss")
                CfgmonsterBoss.FillBinary(ba);
            else if (fileName == "monsterbox")
                Cfgmonsterbox.FillBinary(ba);
            else if (fileName == "monsterElite")
                CfgmonsterElite.FillBinary(ba);
            else if (fileName == "monstergroup")
                Cfgmonstergroup.FillBinary(ba);
            else if (fileName == "MonthCard")
                CfgMonthCard.FillBinary(ba);
            else if (fileName == "monthly_signinaward")
                Cfgmonthly_signinaward.FillBinary(ba);
            else if (fileName == "MountSkin")
                CfgMountSkin.FillBinary(ba);
            else if (fileName == "mysterious_shop")
                Cfgmysterious_shop.FillBinary(ba);
            else if (fileName == "newplayer_Story")
                Cfgnewplayer_Story.FillBinary(ba);
            else if (fileName == "Notification")
                CfgNotification.FillBinary(ba);
            else if (fileName == "npc")
                Cfgnpc.FillBinary(ba);
            else if (fileName == "npcdancer")
                Cfgnpcdancer.FillBinary(ba);
            else if (fileName == "npcstore")
                Cfgnpcstore.FillBinary(ba);
            else if (fileName == "object")
                Cfgobject.FillBinary(ba);
            else if (fileName == "offstringingame")
                Cfgoffstringingame.FillBinary(ba);
            else if (fileName == "online_reward")
                Cfgonline_reward.FillBinary(ba);
            else if (fileName == "openbag")
                Cfgopenbag.FillBinary(ba);
            else if (fileName == "PanelHelp")
                CfgPanelHelp.FillBinary(ba);
            else if (fileName == "partner_animation")
                Cfgpartner_animation.FillBinary(ba);
            else if (fileName == "per_book")
                Cfgper_book.FillBinary(ba);
            else if (fileName == "pet")
                Cfgpet.FillBinary(ba);
            else if (fileName == "pet_pvp")
                Cfgpet_pvp.FillBinary(ba);
            else if (fileName == "pet_rebirth")
                Cfgpet_rebirth.FillBinary(ba);
            else if (fileName == "pet_skills_upgrading")
                Cfgpet_skills_upgrading.FillBinary(ba);
            else if (fileName == "pet_star")
                Cfgpet_star.FillBinary(ba);
            else if (fileName == "pet_stronger")
                Cfgpet_stronger.FillBinary(ba);
            else if (fileName == "pet_territory_force")
                Cfgpet_territory_force.FillBinary(ba);
            else if (fileName == "pet_territory_reward")
                Cfgpet_territory_reward.FillBinary(ba);
            else if (fileName == "pet_territory_search")
                Cfgpet_territory_search.FillBinary(ba);
            else if (fileName == "pet_territory_time")
                Cfgpet_territory_time.FillBinary(ba);
            else if (fileName == "petAvatareffect")
                CfgpetAvatareffect.FillBinary(ba);
            else if (fileName == "petenhance")
                Cfgpetenhance.FillBinary(ba);
            else if (fileName == "petEquipment")
                CfgpetEquipment.FillBinary(ba);
            else if (fileName == "petEquipmentLevel")
                CfgpetEquipmentLevel.FillBinary(ba);
            else if (fileName == "petfairy_level")
                Cfgpetfairy_level.FillBinary(ba);
            else if (fileName == "petfairy_point")
                Cfgpetfairy_point.FillBinary(ba);
            else if (fileName == "petfightForce")
                CfgpetfightForce.FillBinary(ba);
            else if (fileName == "petLevelProperty")
                CfgpetLevelProperty.FillBinary(ba);
            else if (fileName == "petreborn")
                Cfgpetreborn.FillBinary(ba);
            else if (fileName == "petrelation")
                Cfgpetrelation.FillBinary(ba);
            else if (fileName == "petSkill")
                CfgpetSkill.FillBinary(ba);
            else if (fileName == "petSkillRoll")
                CfgpetSkillRoll.FillBinary(ba);
            else if (fileName == "petWar")
                CfgpetWar.FillBinary(ba);
            else if (fileName == "player_base")
                Cfgplayer_base.FillBinary(ba);
            else if (fileName == "player_desc")
                Cfgplayer_desc.FillBinary(ba);
            else if (fileName == "player_skills_upgrading")
                Cfgplayer_skills_upgrading.FillBinary(ba);
            else if (fileName == "Prestige_Reward")
                CfgPrestige_Reward.FillBinary(ba);
            else if (fileName == "price")
                Cfgprice.FillBinary(ba);
            else if (fileName == "question")
                Cfgquestion.FillBinary(ba);
            else if (fileName == "race_chaosmode")
                Cfgrace_chaosmode.FillBinary(ba);
            else if (fileName == "race_item")
                Cfgrace_item.FillBinary(ba);
            else if (fileName == "race_waypoint")
                Cfgrace_waypoint.FillBinary(ba);
            else if (fileName == "rank")
                Cfgrank.FillBinary(ba);
            else if (fileName == "recharge_item_relation")
                Cfgrecharge_item_relation.FillBinary(ba);
            else if (fileName == "RechargeAccumulation")
                CfgRechargeAccumulation.FillBinary(ba);
            else if (fileName == "RechargeActivitie")
                CfgRechargeActivitie.FillBinary(ba);
            else if (fileName == "RechargeFirst")
                CfgRechargeFirst.FillBinary(ba);
            else if (fileName == "RechargeFirstAD")
                CfgRechargeFirstAD.FillBinary(ba);
            else if (fileName == "RemoveSkillAffix")
                CfgRemoveSkillAffix.FillBinary(ba);
            else if (fileName == "ride")
                Cfgride.FillBinary(ba);
            else if (fileName == "ride_system")
                Cfgride_system.FillBinary(ba);
            else if (fileName == "rift")
                Cfgrift.FillBinary(ba);
            else if (fileName == "rift_rand")
                Cfgrift_rand.FillBinary(ba);
            else if (fileName == "rndname")
                Cfgrndname.FillBinary(ba);
            else if (fileName == "rune")
                Cfgrune.FillBinary(ba);
            else if (fileName == "rune_basePro")
                Cfgrune_basePro.FillBinary(ba);
            else if (fileName == "rune_battlepower")
                Cfgrune_battlepower.FillBinary(ba);
            else if (fileName == "rune_compound")
                Cfgrune_compound.FillBinary(ba);
            else if (fileName == "rune_level")
                Cfgrune_level.FillBinary(ba);
            else if (fileName == "rune_randomPro")
                Cfgrune_randomPro.FillBinary(ba);
            else if (fileName == "rune_smeltcost")
                Cfgrune_smeltcost.FillBinary(ba);
            else if (fileName == "rune_suite")
                Cfgrune_suite.FillBinary(ba);
            else if (fileName == "serverstrings")
                Cfgserverstrings.FillBinary(ba);
            else if (fileName == "seven_day_aim")
                Cfgseven_day_aim.FillBinary(ba);
            else if (fileName == "severday_task")
                Cfgseverday_task.FillBinary(ba);
            else if (fileName == "shenqi")
                Cfgshenqi.FillBinary(ba);
            else if (fileName == "shootingeffect")
                Cfgshootingeffect.FillBinary(ba);
            else if (fileName == "shop_deal")
                Cfgshop_deal.FillBinary(ba);
            else if (fileName == "show1")
                Cfgshow1.FillBinary(ba);
            else if (fileName == "show2")
                Cfgshow2.FillBinary(ba);
            else if (fileName == "signinaward")
                Cfgsigninaward.FillBinary(ba);
            else if (fileName == "sixwar_monster")
                Cfgsixwar_monster.FillBinary(ba);
            else if (fileName == "skill")
                Cfgskill.FillBinary(ba);
            else if (fileName == "skill_effect")
                Cfgskill_effect.FillBinary(ba);
            else if (fileName == "skill_up")
                Cfgskill_up.FillBinary(ba);
            else if (fileName == "SkillBase")
                CfgSkillBase.FillBinary(ba);
            else if (fileName == "skillCDGroup")
                CfgskillCDGroup.FillBinary(ba);
            else if (fileName == "SkillLevelParam")
                CfgSkillLevelParam.FillBinary(ba);
            else if (fileName == "skillmoneycost")
                Cfgskillmoneycost.FillBinary(ba);
            else if (fileName == "sourceshop")
                Cfgsourceshop.FillBinary(ba);
            else if (fileName == "specialinstance")
                Cfgspecialinstance.FillBinary(ba);
            else if (fileName == "spiritArea")
                CfgspiritArea.FillBinary(ba);
            else if (fileName == "spouseskill")
                Cfgspouseskill.FillBinary(ba);
            else if (fileName == "starmoonbox")
                Cfgstarmoonbox.FillBinary(ba);
            else if (fileName == "strref")
                Cfgstrref.FillBinary(ba);
            else if (fileName == "sweeping_drop")
                Cfgsweeping_drop.FillBinary(ba);
            else if (fileName == "talentExp")
                CfgtalentExp.FillBinary(ba);
            else if (fileName == "talentProp")
                CfgtalentProp.FillBinary(ba);
            else if (fileName == "talktoplayer")
                Cfgtalktoplayer.FillBinary(ba);
            else if (fileName == "target")
                Cfgtarget.FillBinary(ba);
            else if (fileName == "task")
                Cfgtask.FillBinary(ba);
            else if (fileName == "task_group")
                Cfgtask_group.FillBinary(ba);
            else if (fileName == "task_new")
                Cfgtask_new.FillBinary(ba);
            else if (fileName == "task_obj")
                Cfgtask_obj.FillBinary(ba);
            else if (fileName == "task_other")
                Cfgtask_other.FillBinary(ba);
            else if (fileName == "thirty_day_login_gift")
                Cfgthirty_day_login_gift.FillBinary(ba);
            else if (fileName == "TierBonus")
                CfgTierBonus.FillBinary(ba);
            else if (fileName == "titlesystem")
                Cfgtitlesystem.FillBinary(ba);
            else if (fileName == "Top_award")
                CfgTop_award.FillBinary(ba);
            else if (fileName == "transform")
                Cfgtransform.FillBinary(ba);
            else if (fileName == "transformspell")
                Cfgtransformspell.FillBinary(ba);
            else if (fileName == "Treasure_event")
                CfgTreasure_event.FillBinary(ba);
            else if (fileName == "Treasure_map")
                CfgTreasure_map.FillBinary(ba);
            else if (fileName == "treasuremap")
                Cfgtreasuremap.FillBinary(ba);
            else if (fileName == "trigger")
                Cfgtrigger.FillBinary(ba);
            else if (fileName == "turn_plate_box")
                Cfgturn_plate_box.FillBinary(ba);
            else if (fileName == "turn_plate_lucky_cost")
                Cfgturn_plate_lucky_cost.FillBinary(ba);
            else if (fileName == "turn_plate_rule_reward")
                Cfgturn_plate_rule_reward.FillBinary(ba);
            else if (fileName == "UiSoundCfg")
                CfgUiSoundCfg.FillBinary(ba);
            else if (fileName == "UniqTierProperty")
                CfgUniqTierProperty.FillBinary(ba);
            else if (fileName == "UserFeedbackType")
                CfgUserFeedbackType.FillBinary(ba);
            else if (fileName == "vip_card_eco")
                Cfgvip_card_eco.FillBinary(ba);
            else if (fileName == "vip_card_effect")
                Cfgvip_card_effect.FillBinary(ba);
            else if (fileName == "VIP_color")
                CfgVIP_color.FillBinary(ba);
            else if (fileName == "VIP_expression")
                CfgVIP_expression.FillBinary(ba);
            else if (fileName == "vip_power")
                Cfgvip_power.FillBinary(ba);
            else if (fileName == "warriortrial")
                Cfgwarriortrial.FillBinary(ba);
            else if (fileName == "warriortrial_battle_power")
                Cfgwarriortrial_battle_power.FillBinary(ba);
            else if (fileName == "wedding_fireworkshow")
                Cfgwedding_fireworkshow.FillBinary(ba);
            else if (fileName == "wedding_ring")
                Cfgwedding_ring.FillBinary(ba);
            else if (fileName == "wedding_time")
                Cfgwedding_time.FillBinary(ba);
            else if (fileName == "wedding_type")
                Cfgwedding_type.FillBinary(ba);
            else if (fileName == "wedding_type_candy")
                Cfgwedding_type_candy.FillBinary(ba);
            else if (fileName == "weddingring")
                Cfgweddingring.FillBinary(ba);
            else if (fileName == "Welfare")
                CfgWelfare.FillBinary(ba);
            else if (fileName == "wildboss")
                Cfgwildboss.FillBinary(ba);
            else if (fileName == "wing")
                Cfgwing.FillBinary(ba);
            else if (fileName == "worldboss")
                Cfgworldboss.FillBinary(ba);
            else if (fileName == "worldlevel_exp")
                Cfgworldlevel_exp.FillBinary(ba);
        }
    }
}
