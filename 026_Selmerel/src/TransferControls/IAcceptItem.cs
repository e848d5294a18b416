/*
 * Contract for a receiver that takes a toolbox item handed to it.
 */
namespace Selmerel.TransferControls
{
    public interface IAcceptItem
    {
        void AcceptItem(ToolboxItem item);
    }
}
