/*
 * Internal link state: label, deletability, error status and message, and link style.
 */
namespace Selmerel.TransferControls
{
    internal interface ILink
    {
        string LinkLabel { get; set; }

        bool CanUserDelete { get; set; }

        ErrorStatus ShapeStatus { get; set; }

        LinkStyle LinkStyle { get; set; }

        string ErrorMessage { get; set; }
    }
}
