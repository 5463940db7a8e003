/*
 * Static wrappers for statistics SDK calls. Each public method except tdgaOnStart passes its own
 * name as a string, followed by its arguments in order, to the single private callSdkApi.
 * TalkingDataInterface calls these after its own login-server check.
 */
namespace PlatformHelper{
public class CPFCThirdStatistics
{   
    private const string SDK_JAVA_CLASS = "com.haowan.selrifen.sdk.takingdata.api.ThirdStats";

    /// <summary>
    /// Takes the API name first and the values as a params object array, so numbers arrive boxed
    /// and in the caller's order.
    /// </summary>
    private static void callSdkApi(string apiName, params object[] args)
    {
    }

    public static void tdgaOnStart(string appid, string channel)
    {
    }

    /// <summary>
    /// The string passed matches the method's own name, as in every wrapper below, so renaming one
    /// means changing both.
    /// </summary>
    public static void tdgaSetAccount(string accountId)
    {
        callSdkApi("tdgaSetAccount", accountId);
    }

    public static void tdgaSetAccountType(int accountType)
    {
        callSdkApi("tdgaSetAccountType", accountType);
    }

    public static void tdgaSetAccountName(string name)
    {
        callSdkApi("tdgaSetAccountName", name);
    }

    public static void tdgaSetLevel(int level)
    {
        callSdkApi("tdgaSetLevel", level);
    }

    public static void tdgaSetGender(int gender)
    {
        callSdkApi("tdgaSetGender", gender);
    }

    public static void tdgaSetAge(int age)
    {
        callSdkApi("tdgaSetAge", age);
    }

    public static void tdgaSetGameServer(string gameServer)
    {
        callSdkApi("tdgaSetGameServer", gameServer);
    }

    /// <summary>
    /// The order here fixes what callSdkApi receives: order id, item id, amount, currency type,
    /// virtual amount, payment type.
    /// </summary>
    public static void tdgaOnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
    {
        callSdkApi("tdgaOnChargeRequest", orderId, iapId, currencyAmount, currencyType, virtualCurrencyAmount, paymentType);
    }

    public static void tdgaOnChargeSuccess(string orderId)
    {
        callSdkApi("tdgaOnChargeSuccess", orderId);
    }

    public static void tdgaOnReward(double virtualCurrencyAmount, string reason)
    {
        callSdkApi("tdgaOnReward", virtualCurrencyAmount, reason);
    }

    public static void tdgaOnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
    {
        callSdkApi("tdgaOnPurchase", item, itemNumber, priceInVirtualCurrency);
    }

    public static void tdgaOnUse(string item, int itemNumber)
    {
        callSdkApi("tdgaOnUse", item, itemNumber);
    }
    
    public static void tdgaOnBegin(string missionId)
    {
        callSdkApi("tdgaOnBegin", missionId);
    }
    
    public static void tdgaOnCompleted(string missionId)
    {
        callSdkApi("tdgaOnCompleted", missionId);
    }
    
    public static void tdgaOnFailed(string missionId, string cause)
    {   
        callSdkApi("tdgaOnFailed", missionId, cause);
    }

    public static void tdgaOnEvent(string eventId, string jsonEventData)
    {
        callSdkApi("tdgaOnEvent", eventId, jsonEventData);
    }


    private static void Log(string msg)
    {
        Common.ULogFile.sharedInstance.LogEx("RunningLog", msg);
    }
}
}
