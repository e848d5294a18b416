/*
 * WCF contract with one parameterless operation, DoWork.
 */
using System.ServiceModel;

namespace Selmerel.Transfer.Web_Service
{
    [ServiceContract]
    public interface IServiceBase
    {
        [OperationContract]
        void DoWork();
    }
}
