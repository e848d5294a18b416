/*
 * Renders the GLM summary page. InitializeModelInfo first reads the coefficient count and writes
 * the header text that uses it. Render then writes the coefficients table, the right-aligned
 * summary statistics and the deviance analysis table, in that order. Each section reads its own
 * file from OutputFiles, so the keys for all four files must be present.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    internal class GeneralizedLinearModelInfoSummary : GeneralizedLinearModelInfoProcessorBase
    {
        public GeneralizedLinearModelInfoSummary(DataflowRuntimeContext context, DataflowItemDataGeneralizedLinearModel generalizedLinearModel, Dictionary<string, string> outputFiles)
            : base(context, generalizedLinearModel, outputFiles)
        {
        }
        protected override void Render()
        {
            RenderSummaryTab();
        }
        /// <summary>
        /// ProcessNoOfCoefficients has to run before TextualInformationGLM. If it did not, the
        /// header would show the field's initial value of 0.
        /// </summary>
        public override void InitializeModelInfo()
        {
            var delimitedLayout = GetOutputLayoutHeadersForNoOfCoefficients();

            ProcessNoOfCoefficients(delimitedLayout);
            HTMLWriter.Write(ModelInfoRenderer.InitializeSetColumnFields("Generalized Linear Model"));
            HTMLWriter.Write(ModelInfoRenderer.TextualInformationGLM(GeneralizedLinearModel.DependentVariableName, GeneralizedLinearModel.FamilyParameter.ToString(),GeneralizedLinearModel.ModelParam.ToString(),NoOfCoefficients, GeneralizedLinearModel.NoOfObservations));
        }
        /// <summary>
        /// This order sets the page layout. The coefficients table is wrapped in a div, then
        /// AddTags opens a right-floated block for the summary text, and then the deviance table
        /// follows.
        /// </summary>
        private void RenderSummaryTab()
        {
            RenderCoefficientsTable();
            RenderSummaryTextual();
            RenderDevianceAnalysisTable();

        }
        private void RenderCoefficientsTable()
        {
            var dLayout = GetOutputLayoutHeadersForCoefficients();
            AddDiv();
            // Binomial models read their coefficients from the "OQO" file, and all other families
            // read from "Coefficients". Both keys are looked up only when they are used.
            AddTable(dLayout, "Coefficients", GeneralizedLinearModel.FamilyParam == FamilyParameter.Binomial ? OutputFiles["OQO"] : OutputFiles["Coefficients"] );
            AddEndDiv();
        }
        private void RenderSummaryTextual()
        {
            var dLayout = GetOutputLayoutHeadersForSummary();
            ProcessSummaryTextual(dLayout);
        }

        private void RenderDevianceAnalysisTable()
        {
            var dLayout = GetOutputLayoutHeadersForResidualAnalysis();
            AddTable(dLayout, "Deviance Analysis", OutputFiles["ANOVAResidualFilePath"]);            
        }

        /// <summary>
        /// Every record in the summary file is written as a right-aligned text block, so each
        /// record also closes two divs after its text.
        /// </summary>
        private void ProcessSummaryTextual(DelimitedLayout delimitedLayout)
        {
            AddTags();
            var reader = new DelimitedReader(delimitedLayout, OutputFiles["SQO"], Context);
            
            reader.Open();
            while(true)
            {
                var processed = reader.Process();

                if (processed == null)
                    break;
                ProcessTextual(processed, true);
            }
            reader.Close();
        }
        /// <summary>
        /// The file is expected to hold a single count. If it holds several records, the last
        /// accepted record sets NoOfCoefficients.
        /// </summary>
        private void ProcessNoOfCoefficients(DelimitedLayout delimitedLayout)
        {
            var reader = new DelimitedReader(delimitedLayout, OutputFiles["NoOfCoefficients"], Context);

            reader.Open();
            while (true)
            {
                var processed = reader.Process();

                if (processed == null)
                    break;
                ProcessCoefficient(processed);
            }
            reader.Close();
        }

        private DelimitedLayout GetOutputLayoutHeadersForCoefficients()
        {
            var dLayout = new DelimitedLayout();
            dLayout.AddField("Variables", DataType.String);
            dLayout.AddField("Estimates", DataType.Real);
            dLayout.AddField("Standard Errors", DataType.Real);
            dLayout.AddField("Z-Stats", DataType.Real);
            dLayout.AddField("P-Values", DataType.Real);

            // A binomial model with a logit or probit link has seven columns instead of five,
            // adding odds ratio and marginal probability. Other binomial links keep five columns.
            if(GeneralizedLinearModel.FamilyParam == FamilyParameter.Binomial && (GeneralizedLinearModel.ModelParam == ModelParameter.Logit || GeneralizedLinearModel.ModelParam == ModelParameter.Probit))
            {
                dLayout.AddField("Odds Ratio", DataType.Real);
                dLayout.AddField("Marginal Probability", DataType.Real);

            }

            return dLayout;
        }
        private DelimitedLayout GetOutputLayoutHeadersForNoOfCoefficients()
        {
            var noOfCoefficientsDLayout = new DelimitedLayout();
            // The count is declared as String, and ProcessCoefficient then converts it with
            // int.Parse.
            noOfCoefficientsDLayout.AddField("NoOfCoefficients", DataType.String);

            return noOfCoefficientsDLayout;
        }
        private DelimitedLayout GetOutputLayoutHeadersForSummary()
        {
            var dLayout = new DelimitedLayout();
            dLayout.AddField("Column", DataType.Real);
            dLayout.AddField("Dispersion_Parameter", DataType.Real);            
            dLayout.AddField("Residual_Deviance", DataType.Real);
            dLayout.AddField("Null_Deviance", DataType.Real);
            dLayout.AddField("Akaike_Information_Criterion", DataType.Real);           
            dLayout.AddField("Pseudo_R_Squared", DataType.Real);
            dLayout.AddField("Number_of_Fisher_Scoring_Iterations", DataType.Real);

            return dLayout;
        }

        private DelimitedLayout GetOutputLayoutHeadersForResidualAnalysis()
        {
            var dLayout = new DelimitedLayout();
            dLayout.AddField("Variables", DataType.String);
            dLayout.AddField("Df", DataType.Integer);
            dLayout.AddField("Deviance", DataType.Real);
            dLayout.AddField("Residual Df", DataType.Real);
            dLayout.AddField("Residual Deviance", DataType.Real);

            return dLayout;
        }      
    }
}
