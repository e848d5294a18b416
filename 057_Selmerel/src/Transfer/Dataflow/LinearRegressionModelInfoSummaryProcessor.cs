/*
 * Renders a linear regression model's results as an HTML report. It reads delimited output files
 * named in OutputFiles and writes table and text fragments through HTMLWriter. InitializeModelInfo
 * reads the coefficient count from the NoOfCoefficients file, then writes a header whose content
 * depends on the error type. Render then writes the coefficient table in a left-aligned container
 * and the summary statistics in a right-floated block. Unless the model uses penalized least
 * squares, Render also writes an ANOVA table or an error note. The error type also decides which
 * coefficient file and columns are read and which summary renderer is used.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Dataflow
{
    internal class LinearRegressionModelInfoSummaryProcessor : LinearRegressionModelInfoProcessorBase
    {
        public LinearRegressionModelInfoSummaryProcessor(
            DataflowRuntimeContext context,
            DataflowItemDataLinearRegression linearRegressionModel,
            Dictionary<string, string> outputFiles
        )
            : base(context, linearRegressionModel, outputFiles)
        {
        }

        /// <summary>
        /// Order matters for layout. The coefficient table opens the left-aligned divs, and the
        /// summary is placed beside it in a right-floated block that closes divs. The ANOVA section
        /// follows below. Penalized least squares models get no ANOVA section at all.
        /// </summary>
        protected override void Render()
        {
            RenderCoefficients(true);
            RenderSummaryTextual(true);
            if (LinearRegressionModel.ErrorType != StandardErrorType.PenalizedLeastSquare)
            {
                RenderAnovaText();
            }
        }

        /// <summary>
        /// The coefficient count file is read before any header text is written, because
        /// NoOfCoefficients is passed into every one of the three header variants below.
        /// </summary>
        public override void InitializeModelInfo()
        {
            var outputStructure = GetOutputLayoutHeadersForNoOfCoefficients();
            ProcessNoOfCoefficients(outputStructure);

            // Initializing for setting the columns tag in the head section of done html
            HTMLWriter.Write(ModelInfoRenderer.InitializeSetColumnFields("Linear Regression"));

            // Generalized least squares headers also show the method and weight type. Penalized
            // least squares headers show the shrinkage type and tuning parameter instead. Any
            // other error type shows only the dependent variable, error type and counts.
            if (LinearRegressionModel.ErrorType == StandardErrorType.GeneralizedLeastSquare)
            {
                HTMLWriter.Write(
                    ModelInfoRenderer.TextualInformationLinearRegressionGLS(
                        LinearRegressionModel.DependentVariableName,
                        LinearRegressionModel.ErrorType.ToString(),
                        LinearRegressionModel.MethodType.ToString(),
                        LinearRegressionModel.WeightType.ToString(),
                        NoOfCoefficients,
                        LinearRegressionModel.NoOfObservations
                    )
                );
            }
            else if (LinearRegressionModel.ErrorType == StandardErrorType.PenalizedLeastSquare)
            {
                HTMLWriter.Write(
                    ModelInfoRenderer.TextualInformationLinearRegressionPLS(
                        LinearRegressionModel.DependentVariableName,
                        LinearRegressionModel.ErrorType.ToString(),
                        LinearRegressionModel.ShrinkageType.ToString(),
                        LinearRegressionModel.TuningParam,
                        NoOfCoefficients,
                        LinearRegressionModel.NoOfObservations
                    )
                );
            }
            else
            {
                // Adding textual information to a html
                HTMLWriter.Write(
                    ModelInfoRenderer.TextualInformationLinearRegression(
                        LinearRegressionModel.DependentVariableName,
                        LinearRegressionModel.ErrorType.ToString(),
                        NoOfCoefficients,
                        LinearRegressionModel.NoOfObservations
                    )
                );
            }
        }

        /// <summary>
        /// Writes the column headers and then the rows. With alignLeft true it also opens the
        /// container divs that the summary section closes later.
        /// </summary>
        private void RenderCoefficients(bool alignLeft = false)
        {
            DelimitedLayout layout = GetOutputLayoutHeadersForCoefficients();

            InitializeCoefficients(layout, alignLeft);
            ProcessCoefficients(layout, alignLeft);
        }

        /// <summary>
        /// Only fields marked IsIncluded become column headers, so the header row follows the
        /// layout built for the current error type.
        /// </summary>
        private void InitializeCoefficients(DelimitedLayout delimitedLayout, bool alignLeft = false)
        {
            if (alignLeft)
            {
                HTMLWriter.Write(ModelInfoRenderer.AddDivs());
            }
            HTMLWriter.Write(ModelInfoRenderer.AddTitle("Coefficients"));
            HTMLWriter.Write(ModelInfoRenderer.StartTableTag());
            foreach (var field in delimitedLayout.Fields)
            {
                if (field.IsIncluded)
                {
                    HTMLWriter.Write(ModelInfoRenderer.SetColumnFields(field.Name));
                }
            }
        }

        /// <summary>
        /// Penalized least squares results come from the "Output" file, with Variables, Steps and
        /// Estimates. Every other error type reads the "Coefficients" file, with estimates,
        /// standard errors, t-statistics and p-values. A missing key in OutputFiles makes the
        /// dictionary indexer throw KeyNotFoundException.
        /// </summary>
        private void ProcessCoefficients(DelimitedLayout delimitedLayout, bool alignLeft = false)
        {
            DelimitedReader reader;
            if (LinearRegressionModel.ErrorType == StandardErrorType.PenalizedLeastSquare)
            {
                reader = new DelimitedReader(delimitedLayout, OutputFiles["Output"], Context);
            }
            else
            {
                reader = new DelimitedReader(delimitedLayout, OutputFiles["Coefficients"], Context);
            }
            reader.Open();
            // The reader returns null at the end of input, which ends the loop. Each record goes
            // to the inherited Process to become a table row.
            while (true)
            {
                var inputObject = reader.Process();
                if (inputObject == null)
                    break;
                Process(inputObject);
            }
            // The table is closed after the loop whether or not any rows were read, so an empty
            // coefficient file still yields a header-only table.
            EndProcessTable(alignLeft);
            reader.Close();
        }

        /// <summary>
        /// Feeds every row of the NoOfCoefficients file to the inherited ProcessCoefficient. No
        /// table markup is written here.
        /// </summary>
        private void ProcessNoOfCoefficients(DelimitedLayout delimitedLayout)
        {
            DelimitedReader reader = new DelimitedReader(delimitedLayout, OutputFiles["NoOfCoefficients"], Context);
            reader.Open();
            while (true)
            {
                var inputObject = reader.Process();
                if (inputObject == null)
                    break;
                ProcessCoefficient(inputObject);
            }
            reader.Close();
        }

        private void RenderSummaryTextual(bool alignRight = false)
        {
            var delimitedLayout = GetOutputLayoutHeadersForSummary();
            ProcessSummaryTextual(delimitedLayout, alignRight);
        }

        /// <summary>
        /// With alignRight true, three line breaks and a right-floated div are written first, so
        /// the summary sits beside the coefficient table.
        /// </summary>
        private void ProcessSummaryTextual(DelimitedLayout delimitedLayout, bool alignRight = false)
        {
            if (alignRight)
            {
                AddTags();
            }
            DelimitedReader reader = new DelimitedReader(delimitedLayout, OutputFiles["Summary"], Context);
            reader.Open();
            while (true)
            {
                var inputObject = reader.Process();
                if (inputObject == null)
                    break;
                ProcessTextual(inputObject, alignRight);
            }
            reader.Close();
        }

        /// <summary>
        /// Marks the processor as having produced output and checks the record limit before
        /// anything is rendered. The row's values are then rounded with the model's
        /// RoundToDecimals.
        /// </summary>
        private void ProcessTextual(RecordObject processed, bool alignRight = false)
        {
            ProcessInvoked = true;
            CheckRecordLimit();

            var values = processed.GetValues().ToArray();

            // Rounding off the textual data
            values = LinearRegressionModel.RoundToDecimals(values);

            // Adding the information row to the html
            if (LinearRegressionModel.ErrorType == StandardErrorType.GeneralizedLeastSquare)
            {
                HTMLWriter.Write(ModelInfoRenderer.AddTextualInformationGLS(values));
            }
            else if (LinearRegressionModel.ErrorType == StandardErrorType.PenalizedLeastSquare)
            {
                HTMLWriter.Write(ModelInfoRenderer.AddTextualInformationPLS(values));
            }
            else
            {
                HTMLWriter.Write(ModelInfoRenderer.AddTextualInformation(values));
            }
            if (alignRight)
            {
                HTMLWriter.Write(ModelInfoRenderer.AddEndDivs());
                HTMLWriter.Write(ModelInfoRenderer.AddEndDivs());
            }
        }

        /// <summary>
        /// The three break points push the right-floated summary block down before the block opens.
        /// </summary>
        private void AddTags()
        {
            HTMLWriter.Write(ModelInfoRenderer.AddBreakPoint());
            HTMLWriter.Write(ModelInfoRenderer.AddBreakPoint());
            HTMLWriter.Write(ModelInfoRenderer.AddBreakPoint());
            HTMLWriter.Write(ModelInfoRenderer.AddDivFloatRight());
        }

        /// <summary>
        /// Whether this file exists decides between a full ANOVA table and an error note.
        /// </summary>
        private bool AnovaFileExists
        {
            get { return FilePath.FileExists(OutputFiles["ANOVAResidualFilePath"]); }
        }

        /// <summary>
        /// When the residual ANOVA file is absent, the rows of the "ANOVAResidualErrorFilePath"
        /// file are shown instead.
        /// </summary>
        private void RenderAnovaText()
        {
            if (AnovaFileExists)
            {
                RenderResidualAnalysis();
            }
            else
            {
                RenderResidualError(GetOutputLayoutHeadersForResidualAnalysisError());
            }
        }

        private void RenderResidualAnalysis()
        {
            DelimitedLayout layout = GetOutputLayoutHeadersForResidualAnalysis();

            InitializeAnovaTable(layout);
            ProcessResidualAnalysis(layout);
        }

        private void InitializeAnovaTable(DelimitedLayout delimitedLayout)
        {
            HTMLWriter.Write(ModelInfoRenderer.AddTitle("ANOVA"));
            HTMLWriter.Write(ModelInfoRenderer.StartTableTag());
            foreach (var field in delimitedLayout.Fields)
            {
                if (field.IsIncluded)
                {
                    HTMLWriter.Write(ModelInfoRenderer.SetColumnFields(field.Name));
                }
            }
        }

        /// <summary>
        /// Each error row writes its own "ANOVA" title, a note built from the row's first value,
        /// and a break. An empty error file writes nothing for the ANOVA section.
        /// </summary>
        private void RenderResidualError(DelimitedLayout delimitedLayout)
        {
            DelimitedReader reader = new DelimitedReader(delimitedLayout, OutputFiles["ANOVAResidualErrorFilePath"], Context);
            reader.Open();
            while (true)
            {
                var inputObject = reader.Process();
                if (inputObject == null)
                    break;
                HTMLWriter.Write(ModelInfoRenderer.AddTitle("ANOVA"));
                HTMLWriter.Write(ModelInfoRenderer.AddNote("Error : " + (inputObject.Values[0]).ToString()));
                HTMLWriter.Write(ModelInfoRenderer.AddBreakPoint());
            }
            reader.Close();
        }

        /// <summary>
        /// Uses the same read loop as the coefficients. EndProcessTable is called with its default
        /// argument here, unlike the coefficient table, which passes alignLeft.
        /// </summary>
        private void ProcessResidualAnalysis(DelimitedLayout delimitedLayout)
        {
            DelimitedReader reader = new DelimitedReader(delimitedLayout, OutputFiles["ANOVAResidualFilePath"], Context);
            reader.Open();
            while (true)
            {
                var inputObject = reader.Process();
                if (inputObject == null)
                    break;
                Process(inputObject);
            }
            EndProcessTable();
            reader.Close();
        }

        /// <summary>
        /// Layout for the Summary file, with ten fields in declared order. S.no, Coefficients,
        /// Num_df and Den_df are integers; the other six are reals.
        /// </summary>
        private DelimitedLayout GetOutputLayoutHeadersForSummary()
        {
            var layout = new DelimitedLayout();

            layout.AddField("S.no", DataType.Integer);
            layout.AddField("Coefficients", DataType.Integer);
            layout.AddField("Residual_Standard_Error", DataType.Real);
            layout.AddField("R-Squared", DataType.Real);
            layout.AddField("Adj_R_Squared", DataType.Real);
            layout.AddField("F-Statistic", DataType.Real);
            layout.AddField("Num_df", DataType.Integer);
            layout.AddField("Pseudo_R_Squared", DataType.Real);
            layout.AddField("Den_df", DataType.Integer);
            layout.AddField("P-Value", DataType.Real);


            return layout;
        }

        /// <summary>
        /// The count is read as a single string field.
        /// </summary>
        private DelimitedLayout GetOutputLayoutHeadersForNoOfCoefficients()
        {
            var layout = new DelimitedLayout();
            layout.AddField("NoOfCoefficients", DataType.String);
            return layout;
        }

        /// <summary>
        /// Penalized least squares output has only steps and estimates, so its table has three
        /// columns; other error types get five. Example: an ordinary least squares table reads
        /// Variables, Estimates, Standard Errors, T-Stats, P-Values.
        /// </summary>
        private DelimitedLayout GetOutputLayoutHeadersForCoefficients()
        {
            var layout = new DelimitedLayout();
            layout.AddField("Variables", DataType.String);
            if (LinearRegressionModel.ErrorType == StandardErrorType.PenalizedLeastSquare)
            {
                layout.AddField("Steps", DataType.Real);
                layout.AddField("Estimates", DataType.Real);
            }
            else
            {
                layout.AddField("Estimates", DataType.Real);
                layout.AddField("Standard Errors", DataType.Real);
                layout.AddField("T-Stats", DataType.Real);
                layout.AddField("P-Values", DataType.Real);
            }

            return layout;
        }

        /// <summary>
        /// Generalized least squares ANOVA tables leave out the sum and mean of squares, giving
        /// four columns instead of six. Example: for an ordinary least squares model the header
        /// reads Variables, Df, Sum Squared, Mean Squared, F-Value, P-Values.
        /// </summary>
        private DelimitedLayout GetOutputLayoutHeadersForResidualAnalysis()
        {
            var layout = new DelimitedLayout();

            layout.AddField("Variables", DataType.String);
            layout.AddField("Df", DataType.Integer);
            if (LinearRegressionModel.ErrorType != StandardErrorType.GeneralizedLeastSquare)
            {
                layout.AddField("Sum Squared", DataType.Real);
                layout.AddField("Mean Squared", DataType.Real);
            }
            layout.AddField("F-Value", DataType.Real);
            layout.AddField("P-Values", DataType.Real);

            return layout;
        }

        /// <summary>
        /// The error file is read as one string column, and its value becomes the note text in
        /// RenderResidualError.
        /// </summary>
        private DelimitedLayout GetOutputLayoutHeadersForResidualAnalysisError()
        {
            var layout = new DelimitedLayout();
            layout.AddField("Errors", DataType.String);

            return layout;
        }
    }
}
