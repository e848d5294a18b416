/*
 * Carries the inputs, progress callback and task state for one OCR run.
 */
namespace Selmerel.Transfer;

public class OcrOptions
{
    public string SourceFilePath { get; set; }
    public string DestinationFilePath { get; set; }
    public int Resolution { get; set; }

    /// <summary>
    /// Each options instance gets its own new OcrManager by default.
    /// </summary>
    public OcrManager OcrManager { get; set; } = new OcrManager();
    public CancellationTokenSource CancellationToken { get; set; }
    public EventHandler<ProgressPopUpArgs> OcrProgress { get; set; }
    public bool IsAsync { get; set; }
    public Task OcrTask { get; set; }
}
