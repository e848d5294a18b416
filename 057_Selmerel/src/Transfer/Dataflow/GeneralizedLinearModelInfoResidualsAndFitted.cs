/*
 * Renders the GLM fitted-versus-residuals page as a single five-column table. The rows are read
 * from the output file stored under the "TQO1" key.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    internal class GeneralizedLinearModelInfoResidualsAndFitted : GeneralizedLinearModelInfoProcessorBase
    {
        public GeneralizedLinearModelInfoResidualsAndFitted(DataflowRuntimeContext context, DataflowItemDataGeneralizedLinearModel generalizedLinearModel, Dictionary<string, string> outputFiles) :
            base(context, generalizedLinearModel, outputFiles)
        {
        }
        protected override void Render()
        {
            RenderResidualsAndFittedTab();
        }
        /// <summary>
        /// Writes the page preamble with the model title. It does not read any data, unlike the
        /// summary page.
        /// </summary>
        public override void InitializeModelInfo()
        {
            HTMLWriter.Write(ModelInfoRenderer.InitializeSetColumnFields("Generalized Linear Model"));
        }
        private void RenderResidualsAndFittedTab()
        {
            var dLayout = GetOutputLayoutHeadersForResidualsAndFitted();
            // OutputFiles must contain "TQO1", or the indexer throws KeyNotFoundException.
            AddTable(dLayout, "Fitted and Residuals", OutputFiles["TQO1"]);
        }
        /// <summary>
        /// The column order must match the file's column order, because values are placed by
        /// position, not by name.
        /// </summary>
        private DelimitedLayout GetOutputLayoutHeadersForResidualsAndFitted()
        {
            var dLayout = new DelimitedLayout();
            dLayout.AddField("S.no", DataType.Integer);
            dLayout.AddField("Dataset", DataType.String);
            dLayout.AddField("Actual", DataType.Real);
            dLayout.AddField("Fitted", DataType.Real);
            dLayout.AddField("Residuals", DataType.Real);

            return dLayout;
        }

       
    }
}
