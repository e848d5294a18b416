/*
 * During document verification, checks that an action which shares a connection names one the
 * verifier knows about. The factory picks a subclass from the action's connection type.
 * VerifyConnection runs the common checks in the base class first and calls the subclass's
 * CheckConnectionAccess only when they pass: destinations are skipped in dataflow preview, nothing
 * happens when sharing is off, and a blank name is reported. Each subclass looks the name up in
 * its own connection set on the verifier. Every problem found is recorded as an Information
 * message on the verifier, never as an exception from a missing name.
 */
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Transfer
{
    public abstract class SharedConnectionAccessVerifier
    {

        protected readonly IContainsReferenceToAction Sharer;
        protected readonly FlowDocumentVerifier Verifier;

        protected SharedConnectionAccessVerifier(IContainsReferenceToAction sharer, FlowDocumentVerifier verifier)
        {
            Sharer = sharer;
            Verifier = verifier;
        }
        
        /// <summary>
        /// Template method: the subclass check runs only after ValidateConnection returns true.
        /// </summary>
        public void VerifyConnection()
        {
            if (!ValidateConnection())
                return;

            CheckConnectionAccess();
        }
        
        private bool ValidateConnection()
        {
            // The cast runs before any other check, so Sharer must implement IFlowItemData even
            // when verification is skipped.
            var s = (IFlowItemData)Sharer;

            // Destinations are not checked while a DataflowVerifier is previewing. Sources, and
            // destinations outside preview, go on to the next checks.
            if (Sharer.TemplateType == FlowActionTemplateType.Destination
                && Verifier is DataflowVerifier
                && ((DataflowVerifier)Verifier).IsPreview)
                return false;

            if (!Sharer.SharingConnection)
                return false;

            // Any non-whitespace name passes here. Whether it resolves to a known connection is
            // left to the subclass.
            if (!string.IsNullOrWhiteSpace(Sharer.SharedConnectionName))
                return true;

            // Sharing is on but no name was given, so this is reported here and the subclass check
            // is skipped.
            Verifier.AddMessage(s.Name, Localization.Localizable.Messages.ConnectionSharingIsEnabled_HoweverNoSharedConnectionSpecified.Text, MessageType.Information);
            return false;

        }

        protected abstract void CheckConnectionAccess();
        
        
    }

    /// <summary>
    /// Fallback for connection types the factory does not map. It always reports the shared name
    /// and connection type as not recognized.
    /// </summary>
    public class NullSharedConnectionVerifier : SharedConnectionAccessVerifier
    {
        public NullSharedConnectionVerifier(IContainsReferenceToAction sharer, FlowDocumentVerifier verifier) : base(sharer, verifier)
        {
        }

        protected override void CheckConnectionAccess()
        {
            Verifier.AddMessage(Sharer.Name, string.Format(Localizable.Messages.SharedConnectionNotRecognized.Text,
                Sharer.SharedConnectionName, Sharer.ConnectionType), MessageType.Information);
        }
    }

    public class SharedConnectionRestAccessVerifier : SharedConnectionAccessVerifier
    {
        public SharedConnectionRestAccessVerifier(IContainsReferenceToAction sharer, FlowDocumentVerifier verifier) :
            base(sharer, verifier)
        { }

        protected override void CheckConnectionAccess()
        {
            // Only the presence of the key in RestApiSharedConnections is checked, using that
            // dictionary's key comparison.
            if (Verifier.RestApiSharedConnections.ContainsKey(Sharer.SharedConnectionName))
                return;
            
            Verifier.AddMessage(Sharer.Name, 
                string.Format(Localizable.Messages.SharedConnectionP0NotFoundOrNotAccessible.Text, 
                    Sharer.SharedConnectionName), MessageType.Information);
        }
    }

    public class SharedConnectionDatabaseAccessVerifier : SharedConnectionAccessVerifier
    {
        public SharedConnectionDatabaseAccessVerifier(IContainsReferenceToAction sharer, FlowDocumentVerifier verifier) :
            base(sharer, verifier)
        { }
        
        protected override void CheckConnectionAccess()
        {
            // A database share can resolve to either a database connection or an ERP connection.
            // The name is reported only when it is in neither set.
            if (!Verifier.DbConnections.ContainsKey(Sharer.SharedConnectionName) && !Verifier.ErpConnections.ContainsKey(Sharer.SharedConnectionName))
                Verifier.AddMessage(Sharer.Name, 
                    string.Format(Localizable.Messages.SharedConnectionP0NotFoundOrNotAccessible.Text,
                        Sharer.SharedConnectionName), MessageType.Information);
            else
            {
                IHasDbInfo sc;

                // When a name is in both sets, the database connection is the one compared.
                if (Verifier.DbConnections.ContainsKey(Sharer.SharedConnectionName))
                    sc = Verifier.DbConnections[Sharer.SharedConnectionName];
                else
                    sc = Verifier.ErpConnections[Sharer.SharedConnectionName];

                try
                {
                    // A provider mismatch reports the shared connection's provider first and the
                    // current action's provider second.
                    if (Sharer.DbInfo.GetProvider() != sc.DbInfo.GetProvider())
                        Verifier.AddMessage(Sharer.Name, string.Format(Localizable.Messages.DatabaseTypeOfSharedConnectionP0IsDifferentFromCurrentDatabaseTypeP1.Text,
                            sc.DbInfo.DataProvider, Sharer.DbInfo.DataProvider), MessageType.Information);
                }
                catch (DbProviderException ex)
                {
                    // A provider that cannot be resolved is reported as a message, so verification
                    // continues.
                    Verifier.AddMessage(Sharer.Name, ex.Message, MessageType.Information);
                }
                
            }
        }
    }

    public class SharedConnectionNoSqlAccessVerifier : SharedConnectionAccessVerifier
    {
        public SharedConnectionNoSqlAccessVerifier(IContainsReferenceToAction sharer, FlowDocumentVerifier verifier) :
            base(sharer, verifier)
        { }

        protected override void CheckConnectionAccess()
        {
            if (!Verifier.NoSqlConnections.ContainsKey(Sharer.SharedConnectionName))
                Verifier.AddMessage(Sharer.Name,
                    string.Format(Localizable.Messages.SharedConnectionP0NotFoundOrNotAccessible.Text,
                        Sharer.SharedConnectionName), MessageType.Information);
        }
    }
    public class SharedConnectionCloudAccessVerifier : SharedConnectionAccessVerifier
    {
        public SharedConnectionCloudAccessVerifier(IContainsReferenceToAction sharer, FlowDocumentVerifier verifier) :
            base(sharer, verifier)
        { }

        protected override void CheckConnectionAccess()
        {

            // Each file path is checked on its own, so one message can be added for every failing
            // path.
            Sharer.FilePaths.ForEach((path) =>  CheckConnectionAccess(path.Path));

        }

        private void CheckConnectionAccess(string path)
        {
            // Paths that are not cloud paths are ignored.
            if (!CloudPath.IsCloudPath(path))
                return;
            
            var connectionName = CloudPath.GetConnectionName(path);
            
            // An empty connection name is reported too, with an empty name in the formatted
            // message.
            if (string.IsNullOrEmpty(connectionName) ||
                !Verifier.WebConnections.ContainsKey(connectionName))
                Verifier.AddMessage(Sharer.Name,
                    string.Format(Localizable.Messages.SharedConnectionP0NotFoundOrNotAccessible.Text,
                        connectionName), MessageType.Information);
        }
    }
    public static class SharedConnectionAccessVerifierFactory
    {
        public static SharedConnectionAccessVerifier CreateVerifier(IContainsReferenceToAction sharer, FlowDocumentVerifier verifier)
        {
            // The returned verifier is used by calling VerifyConnection. Unlisted connection types
            // get the null verifier.
            switch (sharer.ConnectionType)
            {
                case ServerSharedConnectionType.RestApi:
                    return new SharedConnectionRestAccessVerifier(sharer, verifier);
                case ServerSharedConnectionType.Database:
                    return new SharedConnectionDatabaseAccessVerifier(sharer, verifier);
                // NoSql is checked against the NoSQL connection set.
                case ServerSharedConnectionType.NoSql:
                    return new SharedConnectionNoSqlAccessVerifier(sharer, verifier);
                case ServerSharedConnectionType.CloudFile:
                    return new SharedConnectionCloudAccessVerifier(sharer, verifier);
                default:
                    return new NullSharedConnectionVerifier(sharer, verifier);
            }
        }
    }

}
