/*
 * Holds an extraction template setting; its Verify method is empty and reports nothing.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public class PdfExtractionOptions: IVerifiable
    {
        public string ExtractionTemplate { get; set; }
        public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
        }
    }

}
