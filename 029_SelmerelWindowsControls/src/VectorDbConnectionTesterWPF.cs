/*
 * Tests a connection to a vector database or an embedding service through the current transfer
 * server and reports each step as a localized status line. RunTest posts the opening messages and
 * calls OpenConnection, which picks the target from IsEmbedding and turns any exception into a
 * failure status and a false result.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public class VectorDbConnectionTesterWPF : DbConnectionTesterWPF
    {
        /// <summary>
        /// Taken from the client's current server when the tester is created, so a later server
        /// switch is not seen by this instance.
        /// </summary>
        private readonly ITransferServerProxy _Server = JaldaLinContext.Client.Servers.Current;

        public VectorDatabaseInfo VectorDatabaseInfo { get; set; }

        public VectorEmbeddingInfo VectorEmbeddingInfo { get; set; }

        public bool IsEmbedding { get; set; }

        public override bool RunTest(bool checkForDatabase)
        {
            UpdateStatus(Selmerel.Localization.Localizable.Messages.RunningConnectivityTests.Text);

            UpdateStatus(Selmerel.Localization.Localizable.Messages.AttemptingConnection.Text);

            var success = OpenConnection(checkForDatabase);

            return success;
        }

        public override bool OpenConnection(bool checkForDatabase)
        {
            try
            {
                // IsEmbedding decides which of the two info properties is sent; the other one is
                // not read.
                if (!IsEmbedding)
                {
                    _Server.TestVectorDbConnection(VectorDatabaseInfo);
                }
                else
                {
                    _Server.TestEmbeddingConnection(VectorEmbeddingInfo);
                }

                UpdateStatus(Selmerel.Localization.Localizable.Messages.ConnectionOpenedSuccessfully.Text);
                UpdateStatus(Selmerel.Localization.Localizable.Messages.DisconnectingFromServer.Text);

                // The two empty lines act as blank spacers before the final success message.
                UpdateStatus("");
                UpdateStatus("");

                UpdateStatus(Selmerel.Localization.Localizable.Messages.TESTCOMPLETEDSUCCESSFULLY.Text);

                return true;
            }
            catch (Exception e)
            {
                UpdateStatus(Selmerel.Localization.Localizable.Messages.ErrorOpeningConnection.Text);
                UpdateStatus(e.Message);
                return false;
            }
        }
    }
}
