/*
 * A document window whose content is a new sequence maintenance control, titled with the localized
 * sequences string.
 */
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
    public class DocumentWindowSequencesWPF : DocumentWindowBaseWPF
    {
        public DocumentWindowSequencesWPF(IDocumentWindow holder) : base(holder)
        {
            Content = new SequenceMaintenanceControlWPF();
            Text = Strings.Sequences;
        }
    }
}
