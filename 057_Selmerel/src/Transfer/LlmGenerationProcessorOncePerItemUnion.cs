/*
 * Runs LLM generation for each input record but holds the outputs back, collecting them per union
 * key. Each output is stamped with a sequence read from its record's tag. The first input decides,
 * once, whether a user schema is used or a schema is inferred from the outputs. EndOfInput unions
 * each key's outputs in sequence order and formats the result. It releases the result with that
 * key's first input record, then ends the base processor and raises completion.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataTransfer.AIFeatures;
using Selmerel.DataTransfer.Dataflow;
using Newtonsoft.Json.Linq;

namespace Selmerel.Transfer;

internal sealed class LlmGenerationProcessorOncePerItemUnion : LlmGenerationProcessor, INotifiesCompletion,
    IAggregatesOutput
{
    private readonly ConcurrentDictionary<string, UnionAccumulator> _accumulators = new();
    private bool _userSchemaChecked;
    private JToken? _userSchemaToken;
    private bool _useInferredSchema;

    public LlmGenerationProcessorOncePerItemUnion(DataflowItemDataLlmGeneration itemData,
        DataflowRuntimeContext context) : base(itemData, context)
    {
    }

    public override void Process(IDataflowTask task)
    {
        var inboundObj = BuildInboundObject(task);
        var sequence = GetInputSequence(inboundObj);
        ProcessAndAccumulate([inboundObj], sequence);
    }

    private void ProcessAndAccumulate(CDataObject[] dataObjects, long sequence)
    {
        ProcessAndAccumulateAsync(dataObjects, sequence).GetAwaiter().GetResult();

    }

    private async Task ProcessAndAccumulateAsync(CDataObject[] dataObjects, long sequence)
    {
        var templateRunProcessor = new LlmTemplateRunProcessor(ItemData, Context, AiProcessor);
        // Any exception here is passed to RaiseUnhandledException instead of propagating to
        // Process.
        try
        {
            var promptResults = await templateRunProcessor.GeneratePromptResultsAsync(dataObjects);
            var outputObjects = promptResults.ToArray();

            var inputObj = dataObjects.First();
            EnsureUserSchema(inputObj);
            var unionKey = LlmGenerationJsonUnion.GetUnionKey(inputObj);

            // The record that creates a key's accumulator becomes its InputObject for the final
            // release. The cast requires that record to be a RecordObject.
            var accumulator = _accumulators.GetOrAdd(unionKey, _ => new UnionAccumulator(
                (RecordObject)inputObj,
                _useInferredSchema,
                new UnionContext(Context?.TraceWriter, Name)));

            foreach (var outObj in outputObjects)
            {
                // All outputs of one record share its sequence, and the stable sort keeps them in
                // the order they were added.
                accumulator.AddOutput(outObj, sequence);
            }
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
    }

    private static long GetInputSequence(CDataObject inputObj)
    {
        // The sequence comes from an OrderedTag or a boxed long tag; any other input gets -1.
        if (inputObj is RecordObject record &&
            record.Tag is OrderedTag tag)
        {
            return tag.Sequence;
        }

        if (inputObj is RecordObject record2 &&
            record2.Tag is long seq)
        {
            return seq;
        }

        return -1;
    }

    public override void EndOfInput(FlowDocumentItemAction[]? completedPrecedingActions, bool endOfInputComplete)
    {
        foreach (var accumulator in _accumulators.Values)
        {
            // An accumulator with no outputs returns null and releases nothing. All merged objects
            // are released before the base EndOfInput runs and completion is raised.
            var mergedOutput = accumulator.GetMergedOutput(_userSchemaToken);
            if (mergedOutput == null)
            {
                continue;
            }

            var inputForOutput = accumulator.InputObject;
            BuildOutboundObjectAndRelease(mergedOutput, inputForOutput);
        }

        base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        RaiseCompleted();
    }

    private void EnsureUserSchema(CDataObject inputObj)
    {
        // Only the first input is examined. If it yields no schema, every accumulator created
        // afterwards infers its schema from its outputs.
        if (_userSchemaChecked)
        {
            return;
        }

        var unionContext = new UnionContext(Context?.TraceWriter, Name);
        _userSchemaToken = LlmGenerationJsonUnion.TryGetSchemaFromInput(inputObj, unionContext);
        _userSchemaChecked = true;
        _useInferredSchema = _userSchemaToken == null;
        unionContext.Trace(_useInferredSchema
            ? "Schema missing or invalid. Using inferred schema."
            : "User schema provided. Skipping schema inference.");
    }

    private sealed class UnionAccumulator
    {
        private readonly object _lock = new();
        /// <summary>
        /// Pairs each output with its input sequence so that GetMergedOutput can restore input
        /// order.
        /// </summary>
        private readonly List<(long Sequence, CDataObject Value)> _outputs = new List<(long, CDataObject)>();
        private readonly bool _useInferredSchema;
        private readonly UnionContext _context;
        private JToken? _inferredSchema;

        public UnionAccumulator(RecordObject inputObject, bool useInferredSchema, UnionContext context)
        {
            InputObject = inputObject;
            _useInferredSchema = useInferredSchema;
            _context = context;
        }

        public RecordObject InputObject { get; }

        public void AddOutput(CDataObject outputObject, long sequence)
        {
            lock (_lock)
            {
                _outputs.Add((sequence, outputObject));

                // With a user schema, outputs are only stored. Otherwise each output's inferred
                // schema is merged into the running schema under the same lock.
                if (!_useInferredSchema)
                {
                    return;
                }

                var inferredToken = LlmGenerationJsonUnion.InferSchemaFromOutput(outputObject, _context);
                _inferredSchema = LlmGenerationJsonUnion.MergeSchemaTokens(_inferredSchema, inferredToken);
            }
        }

        public CDataObject? GetMergedOutput(JToken? userSchema)
        {
            lock (_lock)
            {
                if (_outputs.Count == 0)
                {
                    return null;
                }

                if (_context != null)
                {
                    // A user schema passed in takes precedence over the inferred one.
                    _context.Schema = userSchema ?? _inferredSchema;
                }

                // The lowest-sequence output is the target that each later output is unioned into.
                // For three outputs the labels are "page 2 of 3" and "page 3 of 3".
                var ordered = _outputs.OrderBy(x => x.Sequence).Select(x => x.Value).ToList();
                var merged = ordered[0];
                for (int i = 1; i < ordered.Count; i++)
                {
                    LlmGenerationJsonUnion.UnionOutput(merged, ordered[i], _context!, $"page {i + 1} of {ordered.Count}");
                }

                LlmGenerationJsonUnion.TryFormatOutput(merged, _context!);
                return merged;
            }
        }
    }
}
