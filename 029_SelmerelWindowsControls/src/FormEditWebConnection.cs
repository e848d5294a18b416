/*
 * A dialog with OK and Cancel that edits connection details inside an embedded control; the
 * Connection property passes through to that control, and the title text is localized.
 */
using Selmerel.Localization;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public partial class FormEditWebConnection : OKCancelDialogForm 
    {
        /// <summary>
        /// Holds no copy of its own: reads and writes go straight to the embedded control.
        /// </summary>
        public FtpConnectInfo Connection
        {
            get { return this.webConnectionControl21.Connection; }
            set { this.webConnectionControl21.Connection = value; }
        }

        public FormEditWebConnection()
        {
            InitializeComponent();
        }

        protected override void LocalizeStrings()
        {
            this.Text = Localizable.Controls.EditCloudConnection;
            base.LocalizeStrings();
        }
        
    }
}
