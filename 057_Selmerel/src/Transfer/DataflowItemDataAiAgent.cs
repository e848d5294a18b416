/*
 * Holds the settings of an AI agent step: the path to an agent flow file and a record layout
 * derived from that file. BuildLayout loads the agent flow and builds a layout with two references
 * from its state item's input and output layouts. BuildMetaWithDefaults turns that layout into the
 * step's meta, whose second reference AiAgentProcessor fills. Verify reports an error for a
 * non-cloud agent path unless local files are allowed.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Transfer
{
    [FlowTemplateName("AiAgent")]
    public class DataflowItemDataAiAgent : DataflowItemDataTaskBase, IHasLayout, IProvidesEditFile, ISupportsEditFile
    {
        public override bool SupportsTreeLayout
        {
            get { return true;}
        }
        public BaseLayout? Layout { get;  set; }
        [Parameterize(11)] public FilePath AgentFilePath { get; set; } = new();

        /// <summary>
        /// Text view of AgentFilePath: reads and writes go straight to its UncPath, so both names
        /// show the same path.
        /// </summary>
        public string FilePath
        {
            get { return AgentFilePath.UncPath; }
            set { AgentFilePath.UncPath = value; }
        }
        
        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            VerifyLocalFileAccess(verifier);
            base.Verify(name, verifier);    
        }
        
        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new AiAgentProcessor(context, this);
        }

        protected override MetaObject BuildMetaWithDefaults()
        {
            return Layout?.CreateMetaObject();
        }
        
        private void VerifyLocalFileAccess(FlowDocumentVerifier verifier)
        {
            if (!JaldaLinContext.AllowLocalFiles && !CloudPath.IsCloudPath(AgentFilePath.Path))
            {
                verifier.AddError(Name, Localizable.Strings.LocalFileAccessNotAllowed);
            }
        }
        
        public BaseLayout? GetLayout(string objectPath)
        {
            return Layout;
        }
        
        public void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
        {
            // With no agent path, the existing Layout is left unchanged, even when it is null.
            if (string.IsNullOrEmpty(AgentFilePath?.UncPath))
            {
                return;
            }
            
            var flow = (AiFlowDocument)FlowDocument.Load(AgentFilePath.UncPath, null);
            var stateItem = flow.StateItem;
            
            // If the loaded flow has no state item, or that item has no layout, Layout also keeps
            // its previous value.
            if (stateItem?.Layout is not null)
            {
                stateItem.Layout.Name = Name;

                var layout = new RecordLayout
                {
                    Name = Name
                };

                layout.Referenced.Add(new RecordLayout(stateItem.InputLayout));
                layout.Referenced.Add(new RecordLayout(stateItem.OutputLayout));

                Layout = layout;
            }
        }
    }
}
