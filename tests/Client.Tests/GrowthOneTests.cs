using System.Linq;
using System.Text.RegularExpressions;
using Common;
using Goods;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Character growth, part one, from the program's start over the stand-in servers:
    /// skills, the character sheet, the bag, strengthen and star up, recast and wash, gems, resolve.
    /// </summary>
    [Collection("Play")]
    public class GrowthOneTests
    {
        const string Package = "PlayerInfoPanel/PanelOffset/Right/Package/";
        const string Skill = "PlayerInfoPanel/PanelOffset/Center/Skill/";
        const string Intensify = "PlayerInfoPanel/PanelOffset/Center/Intensify/";

        static GameServer.Role Me
        {
            get
            {
                ulong id = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
                return Play.host.gameServer.Players.First(s => s.role.id == id).role;
            }
        }

        /// <summary>The slot (its index) of the first good of that item in the bag the client keeps.</summary>
        static int SlotOf(ContainerType bag, uint itemId)
        {
            return BackpackInfoManager.Instance.GetBaseInfo(bag).First(g => g.m_id == itemId).m_index;
        }

        /// <summary>Asserts the text is on the screen given, showing the screen when it is not.</summary>
        static void Has(string screen, string text)
        {
            Assert.True(screen.Contains(text), "no \"" + text + "\" in:\n" + screen);
        }

        /// <summary>
        /// Runs a function of the main panel's function menu (its TMenuType), then the commands.
        /// The system button opens and folds the menu (a second click within 1.5 s is ignored);
        /// the menu is left as it was found.
        /// </summary>
        static string Menu(int function, params string[] commands)
        {
            MainPanel main = Play.Panel<MainPanel>();
            bool shown = main.m_isShowSystem;
            if (!main.m_isShowSystem) Play.Do("wait 1.6", "click MainPanel/BottomLeft/System", "wait 1");
            Play.Do("click MainMenuPanel/Anchor/Offset/Grid/" + function, "wait 1");
            if (main.m_isShowSystem && !shown) Play.Do("wait 1.6", "click MainPanel/BottomLeft/System", "wait 0.5");
            return Play.Do(commands);
        }

        /// <summary>
        /// Wears the Iron Sword (a new role wears no weapon) or takes it off again, with the
        /// client's own move message; the weapon tests leave the role without it, as they found it.
        /// </summary>
        static void Sword(bool worn)
        {
            GameServer.Good sword = Me.goods.First(g => g.itemId == 318101);
            byte target = worn ? (byte)ContainerType.Item_Location_Dress : (byte)ContainerType.Item_Location_Equip_Bag;
            if (sword.bag == target) return;
            Network.Networker.Instance.SendMessage(new Network.Messages.MoveGoods { m_itemUID = sword.uid, m_source = sword.bag, m_target = target });
            Assert.True(Play.Until(() => (BackpackInfoManager.Instance.GetGoodsByID(ContainerType.Item_Location_Dress, 318101) != null) == worn), Host.Screen());
        }

        static string Close(string output)
        {
            Play.Do("click PlayerInfoPanel/PublicUI/TopLeft/Close");
            return output;
        }

        // The skill page (function menu, Skills) upgrades two skills for bound gold and a
        // skill point each; the next level's cost is more than the role has, and the client's text
        // says so; a skill goes to slot 2; resetting brings the levels back.
        [Fact]
        public void SkillsUpgradeMoveToASlotAndReset()
        {
            Play.InWorld();
            Menu(7);
            string up = Play.Do("click " + Skill + "Info/UpLevel", "wait 1", "click " + Skill + "Normal/List/18202", "click " + Skill + "Info/UpLevel", "wait 1");
            Has(up, "Normal/List/18201/Level: 2");
            Has(up, "Normal/List/18202/Level: 2");
            Has(up, "SkillPoint/LeftPoint: 8");
            Has(Play.Do("click " + Skill + "Info/UpLevel", "wait 1"), "Not enough Bound gold");
            Assert.Equal(2u, Me.skills[18202]);

            Play.Do("click " + Skill + "Info/Equip", "click " + Skill + "Info/Equips/Normal/0", "wait 1");
            Assert.Equal(18202u, Me.skillSlots[2]);

            string reset = Close(Play.Do("click " + Skill + "SkillPoint/Reset", "click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 1"));
            Has(reset, "Normal/List/18202/Level: 1");
            Has(reset, "SkillPoint/LeftPoint: 10");
        }

        // The character sheet (function menu, Character) shows the role's name, level and
        // battle attributes; wearing the Leather Armor raises Physical Defence and the combat
        // power; the vitality value opens its recovery countdown.
        [Fact]
        public void CharacterSheetShowsAttributesThatEquipmentRaises()
        {
            Play.InWorld();
            if (Me.goods.First(g => g.itemId == 318102).bag == 6)
                Menu(2, "click " + Package + "Toggles/Equipment", "click PlayerInfoPanel/PanelOffset/Left/RoleBaseInfo/Equipment/List/3", "wait 1",
                    "click EquipTipsPanel/Anchor/Offset/btnRight/ButtonOne", "wait 1", "click PlayerInfoPanel/PublicUI/TopLeft/Close");
            string sheet = Menu(1, "wait 1");
            Has(sheet, "RoleBaseInfo/Info/RoleName: " + Me.name);
            Has(sheet, "AttributeInfo/List/138/Name: Physical Defence");
            int defence = int.Parse(Regex.Match(sheet, "AttributeInfo/List/138/Value: (\\d+)").Groups[1].Value);
            ulong power = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_PlayerForce);

            Play.Do("click PlayerInfoPanel/PublicUI/TogglesOffset/Toggles/Package", "click " + Package + "Toggles/Equipment",
                "click " + Package + "EquipPackage/Panel/Sprite/" + SlotOf(ContainerType.Item_Location_Equip_Bag, 318102), "wait 1",
                "click EquipTipsPanel/Anchor/Offset/btnRight/ButtonOne", "wait 1");
            string worn = Play.Do("click PlayerInfoPanel/PublicUI/TogglesOffset/Toggles/Attribute", "wait 1");
            Has(worn, "AttributeInfo/List/138/Value: " + (defence + 40));
            Assert.True(PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_PlayerForce) > power);
            Has(Play.Do("click PlayerInfoPanel/PublicUI/TopRight/Vitality/Value", "wait 1"), "AddPointCountDownPanel/Offset/NextPoint: Next point in");
            Play.Do("click AddPointCountDownPanel/Close");
            Close("");
        }

        // The bag (main panel's bag button) lists the items the stand-in keeps; the tips
        // use a potion, refuse an item above the role's level with the client's text, sell a
        // scroll for gold; the sword is worn and taken off; sorting closes the gap; a new slot is
        // opened for bound gold; an equipment is locked.
        [Fact]
        public void BagUsesSellsWearsSortsOpensAndLocks()
        {
            Play.InWorld();
            string items = Play.Do("click MainPanel/Bottom/BottomNode/BeibaoButton", "wait 1", "click " + Package + "Toggles/Item", "wait 1");
            int potion = SlotOf(ContainerType.Item_Location_Bag, 18001);
            int count = Me.goods.First(g => g.itemId == 18001).count;
            Has(items, "ItemPackage/Panel/Sprite/" + potion + "/Item(Clone)/Num: " + count);

            string tips = Play.Do("click " + Package + "ItemPackage/Panel/Sprite/" + potion, "wait 1");
            Has(tips, "ItemTipsPanel/Anchor/Offset/Top/Name: Healing Potion");
            string used = Play.Do("click ItemTipsPanel/Anchor/Offset/btns/ButtonOne", "wait 1");
            Has(used, "ItemPackage/Panel/Sprite/" + potion + "/Item(Clone)/Num: " + (count - 1));
            Has(Play.Do("click " + Package + "ItemPackage/Panel/Sprite/" + SlotOf(ContainerType.Item_Location_Bag, 18002),
                "wait 1", "click ItemTipsPanel/Anchor/Offset/btns/ButtonOne", "wait 1"), "Your level is too low to use this item");

            uint gold = Me.money[0];
            int scroll = SlotOf(ContainerType.Item_Location_Bag, 18003);
            Play.Do("click " + Package + "ItemPackage/Panel/Sprite/" + scroll, "wait 1", "click ItemTipsPanel/Anchor/Offset/btns/ButtonOne", "wait 1");
            Assert.Equal(gold + 60, Me.money[0]);
            Assert.DoesNotContain(Me.goods, g => g.itemId == 18003);
            Play.Do("click " + Package + "Sort", "wait 1");
            Assert.NotNull(BackpackInfoManager.Instance.GetGoodsByIndex(ContainerType.Item_Location_Bag, (byte)scroll));

            byte open = BackpackInfoManager.Instance.GetBackpackInfoByType(ContainerType.Item_Location_Bag).m_openedCount;
            string ask = Play.Do("click " + Package + "ItemPackage/Panel/Sprite/" + open, "wait 1");
            Has(ask, "Opening 1 slot(s) costs 100. Open?");
            Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 1");
            byte opened = BackpackInfoManager.Instance.GetBackpackInfoByType(ContainerType.Item_Location_Bag).m_openedCount;
            Assert.True(opened > open);
            Assert.True(Me.openSlots[1] > open);

            string boots = Play.Do("click " + Package + "Toggles/Equipment", "click " + Package + "EquipPackage/Panel/Sprite/" + SlotOf(ContainerType.Item_Location_Equip_Bag, 318104), "wait 1");
            Has(boots, "EquipTipsPanel/Anchor/Offset/Top/Name: Cloth Boots");
            Has(Play.Do("click EquipTipsPanel/Anchor/Offset/btnRight/ButtonOne", "wait 1"), "Equipped");
            Assert.Equal((byte)6, Me.goods.First(g => g.itemId == 318104).bag);
            Play.Do("click PlayerInfoPanel/PanelOffset/Left/RoleBaseInfo/Equipment/List/7", "wait 1", "click EquipTipsPanel/Anchor/Offset/btnRight/ButtonOne", "wait 1");
            Assert.Equal((byte)3, Me.goods.First(g => g.itemId == 318104).bag);
            Play.Do("click " + Package + "EquipPackage/Panel/Sprite/" + SlotOf(ContainerType.Item_Location_Equip_Bag, 318104), "wait 1",
                "click EquipTipsPanel/Anchor/Offset/btnRight/ButtonThree", "wait 1", "click EquipTipsPanel/Anchor/Offset/ButtonClose");
            Assert.True(Me.goods.First(g => g.itemId == 318104).locked);
            Close("");
        }

        // A Healing Potion drunk from the bag tips shows its message (the HUD, handed the
        // heal with no hit index, leaves it rather than failing before the message).
        [Fact]
        public void DrinkingAPotionShowsItsMessage()
        {
            Play.InWorld();
            Play.Do("click MainPanel/Bottom/BottomNode/BeibaoButton", "wait 1", "click " + Package + "Toggles/Item", "wait 1");
            Play.Do("click " + Package + "ItemPackage/Panel/Sprite/" + SlotOf(ContainerType.Item_Location_Bag, 18001), "wait 1");
            Has(Play.DoClean("click ItemTipsPanel/Anchor/Offset/btns/ButtonOne", "wait 1"), "You drink the Healing Potion.");
            Close("");
        }

        // The item tips sit beside the item clicked: a slot in another column moves the tip
        // across by as much as the slot lies apart.
        [Fact]
        public void ItemTipsSitBesideTheClickedItem()
        {
            Play.InWorld();
            Play.Do("click MainPanel/Bottom/BottomNode/BeibaoButton", "wait 1", "click " + Package + "Toggles/Item", "wait 1");
            float[] item = new float[2], tip = new float[2];
            uint[] ids = { 18001, 18002 };
            for (int i = 0; i < 2; i++)
            {
                string slot = Package + "ItemPackage/Panel/Sprite/" + SlotOf(ContainerType.Item_Location_Bag, ids[i]);
                Play.Do("click " + slot, "wait 1");
                item[i] = Host.Find(slot).transform.position.x;
                tip[i] = Host.Find("ItemTipsPanel/Anchor/Offset").transform.position.x;
                Play.Do("click ItemTipsPanel/Anchor/Offset/ButtonClose", "wait 0.5");
            }
            Assert.NotEqual(item[0], item[1]);
            Assert.InRange(tip[1] - tip[0] - (item[1] - item[0]), -0.01f, 0.01f);
            Close("");
        }

        // The equipment page (character sheet, Equipment) strengthens the worn weapon
        // twice with Strengthen Stones (the stones' effects fly once loaded, with no exception) and
        // stars it up twice with Star Stones; the third star needs 50 stones, which the client
        // sends to where Star Stones come from.
        [Fact]
        public void StrengthenAndStarUpTheWornWeapon()
        {
            Play.InWorld();
            Sword(true);
            Menu(1, "click PlayerInfoPanel/PublicUI/TogglesOffset/Toggles/Intensify", "wait 1");
            string refined = Play.DoClean("click " + Intensify + "Refining/RefiningOne", "wait 3", "click " + Intensify + "Refining/RefiningOne", "wait 3");
            Has(refined, "Refining/Part/CurLevel: +2");
            Assert.Equal((byte)2, Me.refineLevels[0]);

            string stars = Play.Do("click " + Intensify + "Toggles/UpStar", "wait 1", "click " + Intensify + "UpStar/UpStarOne", "wait 1", "click " + Intensify + "UpStar/UpStarOne", "wait 1");
            Assert.Equal((byte)2, Me.starLevels[0]);
            Has(stars, "UpStar/Cost/Materials/Value: 1/[ff0000]50[-]");
            string jump = Play.Do("click " + Intensify + "UpStar/UpStarOne", "wait 1");
            Has(jump, "ItemJumpPanel/Anchor/Offset/ItemName: Star Stone");
            Has(jump, "Tips/Clone(Clone)/Label: Crafting");
            Assert.Equal((byte)2, Me.starLevels[0]);
            Play.Do("click ItemJumpPanel/Anchor/Offset/CloseBtn");
            Close("");
            Sword(false);
        }

        // With no Strengthen Stone left, strengthening sends the player to where the stones
        // come from and the level stays; the stones come back by the GM command.
        [Fact]
        public void StrengthenWithoutStonesShowsWhereTheyComeFrom()
        {
            Play.InWorld();
            Sword(true);
            int stones = GameServer.Handlers.GrowthOneJobs.Count(Me, 18011);
            Assert.True(GameServer.Handlers.GrowthOneJobs.Take(Play.host.gameServer.Players.First(s => s.role == Me), 18011, stones));
            byte level;
            Me.refineLevels.TryGetValue(0, out level);
            Menu(1, "click PlayerInfoPanel/PublicUI/TogglesOffset/Toggles/Intensify", "wait 1");
            string jump = Play.DoClean("click " + Intensify + "Refining/RefiningOne", "wait 1");
            Has(jump, "ItemJumpPanel/Anchor/Offset/ItemName: Strengthen Stone");
            Has(jump, "Refining/Part/CurLevel: +" + level);
            Play.Do("click ItemJumpPanel/Anchor/Offset/CloseBtn");
            Close("");
            Singleton<ChatManager>.Instance.SendTextChat(ChatChannel.WORLD, "&additem 18011 " + stones, 0ul, "");
            Assert.True(Play.Until(() => GameServer.Handlers.GrowthOneJobs.Count(Me, 18011) == stones), Host.Screen());
            Sword(false);
        }

        // Recasting raises the weapon's two recast attributes, the advanced recast one of
        // its three; washing rolls an extra attribute in its range, and the better value is kept.
        [Fact]
        public void RecastAndWashTheWornWeapon()
        {
            Play.InWorld();
            Sword(true);
            Menu(1, "click PlayerInfoPanel/PublicUI/TogglesOffset/Toggles/Intensify",
                "click " + Intensify + "Toggles/Recast", "wait 1");
            float before = Me.recasts[1].m_recastInfo[0].m_propValue;
            string recast = Play.Do("click " + Intensify + "Recast/Property/Enchanting", "wait 1");
            float after = Me.recasts[1].m_recastInfo[0].m_propValue;
            Assert.True(after > before);
            Has(recast, "Property/Down/Progress0/ProgressLabel: " + after + "/100");
            string advanced = Play.Do("click " + Intensify + "Recast/Toggles/Mastery", "click " + Intensify + "Recast/Mastery/Enchanting", "wait 1");
            Has(advanced, "Mastery/Property0/Property/Val: " + Me.recasts[1].m_recastInfo_ext[0].m_propValue);
            Assert.True(Me.recasts[1].m_recastInfo_ext[0].m_propValue > 1);

            string wash = Play.Do("click " + Intensify + "Toggles/Smelt", "wait 1");
            Has(wash, "SmeltProp/prop0/Range: (10-50)");
            int stones = Me.goods.First(g => g.itemId == 18015).count;
            string washed = Play.Do("click " + Intensify + "Smelt/SmeltButton", "wait 1");
            Assert.Equal(stones - 1, Me.goods.First(g => g.itemId == 18015).count);
            float kept = Me.goods.First(g => g.bag == 6 && g.itemId == 318101).props.First(p => p.m_propType == 3).m_propValue;
            Has(washed, "SmeltProp/prop0/OldValue: +" + (int)(kept + 0.5f));
            Close("");
            Sword(false);
        }

        // A Ruby and a Sapphire are inlaid into the weapon's red and blue holes; the Ruby
        // is upgraded (the upgrade panel counts it with the one in the bag) to a Ruby Lv2; the
        // weapon's tips show the gems.
        [Fact]
        public void GemsInlayAndUpgrade()
        {
            Play.InWorld();
            Sword(true);
            Menu(1, "click PlayerInfoPanel/PublicUI/TogglesOffset/Toggles/Intensify",
                "click " + Intensify + "Toggles/InlayGem", "wait 1");
            string list = Play.Do("click " + Intensify + "InlayGem/HoleList/0/InlayBtn", "wait 1");
            Has(list, "GemsList/List/GemClone(Clone)/Name: Ruby Lv1");
            Play.Do("click " + Intensify + "InlayGem/GemsList/List/GemClone(Clone)", "wait 1", "click " + Intensify + "InlayGem/HoleList/0/InlayBtn", "wait 1",
                "click " + Intensify + "InlayGem/GemsList/List/GemClone(Clone)", "wait 1");
            Assert.Equal(18031u, Me.gems[0][1]);
            Assert.Equal(18033u, Me.gems[0][2]);

            string up = Play.Do("click " + Intensify + "InlayGem/HoleList/18031/Icon", "click " + Intensify + "InlayGem/UpGem", "wait 1");
            Has(up, "InlayGemUpPanel/PreGem/Num: [00ff00]2[-]/2");
            Has(up, "InlayGemUpPanel/NextGem/Name: Ruby Lv2");
            string upgraded = Play.Do("click InlayGemUpPanel/UpButton", "wait 1");
            Has(upgraded, "HoleList/18032/Attribute/Name: Ruby Lv2");
            Assert.Equal(18032u, Me.gems[0][1]);

            string tips = Play.Do("click PlayerInfoPanel/PublicUI/TogglesOffset/Toggles/Package", "click PlayerInfoPanel/PanelOffset/Left/RoleBaseInfo/Equipment/List/0", "wait 1");
            Has(tips, "GemItem(Clone)/level: lv.2");
            Play.Do("click EquipTipsPanel/Anchor/Offset/ButtonClose");
            Close("");
            Sword(false);
        }

        // The bag's resolve button opens the resolve panel; the settings' blue quality makes
        // "select all" take the Bronze Sword, the Rusty Helmet is added by hand; both are broken
        // after the client's confirmation for the blue sword: purple essence from eq_charge and
        // Wash Stones for the sword's random attributes.
        [Fact]
        public void ResolveTwoChosenEquipments()
        {
            Play.InWorld();
            const string resolve = "ResolvePanel/Anchor/Offset/EquipResolve/";
            Play.Do("click MainPanel/Bottom/BottomNode/BeibaoButton", "wait 1", "click " + Package + "EquipPackage/decompose", "wait 1");
            int stones = Me.goods.First(g => g.itemId == 18015).count;
            var equips = BackpackInfoManager.Instance.GetEquipList(0);
            Assert.True(equips.Exists(e => e.m_id == 318103) && equips.Exists(e => e.m_id == 318105), Host.Screen());
            // The settings' qualities choose what "select all" takes: blue only (the sword), not white.
            Play.Do("click " + resolve + "Setting", "wait 1", "click ResolveSettingPanel/Anchor/Offset/Quality/1", "click ResolveSettingPanel/Anchor/Offset/Quality/3",
                "click ResolveSettingPanel/Anchor/Offset/SaveBtn", "wait 1");
            Has(Play.Do("click " + resolve + "SelectAll", "wait 1"), "ResolveGet: +10");
            string chosen = Play.Do("click " + resolve + "EquipPanel/Item/" + equips.FindIndex(e => e.m_id == 318105), "wait 1");
            Has(chosen, "ResolveGet: +20");
            string ask = Play.Do("click " + resolve + "ResolveBtn", "wait 1");
            Has(ask, "Resolving also gives Wash Stonex8.");
            string done = Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 1");
            Has(done, "Material/Purple: 20");
            Assert.DoesNotContain(Me.goods, g => g.itemId == 318103 || g.itemId == 318105);
            Assert.Equal(stones + 8, Me.goods.First(g => g.itemId == 18015).count);
            Play.Do("click ResolvePanel/Anchor/Offset/Close_Button");
            Close("");
        }

        // Item crafting: the crafting panel (function menu, Crafting) lists the item recipes;
        // crafting a Star Stone without its five Refine Essences gets the client's text; a
        // Strengthen Stone is crafted from a Recast Stone.
        [Fact]
        public void CraftAnItemFromMaterials()
        {
            Play.InWorld();
            const string items = "CompoundPanel/PanelOffset/Content/Items/";
            string page = Menu(51, "wait 1");
            Has(page, "ItemList/Panel/List/p_1/Name: Stones");
            Has(page, "Detail/NeedMaterial/0/Item(Clone)/Num: 0/[ff0000]5[-]");
            Has(Play.Do("wait 3", "click " + items + "Detail/MakeButton", "wait 1"), "Not enough materials");
            Assert.DoesNotContain(Me.goods, g => g.itemId == 18013);

            int stones = Me.goods.First(g => g.itemId == 18011).count, recast = Me.goods.First(g => g.itemId == 18014).count;
            Play.Do("click " + items + "ItemList/Panel/List/p_1", "click " + items + "ItemList/Panel/List/1802", "wait 1", "click " + items + "Detail/MakeButton", "wait 1");
            Assert.Equal(stones + 1, Me.goods.First(g => g.itemId == 18011).count);
            Assert.Equal(recast - 1, Me.goods.First(g => g.itemId == 18014).count);
            Play.Do("click CompoundPanel/PublicUI/TopLeft/Close");
        }

        // Item crafting: the crafting panel closed right after Make; the craft's answer still
        // lands (the Strengthen Stone is in the bag) and the client logs no exception for the
        // panel that is gone.
        [Fact]
        public void CraftAnsweredAfterThePanelIsClosed()
        {
            Play.InWorld();
            const string items = "CompoundPanel/PanelOffset/Content/Items/";
            Menu(51, "wait 1");
            Play.Do("click " + items + "ItemList/Panel/List/p_1", "click " + items + "ItemList/Panel/List/1802", "wait 1");
            int stones = Me.goods.First(g => g.itemId == 18011).count;
            var thrown = Play.Thrown(() =>
            {
                Play.host.Command("click " + items + "Detail/MakeButton");
                Play.host.Command("click CompoundPanel/PublicUI/TopLeft/Close");
                Play.Do("wait 1");
            });
            Assert.True(thrown.Count == 0, string.Join("\n", thrown));
            Assert.Null(Play.Panel<ResourceMakePanel>());
            Assert.Equal(stones + 1, Me.goods.First(g => g.itemId == 18011).count);
        }

        // The equipment exchange (function menu) lists the level groups of the
        // role's career; a Steel Sword is exchanged, after the client's confirmation, for bound
        // gold and two Strengthen Stones; the level 10 group's boots are beyond the role's level.
        [Fact]
        public void ExchangeAFixedEquipment()
        {
            Play.InWorld();
            const string list = "FixedEquipExchangePanel/Anchor/Offset/EquipItem/Panel/List/";
            Has(Menu(36, "wait 1"), list + "1811/Info/Need2/Num: " + Me.goods.Where(g => g.itemId == 18011).Sum(g => g.count) + "/[00ff00]2[-]");
            int swords = Me.goods.Count(g => g.itemId == 318106);
            Play.Do("click " + list + "1811/BtnPoint/Button", "wait 1", "click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 1");
            Assert.Equal(swords + 1, Me.goods.Count(g => g.itemId == 318106));
            Assert.True(Play.Until(() => BackpackInfoManager.Instance.GetEquipListById(318106).Count == swords + 1), Host.Screen());
            Has(Play.Do("click FixedEquipExchangePanel/Anchor/Offset/EquipOfLevel/Panel/List/2", "wait 1"), list + "1821/BtnPoint/Button/Desc: Level too low");
            Play.Do("click FixedEquipExchangePanel/Anchor/Offset/Close_Button");
        }

        // The equipment crafting page (function menu) lists the level 1 gear;
        // a Steel Sword is crafted from two Iron Ingots; the Cloth Boots' five are more than the
        // role has left, and the client's text says so.
        [Fact]
        public void CraftAnEquipmentFromMaterials()
        {
            Play.InWorld();
            const string list = "CompoundPanel/PanelOffset/Content/Equips/Detail/Panel/List/ItemClone(Clone)";
            int ingots = Me.goods.Where(g => g.itemId == 18042).Sum(g => g.count), swords = Me.goods.Count(g => g.itemId == 318106);
            Has(Menu(50, "wait 1"), "ItemClone(Clone)/Name: Steel Sword");
            Play.Do("click " + list + "#1/Make", "wait 1");
            Assert.Equal(swords + 1, Me.goods.Count(g => g.itemId == 318106));
            Assert.Equal(ingots - 2, Me.goods.Where(g => g.itemId == 18042).Sum(g => g.count));
            Has(Play.Do("click " + list + "#2/Make", "wait 1"), "Not enough materials");
            Assert.Equal(ingots - 2, Me.goods.Where(g => g.itemId == 18042).Sum(g => g.count));
            Play.Do("click CompoundPanel/PublicUI/TopLeft/Close");
        }

        // The god weapon page (function menu, God weapon) activates the first weapon for a
        // shard, after the client's confirmation, and levels it (its skill level goes with it) for
        // two shards and bound gold; the next level's fifty shards show short.
        [Fact]
        public void GodWeaponActivatesAndLevelsUp()
        {
            Play.InWorld();
            const string weapon = "WeaponImprovePanel/Anchor/Offset/Content/";
            Has(Menu(34, "wait 1"), "BaseDesc/Material/Desc: 3/1");
            Play.Do("click " + weapon + "BaseDesc/ActiveBtn", "wait 1", "click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 1");
            Assert.Equal(1, Me.weaponLevels[1]);
            Assert.Equal(18201u, Singleton<WeaponImproveManager>.Instance.GetWeaponInfoById(1).skillId);
            string up = Play.Do("click " + weapon + "BaseInfo/LvUp/Buttons/WeaponImpro", "wait 1");
            Has(up, "BaseInfo/Level: Level 2");
            Has(up, "LvUp/Cost2: 0/[ff0000]50[-]");
            Assert.Equal(2, Me.weaponLevels[1]);
            Play.Do("click WeaponImprovePanel/Anchor/Offset/CloseButton");
        }

        // The stand-in takes a skill level's cost from the role as the table gives it: a level
        // whose bound gold (with the gold that may stand in for it) the role lacks is refused,
        // even when the client sends it, and nothing is taken.
        [Fact]
        public void SkillLevelBeyondTheRolesMoneyIsRefused()
        {
            Play.InWorld();
            uint bound = Me.money[1], gold = Me.money[0];
            uint level = Me.skills[18201];
            Me.skills[18201] = 2;
            Network.Networker.Instance.SendMessage(new Network.Messages.U2GS_UpSkill { m_id = 18201, m_type = 1 });
            Play.Do("wait 1");
            Assert.Equal(2u, Me.skills[18201]);
            Assert.Equal(bound, Me.money[1]);
            Assert.Equal(gold, Me.money[0]);
            Me.skills[18201] = level;
        }

        // A locked equipment stays whole when a resolve names it.
        [Fact]
        public void ResolveLeavesALockedEquipment()
        {
            Play.InWorld();
            GameServer.Good boots = Me.goods.FirstOrDefault(g => g.itemId == 318104 && g.bag == 3);
            Assert.NotNull(boots);
            bool locked = boots.locked;
            boots.locked = true;
            Network.Networker.Instance.SendMessage(new Network.Messages.U2GS_EquipResolve { m_equipUIDs = new System.Collections.Generic.List<ulong> { boots.uid } });
            Play.Do("wait 1");
            Assert.Contains(boots, Me.goods);
            boots.locked = locked;
        }
    }
}
