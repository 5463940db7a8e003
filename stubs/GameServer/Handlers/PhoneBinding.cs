// Game server stand-in: the welfare panel's phone binding. SmsService stands in for the
// platform's sign-in service at the address the platform's EveData names ("auth"): MobileBind posts the
// number to its "send", and it answers with a verify id; it sends no SMS, the code it made stays readable
// here (SmsService.Sent). At world entry the switch that shows the page (1673603, Hide_MobileBind), and the
// page's state (sign-in slot 8, in Welfare.cs's GS2U_SignIn); U2GS_BindPhone binds when the code matches the one sent to that number,
// BindPhoneAwardGet takes the reward (the page's items, into the bag) once.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using Network.Messages;

namespace GameServer
{
    public sealed partial class Role
    {
        /// <summary>The bound phone number (0: none) and whether its reward was taken.</summary>
        public ulong phone;
        public bool phoneRewardTaken;
    }

    /// <summary>The platform's sign-in/SMS service stand-in: POST .../send (access_token, type, tell) → a verify id.</summary>
    public sealed class SmsService : IDisposable
    {
        /// <summary>The codes "sent": verify id → (number, code).</summary>
        public static readonly ConcurrentDictionary<string, (string tell, string code)> Sent = new ConcurrentDictionary<string, (string, string)>();
        static readonly Random s_Codes = new Random();

        readonly HttpListener m_Listener = new HttpListener();
        public readonly string address;

        public SmsService(int port)
        {
            address = "http://127.0.0.1:" + port + "/auth/";
            m_Listener.Prefixes.Add(address);
        }

        public void Start()
        {
            m_Listener.Start();
            m_Listener.BeginGetContext(OnRequest, null);
        }

        void OnRequest(IAsyncResult ar)
        {
            HttpListenerContext context;
            try { context = m_Listener.EndGetContext(ar); m_Listener.BeginGetContext(OnRequest, null); }
            catch (Exception) { return; }
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            var form = HttpUtility.ParseQueryString(body);
            string answer;
            if (!context.Request.Url.AbsolutePath.EndsWith("/send") || string.IsNullOrEmpty(form["access_token"]) || string.IsNullOrEmpty(form["tell"]))
                answer = "{\"error_code\":\"PAB100\",\"data\":{}}";
            else
            {
                string id = Guid.NewGuid().ToString("N");
                string code;
                lock (s_Codes) code = s_Codes.Next(100000, 1000000).ToString();
                Sent[id] = (form["tell"], code);
                Console.Error.WriteLine("[SmsService] code for " + form["tell"] + ": " + code);
                answer = "{\"error_code\":\"P0000\",\"data\":{\"verify_id\":\"" + id + "\"}}";
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            try { m_Listener.Close(); } catch (Exception) { }
        }
    }
}

namespace GameServer.Handlers
{
    public sealed class PhoneBinding : IHandlers
    {
        const uint MobileBindSwitch = 1673603;
        const byte MobileBindSlot = 8, Check = 0, Checked = 1, UnCheck = 2;
        // Server error code (ErrorCode.10-phone.txt): a wrong verification code.
        const uint ErrWrongCode = 2611;

        public void Register(Server server)
        {
            server.enteredWorld += s => s.Send(new Any_UpdateBitVariant
            {
                m_updateVariantList = new List<SwitchVariantInfo> { new SwitchVariantInfo { m_bitIndex = MobileBindSwitch, m_bitValue = true } },
            });
            server.On<U2GS_BindPhone>((s, msg) =>
            {
                if (s.role.phone != 0) return;
                if (msg.m_verifyid == null || !SmsService.Sent.TryGetValue(msg.m_verifyid, out var sent)
                    || sent.tell != msg.m_phoneNum.ToString() || sent.code != (msg.m_content ?? "").Trim())
                {
                    s.Send(new GS2U_Error { m_errorCode = ErrWrongCode, m_params = new List<string>() });
                    return;
                }
                SmsService.Sent.TryRemove(msg.m_verifyid, out _);
                s.role.phone = msg.m_phoneNum;
                s.Send(new GS2U_BindPhoneResult { m_isSuccess = true });
            });
            server.On<BindPhoneAwardGet>((s, msg) =>
            {
                if (s.role.phone == 0 || s.role.phoneRewardTaken) return;
                s.role.phoneRewardTaken = true;
                foreach (SignItem item in State(s.role).m_itemList) EconomyJobs.Give(s, item.m_itemID, item.m_itemNumber);
                s.Send(new BindPhoneAwardGet());
            });
        }

        /// <summary>The page's state in the sign-in list's slot 8 (sent with the daily sign-in's, Welfare.cs): UnCheck (not bound), Check (bound), Checked (reward taken).</summary>
        public static SignInInfo State(Role r)
        {
            byte state = r.phone == 0 ? UnCheck : r.phoneRewardTaken ? Checked : Check;
            return new SignInInfo
            {
                m_signType = MobileBindSlot, m_signState = state,
                m_itemList = new List<SignItem> { new SignItem { m_itemID = 26001, m_itemNumber = 2 }, new SignItem { m_itemID = 26002, m_itemNumber = 1 } },
            };
        }
    }
}
