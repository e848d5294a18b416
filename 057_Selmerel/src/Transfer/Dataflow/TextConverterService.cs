/*
 * Handles each dataflow task by reading the FilePath value from the first referenced input object,
 * converting that file through TextConverterHelper and emitting outbound objects. With SplitOutput
 * on, each text chunk is raised as its own object. With it off, one object carries all chunks as
 * children. Terminating cancels the token shared with the helper, and EndOfInput runs temp-file
 * cleanup before the base handling.
 */
using Selmerel.Core;
using System.Collections.Generic;
using System.Threading;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow;

public class TextConverterService : AsyncProcessorBase, IAsyncSetProcessor
{
    private readonly DataflowItemDataTextConverter _itemData;
    private readonly TextConverterHelper _helper;
    private readonly CancellationTokenSource _cancellationTokenSource = new();

    public TextConverterService(DataflowItemDataTextConverter dataflowItemData, IFlowRuntimeContext context)
    {
        Context = context;
        _itemData = dataflowItemData;
        _helper = new TextConverterHelper(dataflowItemData, context, _cancellationTokenSource);
    }

    protected override void OnTerminate()
    {
        _cancellationTokenSource.Cancel();
        base.OnTerminate();
    }

    public void Process(IDataflowTask task)
    {
        var filePath = task.Mapped.GetReferenced(0).GetValue("FilePath") as string;
        if (string.IsNullOrEmpty(filePath))
        {
            // A missing or empty path raises nothing for the task.
            return;
        }

        // The substituted path is used only for conversion. The outbound objects carry the path as
        // mapped.
        var output = _helper.ConvertFile(Selmerel.Core.CloudPath.SubstitutePath(filePath));
        ConstructOutput(filePath, output);
    }

    private void ConstructOutput(string filePath, List<string> output)
    {
        if (output == null || output.Count == 0)
        {
            return;
        }

        if (_itemData.OutboundMeta == null)
        {
            return;
        }

        // For example, three pages give three objects with one child each when split, or one
        // object with three children when not split.
        if (_itemData.PDFConverterOptions.SplitOutput)
        {
            foreach (var outputText in output)
            {
                var outboundObject = CreateOutboundObject(filePath, outputText);
                RaiseTaskCompleted(outboundObject);
            }
        }
        else
        {
            var outboundObject = new CDataObject(_itemData.OutboundMeta);
            // Referenced slot 0 holds the file path. Child collection 0 receives one entry per
            // text chunk.
            var fileObject = new CDataObject(_itemData.OutboundMeta.GetReferencedAt(0));
            fileObject.SetValue(0, filePath);
            outboundObject.SetReferenced(fileObject, 0);

            foreach (var outputText in output)
            {
                var outputObject = new CDataObject(_itemData.OutboundMeta.GetChildAt(0));
                outputObject.SetValue(0, outputText);
                outboundObject.Children[0].Add(outputObject);
            }

            RaiseTaskCompleted(outboundObject);
        }
    }

    private CDataObject CreateOutboundObject(string filePath, string text)
    {
        if (_itemData.OutboundMeta == null)
        {
            return new CDataObject(new MetaObject());
        }

        var outboundObject = new CDataObject(_itemData.OutboundMeta);
        var fileObject = new CDataObject(_itemData.OutboundMeta.GetReferencedAt(0));
        fileObject.SetValue(0, filePath);
        outboundObject.SetReferenced(fileObject, 0);
        
        var outputObject = new CDataObject(_itemData.OutboundMeta.GetChildAt(0));
        outputObject.SetValue(0, text);
        outboundObject.Children[0].Add(outputObject);

        return outboundObject;
    }

    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        try
        {
            // The finally block makes sure base end-of-input handling runs even if cleanup throws.
            _helper.CleanupAllTemporaryFiles();
        }
        finally
        {
            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }
    }
}
