/*
 * Design-time data for a Python script step. The input layout is exposed as a referenced object
 * named "Input", and the output columns live in a separate nested item that is exposed as
 * "Output". The inbound, outbound and display metas are each built on first read and then cached,
 * and the display meta holds both Input and Output. Paths under Output cannot take new elements,
 * sort keys are pruned whenever the action changes, and Verify requires a defined output layout
 * before the item is handed to PyTransformationProcessor.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// PyScript Transformation
    /// </summary>
    [FlowTemplateName("PyScript")]
    public class DataflowItemDataPyScript : DataflowItemDataAnalytics, ICanAddMember, ICanAddElement, ISupportsScope, ISupportsHTMLRendering
    {
        /// <summary>
        /// A starter script for the user; it reads the dataframe called Input, which is the name
        /// AddInboundObjects gives to the referenced input object.
        /// </summary>
        public const string CommentDescription = @"############################################################
#1. Use ""Input"" dataframe to access data in the code below.
############################################################

#Dataframe Output Sample Code.
LorlaviaOutput(Input,""OutputDf"")

#Plot code here.

#Plot Output Sample Code.
LorlaviaPlot(plt,""Plot"")
";
        /// <summary>
        /// Holds only the output layout; AddOutbound turns its fields into the Output columns, and
        /// Verify rejects the item while it has none.
        /// </summary>
        public DataflowItemDataPyScriptOutput DataflowItemDataPy = new DataflowItemDataPyScriptOutput();
        public string ScriptText = string.Empty;
        public SortKeyList SortKeys { get; } = new SortKeyList();
        public string OutputDirectory { get; set; } = string.Empty;
        public string TempFilePath { get; set; } = string.Empty;
        public string TempPNG { get; set; } = string.Empty;
        public string FileExtension { get; set; } = ".html";
        public PlotPropertiesBase PlotProperties { get; set; } = new ImageFileProperties();
        public FilePath SavePlotPath { get; set; } = new FilePath();
        public override FieldPropertyTypes[] SupportedFieldProperties
        {
            // Only the name, data type and calculation of a field can be edited.
            get => new[] { FieldPropertyTypes.Name, FieldPropertyTypes.DataType, FieldPropertyTypes.Calculation };
        }

        public override IMetaObject InboundMeta
        {
            get
            {
                // Built once and cached; later reads return the same object until _InboundMeta is
                // set back to null.
                if (_InboundMeta is null)
                {
                    _InboundMeta = new MetaObject(Name);
                    AddInboundObjects(_InboundMeta);
                }

                return _InboundMeta;
            }
        }

        public override IMetaObject DisplayMeta
        {
            get
            {
                if (_DisplayMeta is null)
                {
                    // BuildDisplayMeta assigns _DisplayMeta itself, so the value returned below is
                    // the one it just built.
                    BuildDisplayMeta();
                }

                return _DisplayMeta;
            }
        }

        public override IMetaObject OutboundMeta
        {
            get
            {
                // The outbound meta contains only the Output object, not Input.
                if (_OutboundMeta is null)
                {
                    _OutboundMeta = new MetaObject(Name);
                    AddOutbound(_OutboundMeta);
                }

                return _OutboundMeta;
            }
        }

        public bool SortInput { get; set; }
        public bool SavePlotCheckBox { get; set; }

        public StatsPreviewType previewType { get; set; }

        /// <summary>
        /// Checks if members/elements can be added to the specified path.
        /// </summary>
        /// <param name="objectPath"></param>
        /// <returns></returns>
        public override bool CanAddElement(string objectPath)
        {
            var path = new ObjectPath(objectPath);
            // The path is validated against the display meta, which contains both Input and
            // Output.
            path.Validate(DisplayMeta);
            // The Output columns come from the nested output layout, so any path whose text
            // contains "Output" is refused.
            if (path.ToString().Contains("Output"))
                return false;

            return base.CanAddElement(objectPath);
        }

        /// <summary>
        /// <inheritdoc cref="FlowItemData.ActionModified" />
        /// </summary>
        /// <param name="context"></param>
        public override void ActionModified(DesignerContext context)
        {
            base.ActionModified(context);

            // The loop runs backwards so that RemoveAt does not shift keys that have not been
            // checked yet.
            for (var x = SortKeys.Count - 1; x >= 0; x--)
            {
                var sortKey = SortKeys[x];
                if (!ObjectPath.IsValidWithDefault(sortKey.FieldName, InboundMeta))
                    SortKeys.RemoveAt(x);
            }
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            // If messages are already recorded under this item's Name, no further checks are
            // added.
            if (verifier.Messages.ContainsKey(Name) && verifier.Messages[Name].Count > 0)
            {
                return;
            }

            // The step needs at least one output column.
            if (this.DataflowItemDataPy.Layout.Fields.Count == 0)
            {
                verifier.AddError(name, Localizable.Messages.OutputLayoutNotDefined.Text);
            }

            base.Verify(name, verifier);
        }

        private void AddInboundObjects(MetaObject meta)
        {
            // The input meta is built from this item's Layout and wrapped under the name "Input".
            MetaObject sourceMeta = MetaObjectBuilder.Build(Layout.Meta, null, true);
            MetaObject IOTrans = new MetaObject(sourceMeta, "Input");
            meta.Referenced.Add(IOTrans);
        }

        private void BuildDisplayMeta()
        {
            var displayMeta = new MetaObject(Name);
            AddInboundObjects(displayMeta);
            AddOutbound(displayMeta);

            _DisplayMeta = displayMeta;
        }

        private void AddOutbound(MetaObject meta)
        {
            var outputMeta = new MetaObject("Output");

            // Each output field becomes an element that keeps its name and data type.
            for (int i = 0; i < this.DataflowItemDataPy.Layout.Fields.Count; i++)
            {
                outputMeta.AddElement(this.DataflowItemDataPy.Layout.Fields[i].Name, this.DataflowItemDataPy.Layout.Fields[i].DataType);
            }
            meta.Referenced.Add(outputMeta);
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            // The processor gets this item, along with its script and output layout.
            return new PyTransformationProcessor(context, this);
        }

        /// <summary>
        /// Dataflow Item Data for Python TF. Contains Output layout.
        /// </summary>
        public class DataflowItemDataPyScriptOutput : DataflowItemDataAnalytics
        {
        }
    }
}
