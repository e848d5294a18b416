/*
 * A dialog that edits one web connection through its embedded connection control. When OK is
 * pressed, it records the resulting connection as an XML entry in the user's most-recently-used
 * list under the control's tag name.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for FormWebConnection2WPF.xaml
    /// </summary>
    public partial class FormWebConnection2WPF : OKCancelDialogFormWPF
    {
        public FormWebConnection2WPF()
        {
            InitializeComponent();
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FtpConnectInfo CurrentInstance
        {
            get => webConnectionControl.Connection;
            // The control receives a new FtpConnectInfo built from the value, not the caller's
            // instance.
            set => webConnectionControl.Connection = new FtpConnectInfo(value);
        }
        
        public int DefaultPortNumber
        {
            get => webConnectionControl.DefaultPortNumber;
            set => webConnectionControl.DefaultPortNumber = value;
        }
        
        protected override void bitmapButtonOK_Click(Object sender, EventArgs e)
        {
            base.bitmapButtonOK_Click(sender, e);
            // This runs after the base OK handler. It stores the connection as it stands then,
            // serialized to XML, with an empty third argument.
            JaldaLinContext.Client.UserContext.AddMruInstance(webConnectionControl.MruTagName, XmlConverter.ClassObjectToXml(webConnectionControl.Connection), string.Empty);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            // Replaces the title set by the base class with the connection-form caption.
            Title = Localizable.Controls.FormFtpConnection_Text;
        }
    }
}
