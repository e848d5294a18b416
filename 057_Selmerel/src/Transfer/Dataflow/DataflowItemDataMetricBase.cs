/*
 * Provides lazily built, cached metadata for metric dataflow items. Inbound, outbound and display
 * meta are each created on first access and reused afterwards. Subclasses supply the inbound
 * objects and the display layout. The default outbound side is an "Output" object with one string
 * element, "HtmlText".
 */
using Selmerel.Core;
using System;
using Selmerel.Localization;
using Selmerel.Visualization;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
    public abstract class DataflowItemDataMetricBase : DataflowItemDataMultiGroupTransformation
    {
        public DataflowItemDataMetricBase() : base()
        {
            Layout = new RecordLayout();                
        }



        public MetricPropertiesBase MetricProperties { get; set; }

        public override IMetaObject InboundMeta
        {
            get
            {
                // Built once. Later changes to MetricProperties don't reshape it while the cached
                // field is set.
                if (_InboundMeta == null)
                {
                    _InboundMeta = new MetaObject(Name);
                    AddInboundObjects(_InboundMeta);
                }

                return _InboundMeta;
            }

        }

        public override IMetaObject OutboundMeta
        {
            get
            {
                if (_OutboundMeta == null)
                {
                    _OutboundMeta = new MetaObject(Name);
                    AddOutboundObjects(_OutboundMeta);
                }

                return _OutboundMeta;
            }
        }

        public override IMetaObject DisplayMeta
        {
            get
            {
                if (_DisplayMeta == null)
                {
                    BuildDisplayMeta();
                }

                return _DisplayMeta;
            }
        }

        protected abstract void BuildDisplayMeta();
        protected abstract void AddInboundObjects(MetaObject meta);


        /// <summary>
        /// "HtmlText" is element 0 of "Output", which is the index that processors write the
        /// rendered text to.
        /// </summary>
        protected virtual void AddOutboundObjects(MetaObject meta)
        {
            var outbound = new MetaObject("Output");
            outbound.AddElement("HtmlText", DataType.String);
            meta.Referenced.Add(outbound);
        }
    }
}
