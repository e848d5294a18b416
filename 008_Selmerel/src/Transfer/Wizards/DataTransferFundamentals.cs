/*
 * Defines two wizard pages for flow items. On forward navigation, the SAP BAPI connection page
 * checks either a typed-in connection or a named shared connection from the document. It writes
 * the chosen connection onto the source item, pings the server, and only then records the
 * connection in the user's recent list. The vector database index page leaves the forward decision
 * to its editor control.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.Source_and_Destination.Xml;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.Xml;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Interfaces;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.Wizards;
using Selmerel.Localization;
using Selmerel.NoSql;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Wizards;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using QuaneniaSoftware.Windows.Input;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Connection Properties", Tooltip = "SAP BAPI Connection")]
    public class WizardPageSapBapiConnectionWPF : WizardPageFlowBaseWPF
    {
        /// <summary>
        /// Category key for the recent list entries that SaveSapConnectionMru writes.
        /// </summary>
        public string MruTagName = "SapConnection";

        protected override Type EditorControlType =>
            typeof(SapBapiConnectionEditorWithRecentWPF);

        /// <summary>
        /// This getter has side effects. It shows message boxes, overwrites DbInfo on the source
        /// item and saves a recent entry, so each read can prompt the user again.
        /// </summary>
        public override bool CanMoveNext
        {
            get
            {
                var control = editorControl as SapBapiConnectionEditorWithRecentWPF;
                var sourceItem = ItemData as DataflowItemDataSourceSapBapi;
                var dbInfo = control.GetBapiConnectInfo();

                // Only an explicit false takes the typed-in branch; a shared connection goes to
                // the else branch.
                if (control.CurrentInstance?.SharingConnection == false)
                {
                    // The system number must be exactly two characters: "00" passes, while "0" or
                    // "000" fails. A null value also fails, because null never equals 2.
                    if (dbInfo.SystemNumber?.Length != 2)
                    {
                        InfoBoxWPF.Show(Localizable.Messages.PleaseEnterValidSystemNumber.Text);
                        return false;
                    }
                    // Credentials are checked before anything is written, so a failed check leaves
                    // the source item's earlier DbInfo as it was.
                    if (sourceItem != null && VerifyCredentials(dbInfo))
                    {
                        sourceItem.DbInfo = dbInfo;
                        sourceItem.DbInfo.IsErp = true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(control.CurrentInstance.SharedConnectionName))
                    {
                        InfoBoxWPF.Show(Localizable.Messages.PleaseSelectASharedConnection.Text);
                        return false;
                    }
                    // A new DatabaseInfo is built from the document's named ERP connection, and
                    // the same instance is given to both the control and the source item.
                    var sharedConnectionDbInfo = new DatabaseInfo(DesignerContext.DocumentContext.ErpConnections[control.CurrentInstance.SharedConnectionName].DbInfo);
                    control.CurrentInstance.DbInfo = sharedConnectionDbInfo;
                    sourceItem.DbInfo = sharedConnectionDbInfo;
                }

                // Only SapException is caught and shown; any other exception from the ping leaves
                // the getter.
                try
                {
                    sourceItem.PingConnection(sourceItem.DbInfo);
                }
                catch (Sap.Ado.Net.SapException ex)
                {
                    InfoBoxWPF.ShowError(ex);
                    return false;
                }

                // Reached only after a successful ping, so only connections that answered are
                // added to the recent list.
                SaveSapConnectionMru(sourceItem.DbInfo);
                return true;
            }
        }

        /// <summary>
        /// Builds a readable label such as "Server:host1; Destination:DEST; User:u1; Client:100;".
        /// It stores the label together with the whole DatabaseInfo, serialized as XML, under
        /// MruTagName.
        /// </summary>
        private void SaveSapConnectionMru(DatabaseInfo dbInfo)
        {
            var mru = "Server:{0}; Destination:{1}; User:{2}; Client:{3};";
            var arr = new object[4];
            arr[0] = dbInfo.Server;
            arr[1] = dbInfo.DestinationName;
            arr[2] = dbInfo.User;
            arr[3] = dbInfo.Client;
            mru = string.Format(mru, arr);
            JaldaLinContext.UserContext.AddMruInstance(MruTagName, mru, XmlConverter.ClassObjectToXml(dbInfo));
        }

        /// <summary>
        /// Checks the required fields in a fixed order (server, user, password, system number,
        /// client) and reports only the first empty one.
        /// </summary>
        private static bool VerifyCredentials(DatabaseInfo dbInfo)
        {
            if (string.IsNullOrEmpty(dbInfo.Server))
            {
                InfoBoxWPF.Show(Localizable.Messages.ServerNameurlIsNotProvided.Text);
                return false;
            }

            if (string.IsNullOrEmpty(dbInfo.User))
            {
                InfoBoxWPF.Show(Localizable.Messages.UserNameIsNotProvided.Text);
                return false;
            }

            if (string.IsNullOrEmpty(dbInfo.Password))
            {
                InfoBoxWPF.Show(Localizable.Messages.PasswordNeedsToBeDefined.Text);
                return false;
            }
            if (string.IsNullOrEmpty(dbInfo.SystemNumber))
            {
                InfoBoxWPF.Show(Localizable.Messages.SystemNumberIsNotProvided.Text);
                return false;
            }

            if (string.IsNullOrEmpty(dbInfo.Client))
            {
                InfoBoxWPF.Show(Localizable.Messages.ClientIdIsNotProvided.Text);
                return false;
            }

            return true;
        }
    }

    [PageProperties(Title = "Vector Database Pick Index", Tooltip = "Specify your Vector Database Index.")]
    public class WizardPageVectorDbPickIndex : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(VectorDbPickIndexWPF);

        /// <summary>
        /// Decided by the editor control alone; base.CanMoveNext is not consulted here.
        /// </summary>
        public override bool CanMoveNext => (editorControl as VectorDbPickIndexWPF).CanMoveNext;
    }
}
