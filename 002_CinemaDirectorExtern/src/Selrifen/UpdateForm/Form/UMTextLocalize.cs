/*
 * Maps each UMTextDef value to a fixed update-screen message by using the enum's integer value as
 * an index into a string table.
 */
namespace Selrifen.UpdateForm.Form
{
    public static class UMTextLocalize
    {
        /// <summary>
        /// Must equal the number of entries in arrText (43, indices 0 to 42); a smaller value hides
        /// the last messages and a larger one would index past the array.
        /// </summary>
        private static int textCount = 43;
        /// <summary>
        /// Order must match the integer values of UMTextDef; messages with placeholders such as
        /// {0:F2} are returned unformatted for the caller to fill.
        /// </summary>
        private static string[] arrText = 
        {
            "退出遊戲？",
            "確定",
            "取消",
            "當前不是WIFI網路，可能會產生流量，確定要繼續嗎？",
            "繼續",
            "退出",
            "當前網路不可用，請檢查網路",
            "轉移資源（不耗流量）",
            "資源初始化",
            "更新用戶端版本",
            "更新分段資源",
            "釋放資源（不耗流量）",
            "資源檢查",
            "資源更新",
            "資源載入中",
            "轉移(不耗流量):",
            "開始資源預載入",
            "資源初始化失敗({0})",
            "網路已斷開，請檢查網路後重試!",
            "重試",
            "網路異常",
            "下載map檔失敗",
            "下載RemoteVersion.xml失敗",
            "網路不穩定", // 23
            "LocalXml不存在",
            "map檔md5不正確",
            "LocalXml解析失敗",
            "Map檔解析失敗",
            "RemoteXml解析失敗",
            "RemoteXml檔md5不正確",
            "RemoteXml文件不存在",
            "RemoteXml路徑不正確",
            "LocalXml保存失敗",
            "資源轉移失敗 請檢查記憶體是否足夠",
            "釋放資源失敗",
            "中斷操作",
            "用戶端下載失敗，請檢查網路或剩餘存儲空間！",
            "有 {0:F2}{1} 遊戲資源需要更新!",
            "遊戲過程中需要下載{0:F1}MB資源",
            "([ff0000]當前不是WIFI網路，請注意流量[-])",
            "需下載{0:F2}MB資源才能進入，是否下載？",
            "下載",
            "您的遊戲版本較低，需要更新用戶端（{0:F2}{1}），是否立即更新？",
        };

        public static string GetString(UMTextDef textDef)
        {
            int index = (int)textDef;
            // An out-of-range value, such as 43 or -1, falls back to the enum name rather than
            // throwing.
            if (index < 0 || index >= textCount)
            {
                return textDef.ToString();
            }
            return arrText[index];
        }
    }
}
