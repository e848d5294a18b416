/*
 * Adapts Google OCR file conversion to the converter strategy interface. It casts the request to
 * GoogleOcrRequest and runs GoogleOCRFileConverter, built with the context passed to ConvertAsync.
 */
using Selmerel.DataContracts.PythonServer;
using Selmerel.Transfer;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer
{
    public class GoogleOCRConverterStrategy : IConverterStrategy
    {
        public IFlowRuntimeContext context;
        public GoogleOCRConverterStrategy(IFlowRuntimeContext context)
        {
            this.context = context;
        }
        public async Task<string> ConvertAsync(IModelConverterRequest request, CancellationToken cancellationToken, IFlowRuntimeContext context, Dictionary<string, string> headers = null)
        {
            GoogleOcrRequest googleOcrRequest = (GoogleOcrRequest)request;
            GoogleOCRFileConverter converter = new GoogleOCRFileConverter(context);
            // The converter runs on a thread-pool task with false as its third argument. The token
            // only stops the task from starting if it is already cancelled.
            string result = await Task.Run(() => converter.Convert(googleOcrRequest, cancellationToken, false), cancellationToken);

            return result;
        }


    }
}
