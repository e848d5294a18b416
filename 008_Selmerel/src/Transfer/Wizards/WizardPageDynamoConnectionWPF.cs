/*
 * Runs the DynamoDB connection step of a transfer wizard. CanMoveNext is the gate for leaving the
 * page. It writes a DatabaseInfo onto the DynamoDB source item, taken either from the hosted
 * editor control or from a named shared connection in the document. It then pings the server. Only
 * an editor-built connection that pings without throwing is recorded in the user's
 * recent-connection list. Any exception in this chain is shown to the user, and the page stays
 * put.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "DynamoDb", Title = "DynamoDB Connection", Tooltip = "DynamoDB Connection")]
    public class WizardPageDynamoConnectionWPF : WizardPageFlowBaseWPF
    {
        /// <summary>
        /// The base page hosts this control type, and every cast of editorControl below expects
        /// exactly this type.
        /// </summary>
        protected override Type EditorControlType => typeof(
            Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.NoSql.
            DynamoDbConnectionEditorControlWPF);

        /// <summary>
        /// Has side effects: on success the source's DbInfo has been replaced, so reading this
        /// property is not a pure check.
        /// </summary>
        public override bool CanMoveNext
        {
            get
            {
                try
                {
                    var source = ItemData as DataflowItemDataSourceDynamoDb;
                    if (source != null)
                    {
                        // For a connection entered in the editor, the credential check comes
                        // before the ping. The MRU save comes after the ping, so a ping that
                        // throws skips the save and lands in the catch.
                        if (!source.SharingConnection)
                        {
                            source.DbInfo =
                                (editorControl as Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.NoSql.DynamoDbConnectionEditorControlWPF).GetConnectInfo();
                            source.DbInfo.IsNoSql = true;
                            if (!(editorControl as
                                Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.NoSql.
                                    DynamoDbConnectionEditorControlWPF).AreCredentialsValid(source.DbInfo, true))
                                return false;

                            TestConnection(source.DbInfo);
                            SaveConnectionMru(source.DbInfo);
                        }
                        else
                        {
                            // A shared connection must be chosen by name before its entry can be
                            // looked up.
                            if (string.IsNullOrEmpty(source.SharedConnectionName))
                            {
                                InfoBoxWPF.Show(Localization.Localizable.Messages.PleaseSelectASharedConnection
                                    .Text);
                                return false;
                            }

                            // Looks up the connection by name in the document's NoSql connection
                            // collection, then builds a new DatabaseInfo from its info for this
                            // source.
                            var sharedConnection = DesignerContext.DocumentContext.NoSqlConnections[
                                source.SharedConnectionName];
                            var dbInfo = new DatabaseInfo(sharedConnection.DbInfo);
                            source.DbInfo = dbInfo;
                            // The shared path pings but does not add an MRU entry.
                            TestConnection(source.DbInfo);
                        }

                        return true;
                    }

                    // ItemData that is not a DynamoDB source never lets the wizard advance.
                    return false;
                }
                catch (Exception exception)
                {
                    // The inner exception is shown when there is one, so the message comes from
                    // the wrapped failure.
                    InfoBoxWPF.ShowError(exception.InnerException ?? exception);
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns nothing; a failed Ping surfaces only as an exception, which the CanMoveNext
        /// catch turns into an error box and a false result.
        /// </summary>
        private void TestConnection(DatabaseInfo dbInfo)
        {
            var connection = new Selmerel.NoSql.DynamoDbConnection(dbInfo);
            connection.Ping();
        }

        /// <summary>
        /// Builds the MRU display name by filling a localized template with the connection fields.
        /// It stores the whole DatabaseInfo as XML under the editor control's MRU tag.
        /// </summary>
        void SaveConnectionMru(DatabaseInfo dbInfo)
        {
            var serverName =
                string.Format(Localization.Localizable.Strings.ServerDynamoDb,
                    dbInfo.DynamoDBAccessKey,
                    dbInfo.DynamoDBSecretKey,
                    dbInfo.RegionEndpoint,
                    dbInfo.DynamoDBARN,
                    dbInfo.DynamoDBExternalID,
                    dbInfo.IsAssumeRole);

            JaldaLinContext.UserContext.AddMruInstance((editorControl as
                Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.NoSql.
                DynamoDbConnectionEditorControlWPF).MruTagName, serverName, XmlConverter
                .ClassObjectToXml(dbInfo));
        }
    }
}
