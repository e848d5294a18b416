/*
 * Database provider for Dynamics CRM. It switches off destination, sequence and
 * reverse-engineering support, refuses to produce truncate scripts, and describes a connection by
 * its client ID and an optional web proxy.
 */
using System.Runtime.CompilerServices;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Database;
using Selmerel.Localization;
using DynamicsCrm.Ado.Net;

namespace Selmerel.Database
{
    public class DynCrmDbProvider : AqlDbProvider
    {
        public DynCrmDbProvider(IDbProviderDriver driver)
            : base(driver)

        {
            SupportsDestination = false;
            SupportsSequence = false;
            SupportsReverseEngineering = false;
        }

        public override bool SupportsSequenceObjects { get { return false; } }

        public string LicenseCode
        {
            get { return "DynamicsCrm"; }
        }

        public override string GetTruncateTableScript(TableInfo tableInfo)
        {
            throw new DbProviderException(Localizable.Messages.TruncateTableNotSupported.Text);
        }

        public override string GetDetail(DatabaseInfo info, bool includeDatabase = true)
        {
            // For user u and no proxy this gives DynamicsCrm : ClientID=u; a proxy p appends
            // WebProxy=p after a space.
            var retval = "DynamicsCrm : ClientID=" + info.User;
            if (!string.IsNullOrEmpty(info.WebProxy))
                retval += " WebProxy=" + info.WebProxy;
            return retval;
        }
    }
}
