namespace Selmerel.IDE
{
    /// <summary>
    /// Contract to provide the ability to goto a line.
    /// </summary>
    public interface ISupportsGoToLine
    {
        /// <summary>
        /// With the default of 0, the implementation decides the upper line limit.
        /// </summary>
        void GoToLine(int MaxLineNumber = 0);
    }
}
