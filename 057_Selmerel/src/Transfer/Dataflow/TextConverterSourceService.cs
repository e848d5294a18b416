/*
 * Reads records from one source file that is converted in full when Open runs. The resulting texts
 * are stored in _itemData.outputPages. ReadNextRecord hands them out from the front, one record
 * per text, and returns null once the list is empty or reading is disabled. _syncLock keeps Open
 * and reads from interleaving on that list and the _canRead flag. Open must come before reading.
 * Close runs the helper's temp-file cleanup, and Terminate cancels the conversion token.
 */
using Selmerel.Core;
using System;
using System.Threading;
using Selmerel.DataContracts.PythonServer;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow;

public class TextConverterSourceService : BaseReader
{
    private readonly DataflowItemDataTextConverter _itemData;
    private const string Text = "Text";
    private readonly string _sourceFilePath;
    /// <summary>
    /// Cleared when the last page is consumed and set again by Open.
    /// </summary>
    private volatile bool _canRead;
    private readonly TextConverterHelper _helper;
    private readonly object _syncLock = new();
    private readonly CancellationTokenSource _cancellationTokenSource = new();
    private readonly object _setValueLock = new();

    public TextConverterSourceService(DataflowItemDataTextConverter itemData, string filePath, IFlowRuntimeContext context) : base(itemData.Layout, context)
    {
        _itemData = itemData;
        _sourceFilePath = filePath;
        _canRead = true;
        _helper = new TextConverterHelper(itemData, context, _cancellationTokenSource);
        UnhandledException += Processor_UnhandledException;
    }

    private void Processor_UnhandledException(object sender, UnhandledErrorEventArgs e)
    {
        RaiseUnhandledException(e.ErrorInfo);
    }
    public override void Open()
    {
        if(string.IsNullOrEmpty(_sourceFilePath))
        {
            // An empty path fails before any conversion, and the message is prefixed with the item
            // name.
            throw new TransferException(_itemData.Name +": "+ string.Format(Localizable.Messages.InvalidPathOrFileDoesNotExistP0.Text, _sourceFilePath));
        }

        lock (_syncLock)
        {
            // The page list lives on the item data, which replaces any previous list on each Open.
            _itemData.outputPages =
                _helper.ConvertFile(Selmerel.Core.CloudPath.SubstitutePath(_sourceFilePath));
            _canRead = true;
        }
    }
    protected override RecordObject ReadNextRecord()
    {
        lock (_syncLock)
        {
            if (!_canRead || _itemData.outputPages.Count == 0)
            {
                // A null record tells the reader there is no more data.
                return null;
            }
        
            string text = _itemData.outputPages[0];
            
            var recordObject = GetObject(text);
            
            // The front page is removed only after its record is built. For example, three pages
            // yield three records and then null.
            CheckIfOutputPagesLeftInList();
            
            return recordObject;
        }
    }
    private void CheckIfOutputPagesLeftInList()
    {
        _itemData.outputPages.RemoveAt(0);

        if (_itemData.outputPages.Count == 0)
        {
            _canRead = false;
        }
    }
    private RecordObject GetObject(string text)
    {
        if (_itemData.OutboundMeta == null)
        {
            return new RecordObject();
        }

        lock (_setValueLock)
        {
            var outboundMeta = _itemData.OutboundMeta;
            var dataObject = new Selmerel.Core.CDataObject(outboundMeta);
        
            // The element named "Output" is looked up by name. If it is missing, or the object has
            // no values, the record is returned without the text.
            var textElement = dataObject.Meta.Elements.IndexOf("Output"); 

            if (textElement >= 0 && dataObject.Values.Length != 0)
            {
                dataObject.SetValue(textElement, text);
            }

            return new RecordObject(dataObject);
        }
    }

    private void FileReader_UnhandledException(object sender, UnhandledErrorEventArgs e)
    {
        RaiseUnhandledException(e.ErrorInfo);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // The token source is disposed only on explicit disposal, after any cancellation in
            // OnTerminate.
            _cancellationTokenSource.Dispose();
        }
        base.Dispose(disposing);
    }

    protected override void OnTerminate()
    {
        try
        {
            _cancellationTokenSource.Cancel();
        }
        finally
        {
            // Base termination runs even if Cancel throws.
            base.OnTerminate();
        }
    }

    protected override void OnClose()
    {
        try
        {
            _helper.CleanupAllTemporaryFiles();
        }
        finally
        {
            // Base close runs even if temp-file cleanup throws.
            base.OnClose();
        }
    }
}
