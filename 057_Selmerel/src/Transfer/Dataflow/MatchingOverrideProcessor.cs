/*
 * Loads a file of field-name and expression rows into compiled expressions, then applies them to
 * output records. Initialization creates an interpreter with "Input" bound to the source file
 * layout and "Output" bound to the item's layout. It then reads the override file row by row,
 * compiling each usable row and storing it under the item name joined to the field name.
 * ProcessRecord later rebinds "Input" and "Output" to the current record pair and writes each
 * expression's result into the matching output field. OnInitialize must run before ProcessRecord,
 * because the interpreter is only created there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer.Dataflow
{
    internal class MatchingOverrideProcessor : ProcessorBase
    {
        #region Private Members

        private BaseLayout _fileLayout;
        private DataflowItemDataSmartDocumentSource _itemData;
        private IFlowRuntimeContext _context;
        private NetInterpreter Interpreter;

        /// <summary>
        /// Keys take the form "&lt;item name&gt;.&lt;field name&gt;". A later override row for the
        /// same field replaces the earlier one, because entries are stored through the indexer.
        /// </summary>
        private readonly Dictionary<string, Expression> MatchOverrideExpressions;

        #endregion

        #region Construction

        public MatchingOverrideProcessor(BaseLayout fileLayout, DataflowItemDataSmartDocumentSource itemData, IFlowRuntimeContext context)
        {
            _fileLayout = fileLayout;
            _itemData = itemData;
            _context = context;
            MatchOverrideExpressions = new();
        }

        #endregion

        #region Properties

        public IReadOnlyDictionary<string, Expression> OverrideExpressions => MatchOverrideExpressions;

        #endregion
        
        #region Initializer

        protected override void OnInitialize()
        {
            base.OnInitialize();
            
            Interpreter = _itemData.CreateInterpreter(_context);
            Interpreter.Declare("Input", _fileLayout, true);
            Interpreter.Declare("Output", _itemData.Layout, false);
            
            InitializeOverrideFile();
        }
        
        #endregion
        

        #region Public Methods

        /// <summary>
        /// Returns null for a name that has no entry. The name must match the stored key exactly,
        /// including the item-name prefix.
        /// </summary>
        public string GetOverrideExpression(string fieldName)
        {
            if (!MatchOverrideExpressions.TryGetValue(fieldName, out var matchOverrideExpression))
            {
                return null;
            }
            
            return matchOverrideExpression.Text;
        }
        
        public bool IsFieldOverridden(string fieldName)
        {
            return MatchOverrideExpressions.ContainsKey(fieldName);
        }

        public void ProcessRecord(RecordObject input, RecordObject output)
        {
            // With no overrides loaded, the output record is left untouched and no interpreter
            // bindings change.
            if (MatchOverrideExpressions.Count == 0) return;
            
            // Entries whose expression has no Runtime are skipped and never run.
            MatchOverrideExpressions
                .Where(item => item.Value.Runtime != null)
                .ForEach(expression =>
                {
                    // The bindings are replaced on every iteration so that each expression reads
                    // the current input and writes against the current output record.
                    Interpreter.Declare("Input", input, true);
                    Interpreter.Declare("Output", output);

                    // An expression whose key is not an element of the output record's meta is
                    // skipped without any error.
                    if (!output.Meta.Elements.Contains(expression.Key)) return;
                    
                    var value = expression.Value.Run(Interpreter);
                    output[expression.Key] = value;
                });
        }
        #endregion

        #region Private Methods
        

        
        /// <summary>
        /// Read matching override file and setup expressions based on
        /// every record
        /// </summary>
        private void InitializeOverrideFile()
        {
            var overrideInfo = _itemData.MatchingOverrideFile;
            // Without an override path no expressions are loaded, and ProcessRecord then returns
            // immediately.
            if (string.IsNullOrWhiteSpace(overrideInfo.OverrideFilePath.UncPath))
            {
                return;
            }

            try
            {
                var fileLayout = FileLayoutBuilderFactory.CreateLayout(
                    overrideInfo.OverrideFilePath.UncPath, null, null);

                // The `using` declaration disposes the reader when the try block ends, whether or
                // not reading succeeded.
                using var reader = (FileReader)ReaderFactory.CreateReader(fileLayout, _context);
                reader.FileDescriptionForTrace = "Matching Override File";
                reader.UnhandledException += (_, args) => RaiseUnhandledException(args);
                reader.Initialize();

                var lineNumber = 0;
                while (true)
                {
                    var record = reader.Process();
                    if (record == null) break;

                    AddExpression(record, overrideInfo, lineNumber++);
                }
            }
            catch (Exception e)
            {
                var message = $"There was an error while reading the matching override file: {e.Message}";
                var exception = BuildException(message, e);
                RaiseUnhandledException(exception);
            }
        }

        /// <summary>
        /// Setup the expression based on the information read from the override file.
        /// </summary>
        private void AddExpression(RecordObject record, MatchingOverrideFile overrideInfo, int recordNumber)
        {
            // The `as string` casts turn non-string cell values into null, so such rows are
            // skipped just like blank ones.
            var fieldName = record.GetValue(overrideInfo.OutputFieldName) as string;
            if (string.IsNullOrWhiteSpace(fieldName)) return;

            var expression = record.GetValue(overrideInfo.ExpressionFieldName) as string;
            if (string.IsNullOrWhiteSpace(expression)) return;

            AddExpression(fieldName, expression, recordNumber);
        }

        /// <summary>
        /// Expression will be setup here in dictionary.
        /// </summary>
        private void AddExpression(string fieldName, string expression, int recordNumber)
        {
            var expressionObject = new Expression(expression, false);
            // A failed initialization only writes a warning trace. The expression is still stored
            // below, and ProcessRecord may then skip it if it has no Runtime.
            try
            {
                expressionObject.Initialize(Interpreter);
            }
            catch (Exception e)
            {
                var message = "There was an error while initializing the expression. " +
                                $"Line number: {recordNumber}. Expression: '{expression}'. Error: {e.Message}";

                var traceItem = new TraceItem()
                {
                    Message = message, Severity = TraceSeverity.Warning, TraceEvent = TraceEvent.ActionInitialized
                };
                _context.TraceWriter.Write(traceItem);
            }

            MatchOverrideExpressions[_itemData.Name + "." + fieldName] = expressionObject;
        }
        #endregion
    }
}
