/*
 * Internal port flags for accepting and exposing multiple links.
 */
namespace Selmerel.TransferControls
{
    internal interface IPort
    {
        bool AcceptsMultipleLinks { get; set; }

        bool ExposesMultipleLinks { get; set; }
    }
}
