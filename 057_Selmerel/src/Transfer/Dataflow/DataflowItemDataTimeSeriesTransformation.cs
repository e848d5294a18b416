/*
 * Describes a time-series transformation step of a dataflow. Its properties hold the chosen null
 * handling, outlier treatment, lag levels, frequencies and aggregation, and CreateProcessor passes
 * the whole object to TimeSeriesTransformationProcessor at run time. Inbound, outbound and display
 * metadata are all derived from Layout and built lazily, each cached in its own field on first
 * read. Verify adds an error when no layout field is marked as the time variable.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("TimeSeriesTransformation")]

    public class DataflowItemDataTimeSeriesTransformation : DataflowItemDataAnalytics, ISupportsScope, INeedsTimeSeriesVariable
    {
        public LookupList lagLevelList { get; set; } = new LookupList();
        public bool HasTimeVariable { get; set; } = true;

        public DataflowItemDataTimeSeriesTransformation()
        {
            // A fresh, empty RecordLayout is assigned here, so Layout is already set when the
            // metadata builders read Layout.Meta.
            Layout = new RecordLayout();
        }

        public TimeSeriesNullMethodType timeSeriesNullMethodType { get; set; }
        public TimeSeriesNullType timeSeriesNullType { get; set; }
        public OutlierTreatment outlierTreatment { get; set; }
        public OutlierReplacement outlierReplacement { get; set; }

        public decimal customOutlier { get; set; }

        /// <summary>
        /// Offers the response and time variable properties plus IsLagVariable, which the
        /// univariate models step in this document does not list.
        /// </summary>
        public override FieldPropertyTypes[] SupportedFieldProperties => new[]
        {
            FieldPropertyTypes.Name,
            FieldPropertyTypes.DataType,
            FieldPropertyTypes.IsResponseVariable,
            FieldPropertyTypes.IsTimeVariable,
            FieldPropertyTypes.IsLagVariable,
            FieldPropertyTypes.Calculation,
        };

        public override IMetaObject InboundMeta
        {
            get
            {
                // Built once from Layout on first read; later reads return the same object while
                // the cached field stays non-null.
                if (_InboundMeta == null)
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
                // Display metadata is its own object holding both the Input and Output references;
                // it does not reuse the cached inbound and outbound objects.
                if (_DisplayMeta == null)
                    BuildDisplayMeta();

                return _DisplayMeta;
            }
        }

        public override IMetaObject OutboundMeta
        {
            get
            {
                if (_OutboundMeta == null)
                {
                    _OutboundMeta = new MetaObject(Name);
                    AddOutbound(_OutboundMeta);
                }

                return _OutboundMeta;
            }
        }

        private void AddInboundObjects(MetaObject meta)
        {
            MetaObject metaInput = MetaObjectBuilder.Build(Layout.Meta);
            var inputMeta = new MetaObject(metaInput, "Input");

            meta.Referenced.Add(inputMeta);
        }

        private void AddOutbound(MetaObject meta)
        {
            // The object built here only supplies element names. Every column is redeclared as
            // String under Output/Data, so an input Date of type Date and a Value of type Decimal
            // both come out as String elements.
            MetaObject metaInput = MetaObjectBuilder.Build(Layout.Meta);
            var inputMeta = new MetaObject(metaInput, "Output");

            MetaObject outputMetaObject = new MetaObject("Output");

            MetaObject dataMetaObject = new MetaObject("Data");
            foreach (var element in inputMeta.Elements)
            {
                dataMetaObject.AddElement(element.Name, DataType.String);
            }

            outputMetaObject.Children.Add(dataMetaObject);
            meta.Referenced.Add(outputMetaObject);
        }

        private void BuildDisplayMeta()
        {
            var dm = new MetaObject(Name);
            AddInboundObjects(dm);
            AddOutbound(dm);
            _DisplayMeta = dm;
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new TimeSeriesTransformationProcessor(context, this);
        }
        
        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            // Stops when the base checks have already recorded messages under this item's Name, so
            // the time-variable check only runs on an item that is otherwise valid.
            if (verifier.Messages.ContainsKey(Name) && verifier.Messages[Name].Count > 0)
                return;

            bool tvar = false;

            // The first field with IsTimeVariable ends the scan. With an empty layout no field
            // matches, and the IsTimeVariableNotSet error is added.
            foreach (var f in Layout.Fields)
            {
                if (f.IsTimeVariable)
                {
                    tvar = true;
                    break;
                }
            }

            if (!tvar)
            {
                verifier.AddError(name, Localizable.Messages.IsTimeVariableNotSet.Text);
            }

            foreach (var f in Layout.Fields)
            {
                if (f.IsResponseVariable)
                {
                    if (f.DataType == DataType.Decimal || f.DataType == DataType.Real || f.DataType == DataType.Integer)
                    {
                        break;
                    }

                    return;
                }
            }
        }
        public int Tindex { get; set; }

        public TimeFrequency TimeFrequencyType { get; set; }

        public TimeFrequency AggregateFrequencyType { get; set; }

        public TimeSeriesAggregateType AggregateType { get; set; }
    }
}
