/*
 * Runs the MongoDB connection step for both MongoDB sources and MongoDB destinations. CanMoveNext
 * writes a DatabaseInfo onto whichever item type ItemData is. The info comes either from the
 * editor control or from a named shared connection in the document. The page then pings the
 * configured database. Editor-built connections are saved to the user's recent-connection list
 * after the ping. MongoDB driver exceptions are reported in a message box and block the move.
 * Other exception types are not caught here.
 */
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.NoSql;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.NoSql;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using MongoDB.Driver;
using System;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MongoDb", Title = "MongoDb Connection", Tooltip = "MongoDb Connection")]
    public class WizardPageMongoConnectionWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(
            MongoConnectionEditorControlWPF);

        public override bool CanMoveNext
        {
            get
            {
                try
                {
                    var source = ItemData as DataflowItemDataSourceMongoDb;
                    if (source != null)
                    {
                        if (!source.SharingConnection)
                        {
                            // Only the source path runs VerifyCredentials; the destination path
                            // below goes straight to the ping.
                            source.DbInfo = (editorControl as MongoConnectionEditorControlWPF).GetMongoConnectInfo();
                            source.DbInfo.IsNoSql = true;

                            // A missing required field stops the step before any connection
                            // attempt.
                            if (!VerifyCredentials(source.DbInfo)) return false;

                            // The ping comes before the MRU save, so a failed connection is never
                            // recorded.
                            CreateAndOpenConnection(source.DbInfo);
                            SaveMongoConnectionMru(source.DbInfo);
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(source.SharedConnectionName))
                            {
                                InfoBoxWPF.Show(Localization.Localizable.Messages.PleaseSelectASharedConnection.Text);
                                return false;
                            }

                            // Looks up the shared connection by name and builds a fresh
                            // DatabaseInfo from its info for this item.
                            var sharedConnection = DesignerContext.DocumentContext.NoSqlConnections[source.SharedConnectionName];
                            var dbInfo = new DatabaseInfo(sharedConnection.DbInfo);
                            source.DbInfo = dbInfo;
                            CreateAndOpenConnection(source.DbInfo);
                        }

                        return true;
                    }

                    // Reached only when ItemData is not a MongoDB source.
                    var destination = ItemData as DataflowItemDataDestinationMongoDb;
                    if (destination != null)
                    {
                        if (!destination.SharingConnection)
                        {
                            destination.DbInfo = (editorControl as MongoConnectionEditorControlWPF).GetMongoConnectInfo();
                            destination.DbInfo.IsNoSql = true;

                            CreateAndOpenConnection(destination.DbInfo);
                            SaveMongoConnectionMru(destination.DbInfo);
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(destination.SharedConnectionName))
                            {
                                InfoBoxWPF.Show(Localization.Localizable.Messages.PleaseSelectASharedConnection.Text);
                                return false;
                            }

                            var sharedConnection = DesignerContext.DocumentContext.NoSqlConnections[destination.SharedConnectionName];
                            var dbInfo = new DatabaseInfo(sharedConnection.DbInfo);
                            destination.DbInfo = dbInfo;
                            // The destination's shared path sets IsNoSql on the new info; the
                            // source's shared path does not.
                            destination.DbInfo.IsNoSql = true;
                            CreateAndOpenConnection(destination.DbInfo);
                        }

                        return true;
                    }

                    // ItemData that is neither a MongoDB source nor a destination never advances.
                    return false;
                }
                catch (MongoConnectionException connectionException)
                {
                    InfoBoxWPF.Show(connectionException.Message);
                }
                catch (MongoException mongoException)
                {
                    InfoBoxWPF.ShowError(mongoException, mongoException.Message);
                }

                // Reached only after one of the two catches, so a driver failure always yields
                // false.
                return false;
            }
        }

        /// <summary>
        /// Pings the database named in dbInfo; failure surfaces only as an exception caught by
        /// CanMoveNext.
        /// </summary>
        private void CreateAndOpenConnection(DatabaseInfo dbInfo)
        {
            var connection = new MongoDbConnection(dbInfo);
            connection.Ping(dbInfo.Database);
        }

        /// <summary>
        /// Checks the fields in a fixed order: user, password, database, then replica servers. Only
        /// the first missing item is reported. Replica servers are required only when replica sets
        /// are enabled.
        /// </summary>
        private bool VerifyCredentials(DatabaseInfo dbInfo)
        {
            if (string.IsNullOrEmpty(dbInfo.User))
            {
                InfoBoxWPF.Show(Messages.MongoDbUserNameIsRequiredAndNotProvided.Text);
                return false;
            }

            if (string.IsNullOrEmpty(dbInfo.Password))
            {
                InfoBoxWPF.Show(Messages.MongoDbPasswordIsRequiredAndNotProvided.Text);
                return false;
            }

            if (string.IsNullOrEmpty(dbInfo.Database))
            {
                InfoBoxWPF.Show(Messages.MongoDbDatabaseIsRequiredAndNotProvided.Text);
                return false;
            }

            if (dbInfo.IsReplicaEnabled && string.IsNullOrEmpty(dbInfo.ReplicaServers))
            {
                InfoBoxWPF.Show(Messages.MongoDbReplicaSetEnabledAndNoReplicaServersProvided.Text);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The display name shows server, database and user. For example, Server:db1,
        /// Database:sales and User:app give "Server:db1; Database:sales; User:app;". The full
        /// DatabaseInfo is stored as XML under the editor control's MRU tag.
        /// </summary>
        public void SaveMongoConnectionMru(DatabaseInfo dbInfo)
        {
            string displayName = $"Server:{dbInfo.Server}; Database:{dbInfo.Database}; User:{dbInfo.User};";

            JaldaLinContext.UserContext.AddMruInstance((editorControl as MongoConnectionEditorControlWPF).MruTagName,
                displayName, XmlConverter.ClassObjectToXml(dbInfo));
        }
    }
}
