namespace Selmerel.DataTransfer.Atl
{
    /// <summary>
    /// Deines the State of host of a textEditor
    /// </summary>
    public interface ICanSelectCommand
    {
        /// <summary>
        /// Toggles the <see cref="IsSelectingCommand"/> value
        /// </summary>
        void ToggleIsSelectingCommand(bool isSelectingCommand);
    }
}
