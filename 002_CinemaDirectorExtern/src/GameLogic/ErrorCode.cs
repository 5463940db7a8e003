/*
 * Maps numeric error codes to localized message text and a tip type. The data is read once from
 * the ErrorCode.bt binary table into three parallel arrays.
 */
using System.IO;
using UnityEngine;
using Database;
using Common;
using System.Runtime;

namespace GameLogic
{
    static public class ErrorCode
    {
        private static bool hasInit = false;
        private static int size;
        private static int[] arrCodeId;
        private static int[] arrLocalizeId;
        private static int[] arrType;
        /// <summary>
        /// Linear search over the loaded codes. On a miss, it logs, returns false and sets content
        /// to the code's number as text with type 0.
        /// </summary>
        static public bool GetCodeDesc(int code,out string content, out int type)
        {
            Init();
            content = string.Empty;
            type = 0;
            for (int i=0;i<size;i++)
            {
                if(arrCodeId[i] == code)
                {
                    content = Dataset.LocalizeString(arrLocalizeId[i]);
                    type = arrType[i];
                    // A stored type of 0 is replaced with ERROR_TIP_TYPE.TOP.
                    if(type == 0)
                    {
                        type = (int)ERROR_TIP_TYPE.TOP;
                    }
                    return true;
                }
            }
            Debug.LogError("undefine errorcode id:"+code);
            content = code.ToString();
            return false;
        }


        static void Init()
        {
            if(hasInit)
                return;
            // Set before loading, so a failed or partial load is not retried.
            hasInit = true;
            string path = FileUtils.GetAssetRoot() + "/Database/ErrorCode.bt";
            // On iPhone, if the file is not under the asset root, it falls back to the streaming
            // assets copy.
            if (Application.platform == RuntimePlatform.IPhonePlayer && !File.Exists(path))
            {
                path = Application.streamingAssetsPath + "/Database/ErrorCode.bt";
            }
            ByteArray ba = new ByteArray(path);
            
            size = ba.Read_int();
            arrCodeId = new int[size];
            arrLocalizeId = new int[size];
            arrType = new int[size];
    
            // Records start right after the leading count; each record is three ints: code,
            // localize id and type.
            ba.position = 4;
   
            for (int i = 0; i < size; i++)
            {
                // Stops early and logs when too few bytes remain; unread slots keep the array
                // default of 0.
                if (ba.position > ba.length - 3)
                {
                    Debug.LogError("解析ErrorCode.bt出错");
                    break;
                }
                arrCodeId[i] = ba.Read_int();
                arrLocalizeId[i] = ba.Read_int();
                arrType[i] = ba.Read_int();
            }
            // A well-formed file is consumed exactly to its end.
            if (ba.position != ba.length)
            {
                Debug.LogError("解析ErrorCode.bt出错2");
            }
        }
    }
}
