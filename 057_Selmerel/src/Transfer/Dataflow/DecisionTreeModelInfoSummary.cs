/*
 * Renders the decision tree summary tab. InitializeModelInfo writes the header and a textual
 * description of the target, algorithm settings, predictor count and observation count. When
 * SplitPercentage is above zero, Render then adds a classification report table wrapped in a div.
 * After it comes a right-aligned textual block of overall scores read from the "Summary" file.
 */
using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer.Dataflow
{
    internal class DecisionTreeModelInfoSummary : DecisionTreeModelInfoProcessorBase
    {
        private readonly DataflowItemDataDecisionTree _decisionTree;

        public DecisionTreeModelInfoSummary(DataflowRuntimeContext context, DataflowItemDataDecisionTree decisionTree, Dictionary<string, string> outputFiles) : base(context, decisionTree, outputFiles)
        {
            _decisionTree = decisionTree;
        }

        /// <summary>
        /// With SplitPercentage at zero or below nothing is rendered. InitializeModelInfo has
        /// already set ProcessInvoked, so EndOfInput still closes the document.
        /// </summary>
        protected override void Render()
        {
            if (_decisionTree.SplitPercentage > 0)
            {
                RenderSummaryTab();
            }
        }

        private void RenderSummaryTab()
        {
            RenderClassificationReport();

            var delimitedLayout = GetOutputLayoutHeadersForSummaryTextual();
            ProcessSummaryTextual(delimitedLayout);
        }
        
        public override void InitializeModelInfo()
        {
            // Set here so the document is finished even when Render writes nothing.
            ProcessInvoked = true;
            // The predictor count excludes the dependent field: 5 included fields with one
            // dependent give 4.
            var includedFields = _decisionTree.Layout.Fields.Cast<BaseField>().Where(field => field.IsIncluded && !field.IsDependent);
            HTMLWriter.Write(ModelInfoRenderer.InitializeSetColumnFields("Decision Tree"));
            HTMLWriter.Write(ModelInfoRenderer.TextualInformationDT(_decisionTree.DependentVariableName, _decisionTree.AlgorithmType.ToString(), _decisionTree.Criterion.ToString(), _decisionTree.SplitterStrategy.ToString(), includedFields.Count(), _decisionTree.NoOfObservations));
        }
        
        private DelimitedLayout GetOutputLayoutHeadersForSummaryTextual()
        {
            var delimitedLayout = new DelimitedLayout();
            delimitedLayout.AddField("Accuracy", DataType.Real);
            delimitedLayout.AddField("HammingLoss", DataType.Real);
            delimitedLayout.AddField("JaccardScore", DataType.Real);
            delimitedLayout.AddField("MathewsCorrecoef", DataType.Real);
            return delimitedLayout;
        }

        /// <summary>
        /// AddTags opens the right-floated div, and ProcessTextual closes it after each record
        /// because alignRight is true.
        /// </summary>
        private void ProcessSummaryTextual(DelimitedLayout delimitedLayout)
        {
           AddTags();
            
           var reader = new DelimitedReader(delimitedLayout, OutputFiles["Summary"], Context);
           reader.Open();
            
           while (true)
           {
               var processed = reader.Process();
               if (processed == null)
               {
                   break;
               }
            
               ProcessTextual(processed, true);
           }
            
           reader.Close();
        }

        private void RenderClassificationReport()
        {
            // AddDiv and AddEndDiv bracket the whole classification table, including its title.
            var delimitedLayout = GetOutputLayoutHeadersForClassificationReport();
            AddDiv();
            AddTable(delimitedLayout,"Classification Report", OutputFiles["ClassificationReport"]);
            AddEndDiv();
        }

        private DelimitedLayout GetOutputLayoutHeadersForClassificationReport()
        {
            var delimitedLayout = new DelimitedLayout();
            delimitedLayout.AddField("Labels");
            delimitedLayout.AddField("Precision", DataType.Real);
            delimitedLayout.AddField("Recall", DataType.Real);
            delimitedLayout.AddField("F1", DataType.Real);
            delimitedLayout.AddField("Support", DataType.Real);
            return delimitedLayout;
        }
    }
}
