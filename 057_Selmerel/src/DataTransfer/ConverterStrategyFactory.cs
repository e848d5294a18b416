/*
 * Maps a converter type string to an IConverterStrategy instance. The two OCR strategies and the
 * Excel strategy receive the runtime context, and PdfToText gets a PdfTextExtractionUtility built
 * without it.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer
{
    using Selmerel.Transfer;

    public class ConverterStrategyFactory
    {
        public static IConverterStrategy GetConverterStrategy(string converterType, IFlowRuntimeContext context)
        {
            switch (converterType)
            {
                case "GoogleOCR":
                    return new GoogleOCRConverterStrategy(context);
                case "CustomOCRApi":
                    return new CustomOcrApiConverterStrategy(context);
                
                // Data Conversion file types
                case "PdfToText":
                    return new PdfTextExtractionUtility();
                case "ExcelDelimitedFileToText":
                    return new ExcelDelimitedFileToTextConverterStrategy(context);


                // Matching is exact and case-sensitive. An unmatched type, including null, falls
                // to the default strategy, which runs the Python file converter script.
                default:
                    return new DefaultFileConverterStrategy(context);
            }
        }
    }
}
