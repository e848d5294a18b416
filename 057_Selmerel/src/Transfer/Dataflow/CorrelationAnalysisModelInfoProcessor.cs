/*
 * Writes the results of a correlation analysis into the model-info HTML page as lower-triangular
 * tables. Render always emits the correlation table from the "OCA" file and, depending on
 * CorrelationType, adds p-value, statistics or standard-error tables. Each table gets its header
 * row from ProcessModelInfo and its body from RunModelInfoProcessor, which feeds rows to Process
 * with a growing cell count. EndOfInput only closes the body and document, because each table is
 * closed as it finishes.
 */
using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Selmerel.Transfer.Dataflow
{
    internal class CorrelationAnalysisModelInfoProcessor : ModelInfoProcessorBase
    {
        private readonly DataflowItemDataCorrelationAnalysis _correlationAnalysis;

        public CorrelationAnalysisModelInfoProcessor(DataflowRuntimeContext context, DataflowItemDataCorrelationAnalysis correlationMatrixModel, Dictionary<string, string> outputFiles) : base(context, correlationMatrixModel)
        {
            _correlationAnalysis = correlationMatrixModel;
            Context = context;
            OutputFiles = outputFiles;
        }

        /// <summary>
        /// Writes only the first i values of the record. The caller starts i at 2 and adds one per
        /// row, so the first row shows the name column plus one value, the second row two values,
        /// and so on, forming a lower triangle.
        /// </summary>
        private void Process(RecordObject processed, int i)
        {
            ProcessInvoked = true;
            CheckRecordLimit();
            var items = processed.GetValues().ToArray();
            
            HTMLWriter.Write(ModelInfoRenderer.TableRowStartTag());

            for(int j = 0;j < i; j++)
            {
                var value = items[j].ToString();
                
                // Column 0 holds the variable name, so it is written without rounding.
                if (j != 0)
                {
                    value = RoundDecimals(value);
                }

                HTMLWriter.Write(ModelInfoRenderer.AddTableElement(value));
            }
            
            HTMLWriter.Write(ModelInfoRenderer.TableRowEndTag());
        }
        
        /// <summary>
        /// Keeps "NA" as text; otherwise it parses with the current culture and rounds to two
        /// places using Math.Round's default to-even rule. For example, "0.45678" becomes "0.46"
        /// and 0.125 becomes 0.12. A NaN result is returned as its string, and any other
        /// non-numeric text makes double.Parse throw.
        /// </summary>
        private string RoundDecimals(string value)
        {
            if(value == "NA")
            {
                return value.ToString();
            }
            
            var number = double.Parse(value);
            if (!double.IsNaN(number))
            {
                return Math.Round(number, 2).ToString();
            }
            
            return number.ToString();
        }

        private void ProcessModelInfo(string type)
        {
            HTMLWriter.Write(ModelInfoRenderer.InitializeSetColumnFields(type));

            // Headers come from the included entries of Layout.Fields, while the reader layout
            // comes from Layout.Meta.Elements.
            foreach (RecordField field in _correlationAnalysis.Layout.Fields)
            {
                if (field.IsIncluded)
                {
                    HTMLWriter.Write(ModelInfoRenderer.SetColumnFields(field.Name));
                }
            }
        }

        private void EndProcessTable()
        {
            HTMLWriter.Write(ModelInfoRenderer.EndTableTag());
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // No table end tag is written here, because RunModelInfoProcessor closes each table
            // itself.
            if (ProcessInvoked)
            {
                HTMLWriter.Write(ModelInfoRenderer.EndBodyTag());
                HTMLWriter.Write(ModelInfoRenderer.EndHTMLTag());
                HTMLWriter.Close();
                _correlationAnalysis.TempFilePath = HTMLFileName;
            }

            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        protected override void Render()
        {
            ProcessModelInfo("Correlation");
            RunModelInfoProcessor(OutputFiles["OCA"]);
            
            // PartialCorrelation yields correlation, p-value and statistics tables.
            // HeterogenousCorrelation yields correlation, p-value and standard-error tables,
            // CorrelationSigValues adds only p-values, and other types get just the correlation
            // table. Each key used must exist in OutputFiles, or the dictionary indexer throws.
            if(_correlationAnalysis.CorrelationType is CorrelationType.CorrelationSigValues or CorrelationType.PartialCorrelation or CorrelationType.HeterogenousCorrelation)
            {
                ProcessModelInfo("P-Values");
                RunModelInfoProcessor(OutputFiles["PVCA"]);
            }
            
            if(_correlationAnalysis.CorrelationType == CorrelationType.PartialCorrelation)
            {
                ProcessModelInfo("Statistics");
                RunModelInfoProcessor(OutputFiles["SCA"]);  
            }
            
            if(_correlationAnalysis.CorrelationType == CorrelationType.HeterogenousCorrelation)
            {
                ProcessModelInfo("Standard Errors");
                RunModelInfoProcessor(OutputFiles["SECA"]);  
            }
        }
        
        private void RunModelInfoProcessor(string file)
        {
            // A missing file ends this table quietly: the steps after the failing call are
            // skipped, including the table end tag and the inherited parameterless EndOfInput
            // call. Any other exception propagates.
            try
            {
                var delimitedLayout = GetOutputLayoutHeaders(_correlationAnalysis.Layout);
                var reader = new DelimitedReader(delimitedLayout, file, Context);
                reader.Open();

                // Starting at 2 makes the first row show the name column plus one value.
                var i = 2;
                while (true)
                {
                    var processed = reader.Process();

                    if (processed == null)
                    {
                        break;
                    }

                    Process(processed, i);
                    i++;
                }

                EndProcessTable();
                reader.Close();
            }
            catch (FileNotFoundException)
            {
                return;
            }
            
            EndOfInput();
        }

        private DelimitedLayout GetOutputLayoutHeaders(BaseLayout layout)
        {
            var delimitedLayout = new DelimitedLayout();
            // The first column holds variable names, followed by one decimal column per included
            // meta element.
            delimitedLayout.AddField("Variables");

            foreach (RecordField field in layout.Meta.Elements)
            {
                if (field.IsIncluded)
                {
                    delimitedLayout.AddField(field.Name, DataType.Decimal);
                }
            }

            return delimitedLayout;
        }

        /// <summary>
        /// Left empty: headers are written per table by ProcessModelInfo during Render.
        /// </summary>
        public override void InitializeModelInfo()
        {
        }
    }
}
