/*
 * Internal contract that reports whether it applies to a given flow document.
 */
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    internal interface ICommandDocumentSpecific
    {
        bool IsApplicable(FlowDocument document);
    }
}
