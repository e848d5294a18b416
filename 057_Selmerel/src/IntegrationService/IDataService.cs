/*
 * WCF service contract with a connection test that can also check for the database, plus a Hey
 * operation that returns a string.
 */
using System.Data.SqlClient;
using System.ServiceModel;
using Selmerel.Core;

namespace Selmerel.IntegrationService
{
    [ServiceContract]
    public interface IDataService
    {
        [OperationContract]
        TestConnectionResult TestConnection(ConnectInfo connectInfo, bool checkForDb);

        [OperationContract(Name = "Hey")]
        string Hey();
    }
}
