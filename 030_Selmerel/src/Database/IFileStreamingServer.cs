/*
 * WCF service contract pairing a request-reply call that returns a Guid with a one-way upload that
 * sends no reply.
 */
using System;
using System.ServiceModel;

namespace Selmerel.Database
{
    [ServiceContract]
    public interface IFileStreamingServer
    {
	    [OperationContract]
	    Guid CreateFileConnection();

	    [OperationContract(IsOneWay = true)]
	    void UploadFile(FileUploadMessage fileUpload);
    }
}
