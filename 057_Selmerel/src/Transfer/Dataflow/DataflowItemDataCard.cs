/*
 * Turns one metric value into an HTML card. OnInitialize opens an HTMLWriter on a temp file and
 * the shared StringBuilder, writes the renderer's opening code and reads the metric field name.
 * Process then looks up that field in the mapped "Input" object, writes the card body and closing
 * code, closes the writer and returns a cached outbound record carrying the buffered HTML.
 * DataflowItemDataCard fixes the schema: one "Input" object holding the metric element, plus the
 * base "Output" object. OnInitialize must run before Process, because it sets HTMLWriter and
 * FieldName.
 */
using Selmerel.Core;
using System;
using System.Text;
using Selmerel.Visualization;
using Selmerel.Transfer;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
    public class CardProcessor : SingleProcessorBase
    {
        private readonly DataflowItemDataCard ItemData;
        private readonly IMetricRenderer Renderer;
        /// <summary>
        /// Stays null unless MetricProperties is a CardMetricProperties when OnInitialize runs.
        /// </summary>
        private string FieldName;
        private HTMLWriter HTMLWriter;
        /// <summary>
        /// Given to the writer at initialization; Process returns its ToString as the card HTML.
        /// </summary>
        private readonly StringBuilder HTMLText = new StringBuilder();

        public CardProcessor(DataflowItemDataCard itemData, DataflowRuntimeContext context) : base (itemData.Name)
        {
            ItemData = itemData;
            Context = context;
            // The renderer is chosen once, from the HtmlSerialization setting of the item's metric
            // properties.
            Renderer = MetricRendererFactory.GetRenderer(itemData.MetricProperties.HtmlSerialization);
        }

        protected override void OnInitialize()
        {
            var filePath = TempFileManager.GetTempFileName("Temp", "html");
            HTMLWriter = new HTMLWriter(filePath, HTMLText);
            HTMLWriter.UnhandledException += Writer_UnhandledException;
            HTMLWriter.Open();
            // The opening code goes first so that the card body and closing code written in
            // Process follow it.
            HTMLWriter.Write(Renderer.GetInitialRendererCode(string.Empty));
            if (ItemData.MetricProperties is CardMetricProperties properties)
            {
                FieldName = properties.NameOfMetric;
            }
        }

        private void Writer_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e);
        }

        public override object Process(RecordObject mapped)
        {
            var input = mapped.GetReferencedOrNull("Input");
            // An unmapped "Input" object stops processing with a localized message.
            if (input == null)
            {
                throw new Exception(Localizable.Strings.PleaseMapINbound);
            }
            var value = input.GetValueSafe(FieldName);
            HTMLWriter.Write(Renderer.GetBussinessUi(ItemData.MetricProperties, value));
            HTMLWriter.Write(Renderer.GetClosingRendererCode());
            HTMLWriter.Close();
           
            // The record comes from the context cache keyed by OutboundMeta; referenced slot 0 is
            // the "Output" object, whose value 0 is the "HtmlText" element.
            var rec = Context.GetFromCacheOrCreate(ItemData.OutboundMeta);
            var output = new Selmerel.Core.CDataObject(ItemData.OutboundMeta.GetReferencedAt(0));
          
            output.SetValue(0, HTMLText.ToString());
            rec.SetReferenced(output, 0);
            return rec;
        }
    }

    [FlowTemplateName("Card")]
    public class DataflowItemDataCard : DataflowItemDataMetricBase
    {
        public DataflowItemDataCard() : base()
        {
            MetricProperties = new CardMetricProperties();
        }

        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SingleTransformation;

        protected override void AddInboundObjects(MetaObject meta)
        {
            // Any other property type adds no inbound object, so the inbound meta stays empty.
            if (!(MetricProperties is CardMetricProperties metricProperties))
            {
                return;
            }
            var inbound = new Selmerel.Core.MetaObject("Input");
            inbound.AddElement(metricProperties.NameOfMetric, metricProperties.InputValueType);
            meta.Referenced.Add(inbound);
        }

        protected override void BuildDisplayMeta()
        {
            // The display meta merges inbound and outbound objects under one meta named after the
            // item.
            var meta = new MetaObject(Name);
            AddInboundObjects(meta);
            AddOutboundObjects(meta);
            _DisplayMeta = meta;
        }

        public override bool CanAddElement(string objectPath)
        {
            // The card schema is fixed, so adding elements or objects is always refused.
            return false;
        }

        public override bool CanAddObject(string containerPath)
        {
            return false;
        }  

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new CardProcessor(this, context);
        }
    }
}
