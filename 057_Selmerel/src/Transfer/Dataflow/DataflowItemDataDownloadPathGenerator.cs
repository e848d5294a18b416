/*
 * Describes a dataflow step that turns file paths arriving in the fields of its layout into
 * download paths. The layout's record fields drive all three meta views. The inbound side has one
 * writable element per field under an "Input" object. The outbound side has one readable string
 * element per field under "Output", and the display view holds both. Each view is built on first
 * read and cached in its backing field, and real work happens only under the API runtime, through
 * DownloadPathGeneratorProcessor.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;


namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Encapsulates a flow action that generates download paths for specified files
    /// </summary>
    [Selmerel.Transfer.FlowTemplateName("DownloadPathGenerator")]
    public class DataflowItemDataDownloadPathGenerator : DataflowItemDataMultiGroupTransformation, ICanDisallowInboundPreview, IDisableGeneralOptions
    {
        public DataflowItemDataDownloadPathGenerator()
        {
            Layout = new RecordLayout { Name = Name };
        }

        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SingleTransformation;

        public override FieldPropertyTypes[] SupportedFieldProperties =>
            new[]
            {
                FieldPropertyTypes.Name,
                FieldPropertyTypes.AccessPermission,
                FieldPropertyTypes.TimeToLive
            };

        public override IMetaObject InboundMeta
        {
            get
            {
                // Built once from the current Layout fields and reused until the backing field is
                // reset to null.
                if (_InboundMeta is null)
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
                if (_OutboundMeta is null)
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
                if (_DisplayMeta is null)
                {
                    BuildDisplayMeta();
                }
                return _DisplayMeta;
            }
        }

        private void AddInboundObjects(MetaObject meta)
        {
            // Inbound elements are writable but not readable, the reverse of the outbound
            // elements, so mapped values can be written in but not read back from this side.
            MetaObject metaForReferenced = new MetaObject("Input");

            Layout.Fields.OfType<RecordField>()
                .ForEach(x =>
                {
                    metaForReferenced.Elements.Add(new MetaElement(x.Name, x.DataType) { CanWrite = true, CanRead = false });
                });

            meta.Referenced.Add(metaForReferenced);
        }

        private void AddOutboundObjects(MetaObject outboundMeta)
        {
            MetaObject outboundReferenced = new MetaObject("Output");

            Layout.Fields.OfType<RecordField>()
                .ForEach(x =>
                {
                    // Each output name is the field name with a "DownloadPath_" prefix and is a
                    // string whatever the field's type. For example, a field Invoice yields
                    // DownloadPath_Invoice, the same name the processor writes its result to.
                    outboundReferenced.Elements.Add(new MetaElement("DownloadPath_" + x.Name, DataType.String) { CanWrite = false, CanRead = true });
                });

            outboundMeta.Referenced.Add(outboundReferenced);
        }

        private void BuildDisplayMeta()
        {
            MetaObject displayMeta = new MetaObject(Name);

            // Inbound objects are added before outbound ones, so "Input" sits before "Output" in
            // the display meta's referenced list.
            AddInboundObjects(displayMeta);
            AddOutboundObjects(displayMeta);

            _DisplayMeta = displayMeta;
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            // Outside the API runtime a NullSingleProcessor is returned, so path generation and
            // the database insert in DownloadPathGeneratorProcessor do not run.
            if (context.IsApiRuntime)
            {
                return new DownloadPathGeneratorProcessor(this, context);
            }

            return new NullSingleProcessor(Name);
        }

        public bool CanPreviewInbound => false;
    }
}
