/*
 * Wizard page for the mail server connection of an email source item. OnActionChanged loads the
 * item's web info into the connection control. CanMoveNext first checks the URL stored on the
 * item. It then copies the control's connection into the item and records it in the MRU list.
 * Finally it opens an IMAP or POP3 connection as a test. Any failure in these steps blocks the
 * move.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Rebex.Net;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "DatabaseConnectionPage", Title = "Cloud Connection",
        Tooltip = "Specify your Web Info. Enter the cloud connection details and credentials Or, you can use an existing web source by selecting it from the Data Source dropdown.")]
    public class WizardPageWebConnectInfo : WizardPageBase
    {
        protected BaseControls.WebConnectionControl webConnectionControl;

        #region CTOR
        public WizardPageWebConnectInfo()
        {
            InitializeComponent();
        }
        #endregion

        public override bool CanMoveNext
        {
            get
            {
                if (!base.CanMoveNext)
                    return false;
                // The URL is read from the item's EmailConnection, before the control's connection
                // is copied into WebInfo below.
                if (string.IsNullOrEmpty(((ItemData as DataflowItemDataSourceEmailBase).EmailConnection.Url)))
                {
                    InfoBox.ShowMessage(string.Format(Localization.Localizable.Messages.InvalidValueP0ForElementP1.Text,
                        (ItemData as DataflowItemDataSourceEmailBase).EmailConnection.Url,
                        Localization.Localizable.Messages.Url.Text).RemoveChars("<>".ToCharArray()).Replace("  ", " "));
                    return false;
                }

                try
                {
                    var iHasWebInfo = ItemData as IHasWebInfo;
                    if (iHasWebInfo != null)
                    {
                        // The MRU entry is written before connecting, so a connection that then
                        // fails is still recorded.
                        if (((DataflowItemDataSourceEmailBase)ItemData).Protocol == EmailProtocol.Imap)
                        {
                            iHasWebInfo.WebInfo = webConnectionControl.Connection;
                            JaldaLinContext.UserContext.Personalizer.MruManager.AddInstance(webConnectionControl.MruTagName, XmlConverter.ClassObjectToXml(webConnectionControl.Connection), string.Empty);
                            // If RequireSSL is set, implicit SSL is used; otherwise no SSL is
                            // used.
                            SslMode ssl = iHasWebInfo.WebInfo.RequireSSL ? SslMode.Implicit : SslMode.None;
                            var imap = new Imap();
                            // Connecting is the test itself. Any exception is caught below, shown
                            // to the user, and keeps the user on the page.
                            imap.Connect(iHasWebInfo.WebInfo.Url, iHasWebInfo.WebInfo.Port, ssl);
                        }
                        else
                        {
                            iHasWebInfo.WebInfo = webConnectionControl.Connection;
                            JaldaLinContext.UserContext.Personalizer.MruManager.AddInstance(webConnectionControl.MruTagName, XmlConverter.ClassObjectToXml(webConnectionControl.Connection), string.Empty);
                            SslMode ssl = iHasWebInfo.WebInfo.RequireSSL ? SslMode.Implicit : SslMode.None;
                            var pop = new Pop3();
                            pop.Connect(iHasWebInfo.WebInfo.Url, iHasWebInfo.WebInfo.Port, ssl);
                        }
                    }
                }
                catch (Exception ex)
                {
                    InfoBox.ShowError(ex);
                    return false;
                }

                return true;
            }
        }

        protected override void OnActionChanged()
        {
            var hasWebInfo = ItemData as IHasWebInfo;
            // Items without web info leave the control as it was.
            if (hasWebInfo == null)
                return;

            AssignWebInfoToControl(hasWebInfo.WebInfo);
        }

        protected void AssignWebInfoToControl(WebConnectInfo webInfo)
        {
            // Whichever of this method and LocalizeStrings runs last decides the tag under which
            // CanMoveNext records the MRU entry.
            webConnectionControl.MruTagName = "EmailConnectInfo";
            webConnectionControl.Connection = webInfo;
        }

        #region MyRegion

        private void InitializeComponent()
        {
            webConnectionControl = new Selmerel.BaseControls.WebConnectionControl();
            this.SuspendLayout();
            // 
            // webConnectionControl
            // 
            this.webConnectionControl.BackColor = System.Drawing.SystemColors.Window;
            this.webConnectionControl.Connection = null;
            this.webConnectionControl.DefaultPortNumber = 21;
            this.webConnectionControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webConnectionControl.Location = new System.Drawing.Point(0, 0);
            this.webConnectionControl.MruTagName = "WebConnection";
            this.webConnectionControl.Name = "webConnectionControl";
            this.webConnectionControl.Size = new System.Drawing.Size(669, 490);
            this.webConnectionControl.TabIndex = 0;
            // 
            // WizardPageWebConnectInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.webConnectionControl);
            this.Name = "WizardPageWebConnectInfo";
            this.Size = new System.Drawing.Size(669, 490);
            this.ResumeLayout(false);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            // Replaces the tag set in InitializeComponent with the localized one.
            webConnectionControl.MruTagName = Localization.Localizable.Controls.WizardPageWebConnectInfo_webConnectionControl_MruTagName;
        }
        #endregion
    }
}
