/*
 * Design-time data for an R script step, following the same Input/Output pattern as the Python
 * step. Here the output columns can also be filled from a result table through BuildOutputLayout,
 * and every column it adds is typed String. Changing previewType picks a new MetaBuilder, and
 * Verify demands an output layout only in Output preview mode. New items start with a starter
 * script in ScriptText, and sort keys that no longer resolve against the inbound meta are dropped
 * whenever the action changes.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("RScript")]
    public class DataflowItemDataRScript : DataflowItemDataAnalytics, ICanAddMember, ICanAddElement, ISupportsHTMLRendering
    {
        public bool SortInput { get; set; }
        public bool SavePlotCheckBox { get; set; }
        private StatsPreviewType _previewType = StatsPreviewType.Output;

        public StatsPreviewType previewType
        {
            get => _previewType;
            set
            {
                _previewType = value;

                // The backing field is set first, so GetMetaBuilder sees the new preview type.
                MetaBuilder = MetaBuilderBase.GetMetaBuilder(this);
            }
        }

        /// <summary>
        /// <inheritdoc cref="FlowItemData.ActionModified" />
        /// </summary>
        /// <param name="context"></param>
        public override void ActionModified(DesignerContext context)
        {
            base.ActionModified(context);

            // The loop removes keys from the end backwards, so that earlier indices stay valid
            // while it runs.
            for (var x = SortKeys.Count - 1; x >= 0; x--)
            {
                var sortKey = SortKeys[x];
                if (!ObjectPath.IsValidWithDefault(sortKey.FieldName, InboundMeta))
                    SortKeys.RemoveAt(x);
            }
        }

        /// <summary>
        /// Checks if members/elements can be added to the specified path.
        /// </summary>
        /// <param name="objectPath"></param>
        /// <returns></returns>
        public override bool CanAddElement(string objectPath)
        {
            // The path is validated against the display meta before its text is checked.
            var path = new ObjectPath(objectPath);
            path.Validate(DisplayMeta);
            // Output columns are managed through the nested output layout, so any path whose text
            // contains "Output" is refused.
            if (path.ToString().Contains("Output"))
                return false;

            return base.CanAddElement(objectPath);
        }


        #region R IntelliSense

        public override bool CanRoundOffDecimals => false;
        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SetTransformation;

        #region Constants

        /// <summary>
        /// The starter script closes the plot device with dev.off(), after the plot code, so that
        /// the plot output started by LorlaviaPlot is finished.
        /// </summary>
        private const string CommentDescription =
            @"############################################################
#1. Use ""Input"" dataframe to access data in the code below.
############################################################

#Dataframe Output Sample Code.
#LorlaviaOutput(Dataframe = Input)
LorlaviaOutput(Input)

#Plot Output Sample Code.
#LorlaviaPlot(width = 480, height = 480)
LorlaviaPlot()

#Plot code here.

dev.off()
";

        #endregion Constants

        #region Comment Functions

        public SortKeyList SortKeys { get; } = new SortKeyList();
        public string TempFilePath { get; set; } = string.Empty;
        public string TempPNG { get; set; } = string.Empty;
        public string FileExtension { get; set; } = ".html";
        public PlotPropertiesBase PlotProperties { get; set; } = new ImageFileProperties();
        public FilePath SavePlotPath { get; set; } = new FilePath();
        public bool IsPlotActive { get; set; }
        public string DestFilePath { get; set; } = string.Empty;

        #endregion Comment Functions

        #region Output Layout

        /// <summary>
        /// Holds only the output columns; BuildOutputLayout rewrites it, and Verify reads its field
        /// count.
        /// </summary>
        public DataflowItemDataRScriptOutput DataflowItemDataR =
            new DataflowItemDataRScriptOutput();

        #endregion Output Layout

        #endregion

        /// <summary>
        /// New items start with this editable script, whose text matches CommentDescription.
        /// </summary>
        public string ScriptText { get; set; } =
            @"############################################################
#1. Use ""Input"" dataframe to access data in the code below.
############################################################

#Dataframe Output Sample Code.
#LorlaviaOutput(Dataframe = Input)
LorlaviaOutput(Input)

#Plot Output Sample Code.
#LorlaviaPlot(width = 480, height = 480)
LorlaviaPlot()

#Plot code here.

dev.off()
";

        public override FieldPropertyTypes[] SupportedFieldProperties
        {
            get => new[] { FieldPropertyTypes.Name, FieldPropertyTypes.DataType, FieldPropertyTypes.Calculation };
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            // If messages are already recorded under this item's Name, no more are added.
            if (verifier.Messages.ContainsKey(Name) && verifier.Messages[Name].Count > 0)
            {
                return;
            }

            // Only Output preview needs output columns; other preview types pass with an empty
            // output layout.
            if (DataflowItemDataR.Layout.Fields.Count == 0 && previewType == StatsPreviewType.Output)
            {
                verifier.AddError(name, Localizable.Messages.OutputLayoutNotDefined.Text);
            }

            base.Verify(name, verifier);
        }

        public void BuildOutputLayout(AObject table)
        {
            // The fields are cleared first, so each call replaces the output columns instead of
            // adding to them.
            DataflowItemDataR.Layout.ClearFields();

            // Column names come from the members nested in the first member of the first row, so
            // the table needs at least one row and one member.
            for (var i = 0; i < table.rows[0].members[0].members.Count; i++)
            {
                // The first value of each nested member is used as its column name.
                var colName = table.rows[0].members[0].members[i]
                    .values[0].value.ToString();

                // A name that fails IsValidName is replaced by the result of MakeValidName rather
                // than rejected.
                if (!Common.IsValidName(colName))
                {
                    colName = Common.MakeValidName(colName);
                }


                // Every column is added as String, whatever the data it holds.
                DataflowItemDataR.Layout.AddField(colName,
                    Selmerel.Core.DataType.String);
            }
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            // The processor gets this item, along with its script and output layout.
            return new RTransformationProcessor(context, this);
        }
    }

    /// <summary>
    /// Dataflow Item Data for R TF. Contains Output layout.
    /// </summary>
    public class DataflowItemDataRScriptOutput : DataflowItemDataAnalytics
    {
    }
}
