/*
 * Base for commands that act on a Cdc table event. It sets a placeholder menu icon and the
 * category and holds the event. Both the command and its popup entry are enabled only when the
 * base allows it and an event is set.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using System.Windows.Forms;

namespace Selmerel.Transfer.Wizards
{
    public abstract class DataflowCommandCdcTableBase : CommandBase
    {
        public DataflowCommandCdcTableBase()
        {
            MenuImage = IconManager.MissingIconImage;
            Category = "Cdc Table";
        }

        public DataflowItemDataEventDbTableCdc Event { get; set; }

        public override bool Enabled
        {
            get
            {
                return base.Enabled && Event != null;
            }
        }

        public override bool PopupEnabled
        {
            get { return Enabled; }
        }
    }
}
