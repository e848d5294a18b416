/*
 * Contract to reinitialize an auto layout creator and to convert a PDF file to a JSON string,
 * cancellable through a token source.
 */
using System.Threading;

namespace Selmerel.TransferFlowUI.TextReport.AutoLayout
{
    public interface IAutoLayoutCreate
    {
        void ReInitilize();
        string PdfToJson(string filePath, CancellationTokenSource token);
    }
}
