/*
 * Reads a report file through ReportFileReader and delivers its whole text as a single record.
 * Open checks the path, prepares the PDF and OCR options, and opens the reader. The first
 * ReadNextRecord call then drains every line into one string stored in the record's Text field,
 * and each later call returns null. OCR progress is traced, and OCR errors become a
 * TransferException. Close, Terminate and Dispose are passed on to the reader.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class FileToTextConverter : BaseReader
{
    private const string Text = "Text";
    private readonly DataflowItemDataFileToTextConverter _itemData;
    private readonly string _sourceFilePath;
    private ReportFileReader _reader;
    private bool _canRead;

    public FileToTextConverter(DataflowItemDataFileToTextConverter pdfFileReader, string filePath, IFlowRuntimeContext context)
        : base(pdfFileReader.Layout, context)
    {
        Context = context;
        _sourceFilePath = filePath;
        _itemData = pdfFileReader;
        _canRead = true;
    }

    public override void Open()
    {
        if (string.IsNullOrEmpty(_sourceFilePath))
        {
            throw new TransferException($"{_itemData.Name}: {string.Format(Localization.Localizable.Messages.InvalidPathOrFileDoesNotExistP0.Text, _sourceFilePath)}");
        }

        SetOcrOptions();
        _reader = ReportFileReader.Create(_sourceFilePath, new UdDocument { Options = _itemData.ReportOptions });
        _reader.Context = Context;
        _reader.UnhandledException += FileReader_UnhandledException;
        _reader.Open();
    }

    private void SetOcrOptions()
    {
        var pdfOptions = _itemData.ReportOptions.PdfOptions;
        pdfOptions.IsRunningOnServer = true;
        pdfOptions.DeleteTempFile = true;
        
        // Unsubscribing first keeps repeated Open calls from attaching this handler twice to the
        // same OcrManager.
        pdfOptions.OcrOptions.OcrManager.OcrProgress -= OcrManager_OcrProgress;
        pdfOptions.OcrOptions.OcrManager.OcrProgress += OcrManager_OcrProgress;
    }

    private void OcrManager_OcrProgress(object sender, ProgressPopUpArgs e)
    {
        // Any reported OCR error aborts the read: it is traced as an interval error and thrown as
        // a TransferException.
        if (!string.IsNullOrEmpty(e.Exceptions))
        {
            var message = string.Format(Localization.Localizable.Messages.ErrorsFoundWhenRunningOCROnPDFFileP0_P1.Text, _sourceFilePath, e.Exceptions);

            TraceWriter?.WriteActionTrace(TraceEvent.IntervalError, message);
            throw new TransferException(message);
        }

        TraceWriter?.Write(new TraceItem { Message = e.Message });
    }

    private string ReadFile()
    {
        TraceWriter.WriteJobTrace(
            $"{_itemData.Name}  {FilePath.ToClientTrace(this.Context?.MonitoringInfo.Host, _sourceFilePath)}", TraceSeverity.Info);

        var builder = new System.Text.StringBuilder();
        
        foreach (var line in _reader)
        {
            if (line.IsPageBreak)
            {
                // A form feed goes before the text of each page-break line, so pages stay
                // separable in the joined text. For example, line 'a' followed by page-break line
                // 'b' gives 'a', newline, form feed, 'b', newline.
                builder.Append('\f');
            }
                        
            builder.AppendLine(line.Text);
        }

        // Clearing the flag after the full read makes the next ReadNextRecord return null, so the
        // record stream ends after one record.
        _canRead = false;

        return builder.ToString();
    }

    protected override RecordObject ReadNextRecord()
    {
        if(!_canRead)
        {
            return null;
        }

        var dataObject = GetObject();
        return dataObject;
    }
    
    private RecordObject GetObject()
    {
        // The whole file text goes into the field named Text of a record built from the layout
        // metadata.
        var dataRecord = new CDataObject(Layout.Meta);
        var content = ReadFile();
        dataRecord.SetValue(Text, content);
                        
        return new RecordObject(dataRecord);
    }
    
    private void FileReader_UnhandledException(object sender, UnhandledErrorEventArgs e)
    {
        RaiseUnhandledException(e.ErrorInfo);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _reader?.Dispose();
        }

        base.Dispose(disposing);
    }

    protected override void OnTerminate()
    {
        _reader?.Terminate();
        base.OnTerminate();
    }

    protected override void OnClose()
    {
        _reader?.Close();
        base.OnClose();
    }
}
