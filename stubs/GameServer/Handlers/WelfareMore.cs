// Game server stand-in, issue 26's rest: the growth gifts (the welfare panel's page: the fund is
// bought as the mall's menu-7 good, then each Cfgkoreangift gift of a level reached is claimed
// once for its diamonds) and the cash gift packs (OperationActivity's CashGiftBag and
// OnlinePromotion tiers of the settings' "welfare.business", sent at world entry).
using System.Collections.Generic;
using Database;
using Network.Messages;

namespace GameServer
{
    public sealed partial class Role
    {
        /// <summary>The growth gifts as PlayerVarReadOnly_KoreaGift packs them: gifts received, bit (id - 1) each (low 16 bits); the fund bought (bit 16).</summary>
        public uint growGift;
    }
}

namespace GameServer.Handlers
{
    public sealed class WelfareMoreJobs : IHandlers
    {
        /// <summary>GameSettingType.PlayerVarReadOnly_KoreaGift.</summary>
        const ushort KoreaGiftVariant = 25014;
        /// <summary>The switches: GlobalBitVarReadOnly_GrowUp (the growth gifts page), _Business_CashGift (the cash gift menu).</summary>
        static readonly uint[] Switches = { 1673630, 1673658 };
        /// <summary>U2GS_RechargeGettingEvent's type for a growth gift (GrowGift).</summary>
        public const uint GrowGiftClaim = 101;
        /// <summary>The mall's menu of the growth fund (GrowGift reads the good of menu 7).</summary>
        const int FundMenu = 7;
        /// <summary>OperationActivityType.CashGiftBag and OnlinePromotion.</summary>
        const byte CashGiftBag = 6, OnlinePromotion = 8;

        public void Register(Server server)
        {
            server.enteredWorld += s =>
            {
                List<SwitchVariantInfo> bits = new List<SwitchVariantInfo>();
                foreach (uint b in Switches) bits.Add(new SwitchVariantInfo { m_bitIndex = b, m_bitValue = true });
                s.Send(new Any_UpdateBitVariant { m_updateVariantList = bits });
                SendGrowGift(s);
                // The cash gift packs, which the client's CashGiftPanel.OpenCashPanel looks for before asking their progress.
                List<Business> packs = WelfareJobs.Businesses(server, CashGiftBag);
                packs.AddRange(WelfareJobs.Businesses(server, OnlinePromotion));
                if (packs.Count > 0) s.Send(new GS2U_BusinessInfo { m_lists = packs });
            };
        }

        static void SendGrowGift(Session s)
        {
            s.Send(new GS2U_VariantInfo { m_variantList = new List<VariantInfo> { new VariantInfo { m_index = KoreaGiftVariant, m_value = s.role.growGift } } });
        }

        /// <summary>Whether the mall good is the growth fund (Economy's answer to U2GS_ItemBuyRequest2 then gives no item).</summary>
        public static bool IsGrowthFund(uint dbId)
        {
            Cfgmall row = Cfgmall.Get((int)dbId);
            return row != null && row.type == FundMenu;
        }

        /// <summary>The growth fund bought (paid already): its gifts can be claimed.</summary>
        public static void FundBought(Session s)
        {
            s.role.growGift |= 1u << 16;
            SendGrowGift(s);
        }

        /// <summary>A growth gift: the fund bought, the gift's level reached, once; its diamonds (bound).</summary>
        public static void ClaimGrowGift(Session s, uint id)
        {
            Cfgkoreangift gift = Cfgkoreangift.Get((int)id);
            Role r = s.role;
            if (gift == null || id == 0 || id > 16 || (r.growGift >> 16) == 0 || r.level < gift.lv || (r.growGift & (1u << ((int)id - 1))) != 0) return;
            r.growGift |= 1u << ((int)id - 1);
            EconomyJobs.AddMoney(s, WealthType.BindDiamond, (uint)gift.diamond);
            SendGrowGift(s);
        }
    }
}
