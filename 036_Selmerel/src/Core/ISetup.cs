namespace Selmerel.Core
{
    /// <summary>
    /// Interface for an object that is used to setup something.
    /// </summary>
    public interface ISetup
    {
        /// <summary>
        /// Setup method.
        /// </summary>
        /// <param name="context">Setup context.</param>
        void Setup(SetupContext context);
    }
}
