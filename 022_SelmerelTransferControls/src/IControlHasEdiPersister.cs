/*
 * Lets a control expose an EdiPersister that others can read and replace.
 */
using Selmerel.Edi;

namespace Selmerel.TransferControls
{
    internal interface IControlHasEdiPersister
    {
        EdiPersister EdiPersister { get; set; }
    }
}
