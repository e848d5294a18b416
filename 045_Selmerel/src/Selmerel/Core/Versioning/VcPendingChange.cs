/*
 * A checked-out version-control item whose text form is a localized message.
 */
using Selmerel.Localization;

namespace Selmerel.Core.Versioning
{
    public class VcPendingChange : VcItem
    {
        public long ServerItemId { get; set; }
        public string TooltipText { get; set; }

        public override string ToString()
        {
            // Fills placeholders 0 to 2 with server path, date and action.
            return string.Format(Localizable.Messages.P0CheckedOutOnP1ToP2.Text, ItemServerPath, Date, VcAction);
        }
    }
}
