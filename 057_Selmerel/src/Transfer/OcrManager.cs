/*
 * Runs OCR on a source file through TesseractOCR and relays its progress to this manager's
 * OcrProgress event with a null sender.
 */
using Selmerel.DataTransfer;
namespace Selmerel.Transfer;

public class OcrManager
{
    public event EventHandler<ProgressPopUpArgs> OcrProgress;
    public string GetTesseractOcredFile(OcrOptions ocrOptions)
    {
        if (ocrOptions.SourceFilePath == null)
            return null;

        // The options delegate now includes this relay, so the engine's reports and the error
        // report below reach both the original handlers and OcrProgress subscribers.
        ocrOptions.OcrProgress += OcrManager_OcrEnginePopUpProgress;

        try
        {
            // The options carry no confidence threshold, so 0 keeps every recognized word.
            var ocrEngine = new TesseractOCR(ocrOptions.SourceFilePath, 0, false, ocrOptions.Resolution, ocrOptions.OcrProgress);
            return ocrEngine.StartOCRForServer();
        }
        catch (Exception exc)
        {
            // Async callers learn of the failure only through a completed progress report and get
            // null; sync callers get a TransferException.
            if (ocrOptions.IsAsync)
            {
                ocrOptions.OcrProgress?.Invoke(null, new ProgressPopUpArgs { Completed = true, Exceptions = exc.Message });
            }
            else
                throw new TransferException(exc);
        }

        return null;
    }

    private void OcrManager_OcrEnginePopUpProgress(object sender, ProgressPopUpArgs e)
    {
        if (e.Completed)
        {
            OcrProgress?.Invoke(null, new ProgressPopUpArgs
            {
                Completed = true,
                ConvertedFile = e.ConvertedFile,
                Message = e.Message,
                Exceptions = e.Exceptions,
                SourceFile = e.SourceFile
            });

            return;
        }

        // Interim reports forward only Message and Exceptions.
        OcrProgress?.Invoke(null, new ProgressPopUpArgs()
        {
            Completed = false,
            Exceptions = e.Exceptions,
            Message = e.Message
        });
    }
}
