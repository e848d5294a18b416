/*
 * Internal shape contract: header text, error status and message, and context menu building.
 */
namespace Selmerel.TransferControls
{
    internal interface IShape
    {
        string HeaderText { get; set; }

        ErrorStatus ShapeStatus { get; set; }

        string ErrorMessage { get; set; }

        void BuildContextMenu();
    }
}
