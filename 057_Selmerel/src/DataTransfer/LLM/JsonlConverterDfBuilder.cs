/*
 * Builds and saves a three-action dataflow. A source action is chosen by the source file's type.
 * An Expression action takes the dictionary keys as string input fields and adds a field_output
 * computed by LLMSourceFileConverter.AddJsonlConverterExpression. A delimited destination writes
 * to the output path. Maps link each source column, named by a dictionary value, to its expression
 * field, named by the key, and link field_output to the destination. The document is saved to a
 * fixed test-data file before it is returned.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.DataTransfer.LLM
{
	internal class JsonlConverterDfBuilder
	{
        /// <summary>
        /// The same mapping instance is handed to the converter built in the constructor.
        /// </summary>
        IPrompterFieldsMapping prompterFieldsMapping = new PrompterFieldsMapping();
        private readonly LLMSourceFileConverter LLMProcessor;
        public JsonlConverterDfBuilder()
        {
            LLMProcessor = new LLMSourceFileConverter(prompterFieldsMapping);
        }

        public DataflowDocument BuildDocument(string sourcePath, Dictionary<string, string> lst, string outputPath)
        {
            DataflowDocument doc;

            try
            {
                // The detected file type selects the source action, and unsupported types throw
                // inside InitializeSourceAction.
                var sourceFileType = sourcePath.GetFileType();
                var actionSource = InitializeSourceAction(sourceFileType);
                // The source path is set and its layout built before the maps refer to the
                // source's column names.
                BuildSourceLayout(sourcePath, actionSource);

                var actionExpression = InitializeAndConfigureExpressionItemAction(lst);
                var actionDelimited = InitializeAndConfigureDestinationItemAction(outputPath);

                doc = BuildDataflowDocument(actionSource, actionExpression, actionDelimited);
                CreateAndAddMapsToDocument(lst, actionSource, actionExpression, actionDelimited, doc);

                // Saved to the same fixed file name under the test data path on each call, so
                // successive builds overwrite that file.
                doc.Save(FilePath.Combine(JaldaLinContext.Paths.TestData, "TestDataflowName.df"));
                return doc;
            }
            catch (Exception ex)
            {
                // Rethrows with only the message, so the original exception type, stack trace and
                // inner exception are not carried on.
                throw new Exception(ex.Message);
            }
        }

        private static void CreateAndAddMapsToDocument(Dictionary<string, string> lst, FlowDocumentItemAction action, FlowDocumentItemAction actionExpression, FlowDocumentItemAction actionDelimited, DataflowDocument document)
        {
            // For example, the entry question -> Q with actions named DelimitedSource and
            // Expression yields the map DelimitedSource.Q -> Expression.question. ElementAt
            // follows the dictionary's enumeration order.
            for (var i = 0; i < lst.Count; i++)
            {
                var map = new FlowDocumentItemMap()
                {
                    Start = action.Name + "." + lst.ElementAt(i).Value,
                    End = actionExpression.Name + "." + lst.ElementAt(i).Key
                };
                // A copy made by FlowDocumentItemMap's copy constructor is added, not the instance
                // built above.
                document.Maps.Add(new FlowDocumentItemMap(map));
            }

            // The field_output name matches the output-only field that
            // InitializeAndConfigureExpressionItemAction adds to the Expression action.
            var mapToOutput = new FlowDocumentItemMap()
            {
                Start = actionExpression.Name + ".field_output",
                End = actionDelimited.Name + ".field_output"
            };
            document.Maps.Add(new FlowDocumentItemMap(mapToOutput));
        }

        private static DataflowDocument BuildDataflowDocument(
            FlowDocumentItemAction action,
            FlowDocumentItemAction actionExpression,
            FlowDocumentItemAction actionDelimited)
        {
            var document = new DataflowDocument();
            // The actions are added in this order: expression, then source, then destination.
            document.Actions.Add(actionExpression);
            document.Actions.Add(action);
            document.Actions.Add(actionDelimited);
            return document;
        }

        private FlowDocumentItemAction InitializeAndConfigureDestinationItemAction(string outputPath)
        {
            //destination layout
            LLMProcessor.SetWriterOptions(out var destinationOptions, out var destinationLayout);

            //Delimited/Destination
            var actionDelimited = new FlowDocumentItemAction("DelimitedDest", "DelimitedDest");
            (actionDelimited.ItemData as DataflowItemDataDestinationFile).Layout = destinationLayout;
            (actionDelimited.ItemData as DataflowItemDataDestinationFile).FilePath = outputPath;
            return actionDelimited;
        }


        private FlowDocumentItemAction InitializeAndConfigureExpressionItemAction(Dictionary<string, string> layout)
        {
            var actionExpression = new FlowDocumentItemAction("Expression", "Expression");
            var expr = actionExpression.ItemData as DataflowItemDataExpressionList;
            foreach (var item in layout)
            {
                // Each dictionary key becomes a string input field, and these are the names that
                // the source maps target.
                expr.Layout.AddField(item.Key, DataType.String);
            }

            // The output expression is built from the same dictionary that defined the input
            // fields.
            var finalExpression = LLMProcessor.AddJsonlConverterExpression(layout);
            // Marked output-only, so it is the value carried to the destination by the single
            // output map.
            expr.Layout.Fields.Add(new RecordField
            {
                Name = "field_output",
                IsInput = false,
                IsOutput = true,
                Expression = finalExpression,
                DataType = DataType.String
            });

            return actionExpression;
        }

        private void BuildSourceLayout(string sourcePath, FlowDocumentItemAction action)
        {
            // Item data that does not derive from DataflowItemDataSourceFileBase is left without a
            // path or a built layout, and no error is raised.
            if (action.ItemData is DataflowItemDataSourceFileBase item)
            {
                item.FilePath = sourcePath;
                item.BuildLayout(new DesignerContext());
            }
        }

        private FlowDocumentItemAction InitializeSourceAction(FileType fileType)
        {
            // Excel and ExcelStream share the Excel source template. Any other type throws with
            // the localized unsupported-source message.
            FlowDocumentItemAction action = fileType switch
            {
                FileType.Delimited => new FlowDocumentItemAction("DelimitedSource", "DelimitedSource"),
                FileType.Excel or FileType.ExcelStream => new FlowDocumentItemAction("ExcelSource", "ExcelSource"),
                FileType.Dp => new FlowDocumentItemAction("DataPrep", "DataPrep"),
                _ => throw new Exception(string.Format(Localizable.Messages.UnsupportedSourceTypeP0.Text,
                            fileType.ToString()))
            };

            return action;
        }


    }
}
