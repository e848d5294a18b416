namespace Selmerel.IDE
{
    /// <summary>
    /// Provides verification functionality for a module document.
    /// </summary>
    public interface ISupportsVerify
    {
        /// <summary>
        /// Gets the object to be verified.
        /// </summary>
        object VerifyObject { get; }

    }
}
