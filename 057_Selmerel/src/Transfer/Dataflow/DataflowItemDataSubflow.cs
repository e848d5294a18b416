using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Runs a subflow file inside the flow. Its inbound layout is the subflow's input action and
    /// its outbound layout the subflow's output action, each under the action's name; before a run
    /// the subflow is expanded into the container, or run as a detached processor.
    /// </summary>
    [FlowTemplateName("Subflow")]
    public class DataflowItemDataSubflow : DataflowItemDataBase, IFlowItemDataWithDualMetas
    {
        private SubDataflowDocument _RuntimeDocument;
        private MetaObject _InboundMeta;
        private MetaObject _OutboundMeta;

        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Subflow;

        /// <summary>
        /// The subflow file.
        /// </summary>
        public FilePath SubflowFilePath { get; set; } = new FilePath();

        [XmlIgnore]
        public string FilePath => SubflowFilePath?.UncPath;

        /// <summary>
        /// Context the subflow file is loaded through; when unset, the document's own is used.
        /// </summary>
        [XmlIgnore]
        public IFileContext FileContext { get; set; }

        public override IEnumerable<FilePath> FilePaths
        {
            get { yield return SubflowFilePath; }
        }

        /// <summary>
        /// The subflow document, loaded from <see cref="SubflowFilePath"/> on first use.
        /// </summary>
        [XmlIgnore]
        public SubDataflowDocument RuntimeDocument
        {
            get
            {
                if (_RuntimeDocument == null && !string.IsNullOrWhiteSpace(FilePath))
                    _RuntimeDocument = (SubDataflowDocument)Transfer.FlowDocument.Load(FilePath, null, FileContext);

                return _RuntimeDocument;
            }
            set
            {
                _RuntimeDocument = value;
                ClearMetas();
            }
        }

        [XmlIgnore]
        public IMetaObject InboundMeta => _InboundMeta ??= BuildMeta(RuntimeDocument?.GetInboundMeta());

        [XmlIgnore]
        public IMetaObject OutboundMeta => _OutboundMeta ??= BuildMeta(RuntimeDocument?.GetOutboundMeta());

        [XmlIgnore]
        public IMetaObject DisplayMeta => OutboundMeta ?? InboundMeta;

        public bool SupportsTreeLayout => true;

        public MetaUsage GetPathUsage(string objectPath)
        {
            var first = objectPath?.RemoveFirstNode('.').GetFirstNode('.');
            if (first != null && first == RuntimeDocument?.GetSubflowOutput()?.Name)
                return MetaUsage.Outbound;

            return MetaUsage.Inbound;
        }

        /// <summary>
        /// A detached subflow runs as a processor of its own; other subflows are expanded into
        /// their container before the run.
        /// </summary>
        public IProcessor CreateProcessor(DataflowRuntimeContext context) => new DetachedSubflowProcessor(this, context);

        /// <summary>
        /// Takes a new subflow path from the action's parameters.
        /// </summary>
        public override void UpdateParameters(ActionParameterInfo parameters)
        {
            base.UpdateParameters(parameters);

            var path = parameters?.Parameters.FirstOrDefault(item => item.Name == nameof(SubflowFilePath))?.NewValueStr;
            if (string.IsNullOrWhiteSpace(path) || path == FilePath)
                return;

            SubflowFilePath.SetPath(path);
            RuntimeDocument = null;
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            if (string.IsNullOrWhiteSpace(FilePath))
                verifier.AddMessage(name, $"{name}: Subflow file was not provided.");
        }

        public override void AppendDescriptor(StringBuilder sb)
        {
            base.AppendDescriptor(sb);
            sb.AppendLine($"Subflow file: {FilePath}");
        }

        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);
            ClearMetas();
        }

        private MetaObject BuildMeta(MetaObject referenced)
        {
            if (referenced == null)
                return null;

            var meta = new MetaObject(Name);
            meta.Referenced.Add(referenced);
            return meta;
        }

        private void ClearMetas()
        {
            _InboundMeta = _OutboundMeta = null;
        }
    }
}
