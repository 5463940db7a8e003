namespace Selrifen.Update.Enum
{
    /// <summary>
    /// The code passed to the finish callback when an update fails.
    /// </summary>
    public enum ErrorCodeEnum
    {
        None = 0,
        User_Operation,
        Demand_Download_Section_Failed,
        Download_Section_Failed,
        Download_Unstable,
        Local_Xml_No_Exist,
        MD5_Verify_Failed,
        Parse_LXml_err,
        Parse_MapFile_err,
        Parse_RXml_Err,
        RXml_MD5_Err,
        RXml_No_Exit,
        RXml_Version_Path_Err,
        Save_LocalXml_Err,
        Trans_Res_Failed,
        Unzip_Res_Failed,
        Abort,
    }
}
