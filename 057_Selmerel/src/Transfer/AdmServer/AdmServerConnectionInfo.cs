using Selmerel.Core;
using Selmerel.Transfer.DataModel;

namespace Selmerel.Transfer.AdmServer
{
    class AdmServerConnectionInfo
    {
        /// <summary>
        /// The name of the database we currently have a "connection" to.
        /// </summary>
        public string Database { get; set; }
        public DataModelInfo DataModelInfo { get; set; }
        public bool IsAuthenticated { get; set; } = true;
        public ErrorInfo ErrorInfo { get; set; }
    }
}
