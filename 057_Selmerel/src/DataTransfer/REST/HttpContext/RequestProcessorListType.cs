namespace Selmerel.DataTransfer.REST.HttpContext
{
    /// <remarks>
    /// Numbers must not be changed. Some settings (API paths) rely on
    /// this enum's integral values in string format
    /// </remarks>
    public enum RequestProcessorListType
    {
        /// <summary>
        /// Values are persisted as strings in settings, so renumbering or reordering these breaks
        /// existing API paths.
        /// </summary>
        PublishingApi = 0,
        
        /// <summary>
        /// New members must take new numbers; existing numbers must stay as they are.
        /// </summary>
        PublishingApiAsync = 1,
        FileUpload = 2,
        FileDownload = 3,
        As2Api = 4,
        CapiApi = 5,
        GetStatusById = 6,
        GetResponseById = 7,
        Agent = 8,
        OData = 9
    }
}
