namespace Selrifen.Update.Enum
{
    /// <summary>
    /// The steps of an update, in the order they run. The names are reported to the flow
    /// callbacks as strings.
    /// </summary>
    public enum FlowEnum
    {
        Flow1TransResource,
        Flow2LocalXml,
        Flow3RemoteXml,
        Flow4DownloadClient,
        Flow5DownloadBaseRes,
        Flow6ReleaseBaseRes,
        Flow7DownloadMapFile,
        Flow7ExDownloadMapFile,
        Flow8CheckResource,
        Flow8ExCheckResource,
        Flow9RepairResource,
    }
}
