namespace WcfSamples.DynamicProxy
{
    /// <summary>
    /// A problem found while importing service metadata.
    /// </summary>
    public class MetadataConversionError
    {
        public MetadataConversionError(string message, bool isWarning = false)
        {
            Message = message;
            IsWarning = isWarning;
        }

        public string Message { get; }

        public bool IsWarning { get; }
    }
}
