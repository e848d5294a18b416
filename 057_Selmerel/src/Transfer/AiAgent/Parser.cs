/*
 * Parses text into an agent's data objects. It builds a JSON or delimited record parser for the
 * target's meta, feeds it one dataflow task whose record holds the text, and awaits the result.
 * Completion and errors arrive through parser events that settle a shared TaskCompletionSource.
 * The awaited record's referenced or child objects are then copied by name into the caller's
 * object, or into new items of the caller's collection. The completion source is a single field
 * replaced on each call, so the handlers always settle whichever call started last.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.AiAgent;

public class Parser
{
    /// <summary>
    /// Each parse call sets this anew before Process runs, so the handlers have a source to settle.
    /// It is null until the first call.
    /// </summary>
    TaskCompletionSource<IDataObject> TaskCompletionSource = null;
    private AiAgentContext Context { get;  init; }


    public Parser(AiAgentContext context)
    {
        Context = context;
    }
    /// <summary>
    /// The target's meta shapes the JSON layout. The state object is attached as referenced record
    /// 0 so the parser can fill it, and the parsed copy is then written back over the state's
    /// fields by name.
    /// </summary>
    public async Task ParseObjectToJson(string parseString, DynamicDataObject state)
    {
        RecordParserBase parser = null;
        
        try
        {
            
            var layout = new JsonLayout(state.UnderlyingObject.Meta);
            layout.ReaderOptions = new JsonReaderOptions() ;
            layout.WriterOptions = new Selmerel.DataTransfer.Models.JsonWriterOptions() ;
            layout.ReaderOptions.FilePathResolved = new();
            var parserItem = new DataflowItemDataJsonParser() { Layout = layout, };

            // Walks up while a grandparent exists and stops at the child of the root. For a meta
            // chain Root > Doc > Item, the loop moves from Item to Doc and stops there, so Doc's
            // name goes to the parser builder.
            IMetaObject parent = state.UnderlyingObject.Meta;
            while (parent?.Parent?.Parent != null)
            {
                parent = parent.Parent;
            }
            
            var parserBuilder = new ParserBuilder(parent.Name, Context?._ParentSession?.GetProcessContext(), parserItem);
            parser = parserBuilder.CreateParser();

           
            var rb = new RecordObject(parserItem.DisplayMeta) ;
            rb["Text"] = parseString;
            rb.Referenced[0] = state.UnderlyingObject;
            
            var task = new DataflowTask {Mapped = rb};

            // Created before the handlers are attached and before Process is called, so a
            // completion raised during Process finds it ready.
            TaskCompletionSource = new TaskCompletionSource<IDataObject>();


            parser.TaskCompleted += Parser_TaskCompleted;
            parser.UnhandledException += Parser_UnhandledException;
        
            parser.Initialize();
            parser.Process(task);

            // Waits until a handler settles the source. An UnhandledException event makes this
            // await throw a TransferException, which sends control to the catch block instead of
            // Close.
            IDataObject CsvRecord = await TaskCompletionSource.Task;
                parser?.Close();


                // Copies the parsed referenced object's values onto the caller's object by field
                // name. This copy is the only way the result reaches the caller.
                CsvRecord.GetReferenced(0).CopyByName(state.UnderlyingObject, true);
            
        }
        catch (Exception ex)
        {
            // Any failure, including a parse error raised through the handler, is passed on to the
            // caller after terminating the parser.
            parser?.Terminate();
            throw;
        }



    }
    
    /// <summary>
    /// Follows the same flow as the JSON variant but uses a delimited layout, and passes
    /// firstRowHasHeaders on to the parser item.
    /// </summary>
    public async Task ParseObjectToCsv( string parseString, DynamicDataObject state, bool firstRowHasHeaders)
    {
        RecordParserBase parser = null;
        
        try
        {
            
            var layout = new Transfer.DelimitedLayout(state.UnderlyingObject.Meta);
            var parserItem = new DataflowItemDataDelimitedParser() { Layout = layout };
            parserItem.FirstRowHasHeaders = firstRowHasHeaders;

            IMetaObject parent = state.UnderlyingObject.Meta;
            while (parent?.Parent?.Parent != null)
            {
                parent = parent.Parent;
            }
            
            var parserBuilder = new ParserBuilder(parent.Name, Context?._ParentSession?.GetProcessContext(), parserItem);
            parser = parserBuilder.CreateParser();

           
            var rb = new RecordObject(parserItem.DisplayMeta) ;
            rb["Text"] = parseString;
            rb.Referenced[0] = state.UnderlyingObject;
            
            var task = new DataflowTask {Mapped = rb};

            TaskCompletionSource = new TaskCompletionSource<IDataObject>();


            parser.TaskCompleted += Parser_TaskCompleted;
            parser.UnhandledException += Parser_UnhandledException;
        
            parser.Initialize();
            parser.Process(task);

            IDataObject CsvRecord = await TaskCompletionSource.Task;
                parser?.Close();


                CsvRecord.GetReferenced(0).CopyByName(state.UnderlyingObject, true);
            
        }
        catch (Exception ex)
        {
            parser?.Terminate();
            throw;
        }



    }
    
    /// <summary>
    /// Parses many rows. The item is marked as holding multiple records, and no referenced object
    /// is attached. Each child of the resulting record's first child collection is copied by name
    /// into a new item created from state.
    /// </summary>
    public async Task ParseCollectionToCsv( string parseString, DynamicDataCollection state, bool firstRowHasHeaders)
    {
        RecordParserBase parser = null;
        
        try
        {
            
            var layout = new Transfer.DelimitedLayout(state.Meta);
            var parserItem = new DataflowItemDataDelimitedParser() { Layout = layout };
            parserItem.FirstRowHasHeaders = firstRowHasHeaders;
            parserItem.IsMultipleRecords = true;

            IMetaObject parent = state.Meta;
            while (parent?.Parent?.Parent != null)
            {
                parent = parent.Parent;
            }
            
            var parserBuilder = new ParserBuilder(parent.Name, Context?._ParentSession?.GetProcessContext(), parserItem);
            parser = parserBuilder.CreateParser();

           
            var rb = new RecordObject(parserItem.DisplayMeta) ;
            rb["Text"] = parseString;
            
            var task = new DataflowTask {Mapped = rb};

            TaskCompletionSource = new TaskCompletionSource<IDataObject>();


            parser.TaskCompleted += Parser_TaskCompleted;
            parser.UnhandledException += Parser_UnhandledException;
        
            parser.Initialize();
            parser.Process(task);

            IDataObject CsvRecord = await TaskCompletionSource.Task;
                parser?.Close();


                // For example, text with three data rows yields three children here, which means
                // three CreateNew calls on state.
                foreach (var dataObject in CsvRecord.GetChild(0).OfType<IDataObject>())
                {
                    var newDynamicDataObject = state.CreateNew();
                    dataObject.CopyByName(newDynamicDataObject.UnderlyingObject, true);
                }


        }
        catch (Exception ex)
        {
            parser?.Terminate();
            throw;
        }
    }        

    /// <summary>
    /// Wraps the parser's error info in a TransferException, which faults the awaited task.
    /// </summary>
    private void Parser_UnhandledException(object sender, UnhandledErrorEventArgs e)
    {
        TaskCompletionSource?.SetException(new TransferException(e.ErrorInfo));
    }

    /// <summary>
    /// Delivers the event value as the parsed record. SetResult throws if the source was already
    /// settled, for example by an earlier error.
    /// </summary>
    private void Parser_TaskCompleted(object sender, ProcessorEventArgs e)
    {
        TaskCompletionSource?.SetResult(e.Value);
    }
}
