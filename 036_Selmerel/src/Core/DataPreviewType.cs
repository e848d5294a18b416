namespace Selmerel.Core
{
    /// <summary>
    /// Output is zero and is therefore the default.
    /// </summary>
    public enum DataPreviewType
    {
        Output,
        Input
    }
}
