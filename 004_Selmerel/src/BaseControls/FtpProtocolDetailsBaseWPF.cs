/*
 * Base for protocol-detail panels: assigning Details stores it and calls the virtual RefreshView,
 * and subclasses use Suspended to silence their change handlers meanwhile.
 */
using System.Windows.Controls;
using Selmerel.Core;

namespace Selmerel.BaseControls
{
    public class FtpProtocolDetailsBaseWPF : BaseUserControlWPF
    {
        protected virtual void RefreshView()
        {
        }

        protected bool Suspended { get; set; }


        private RemoteFileProtocolDetails _Details;

        public virtual RemoteFileProtocolDetails Details
        {
            get { return _Details; }
            set
            {
                _Details = value;
                RefreshView();
            }
        }
    }

}
