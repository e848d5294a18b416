using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Converts flow documents into a monitoring model of steps and links, and back.
    /// </summary>
    public static class VisualMonitorHelper
    {
        /// <summary>
        /// Create <see cref="VisualMonitorDocumentInfo"/> from the specified <see cref="FlowDocument"/> to pass to client for rendering.
        /// </summary>
        /// <param name="document">Source <see cref="FlowDocument"/></param>
        /// <returns>Instance of <see cref="VisualMonitorDocumentInfo"/></returns>
        public static VisualMonitorDocumentInfo BuildVisualMonitorDocument(FlowDocument document)
        {
            var info = new VisualMonitorDocumentInfo();
            FillVisualMonitorDocumentInfo(info, document);
            return info;
        }

        /// <summary>
        /// Fill <see cref="VisualMonitorDocumentInfo"/> from the specified <see cref="FlowDocument"/> to pass to client for rendering.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="document"></param>
        private static void FillVisualMonitorDocumentInfo(VisualMonitorDocumentInfo info, FlowDocument document)
        {
            // Single processor actions are left out of the picture, but every link is copied,
            // including links to those actions.
            info.Name = document.Name;

            // add actions
            foreach (FlowDocumentItemAction action in document.Actions)
            {
                // skip single processor actions
                if (!action.IsSingleProcessor)
                    info.Actions.Add(CreateAction(action));
            }

            // add links
            foreach (FlowDocumentItemLink link in document.Links)
            {
                info.Links.Add(CreateLink(link));
            }

            // Extract dataflow information for monitor
            if (document is DataflowDocument dataflow)
            {
                AddMapLinks(info, dataflow);
            }
        }

        /// <summary>
        /// Adds the links between chain items that the document links alone do not show.
        /// </summary>
        private static void AddMapLinks(VisualMonitorDocumentInfo info, DataflowDocument dataflow)
        {
            info.IsDataflow = true;

            var chainBuilder = new DataflowChainBuilder(dataflow, null);
            // The built chain is cast to DataflowChain, so any other result type throws
            // InvalidCastException.
            var chain = chainBuilder.Build(true);

            foreach (DataflowChainItemBase item in chain.AllItems)
            {
                ProcessChainItem(info, item);
            }
        }

        private static void ProcessChainItem(VisualMonitorDocumentInfo info, DataflowChainItemBase item)
        {
            // Each link name is "start.end". A pair that is already present is skipped, so a chain
            // edge never duplicates a document link.
            foreach (DataflowChainItemBase prevItem in item.PrecedingSetProcessors)
            {
                if (info.Links.Contains(prevItem.Name, item.Name)) continue;

                var infoLink = new VisualMonitorLink()
                {
                    Start = prevItem.Name,
                    End = item.Name,
                    LinkType = FlowDocumentLinkType.Normal,
                    Name = prevItem.Name + "." + item.Name
                };
                info.Links.Add(infoLink);
            }
        }

        /// <summary>
        /// Create <see cref="FlowDocument"/> from the specified <see cref="VisualMonitorDocumentInfo"/>.
        /// Builds dataflow or workflow depending on the source <see cref="VisualMonitorDocumentInfo"/> which came originally from the server.
        /// </summary>
        /// <param name="info">Source <see cref="VisualMonitorDocumentInfo"/> as received from client.</param>
        /// <returns>Instance of <see cref="FlowDocument"/></returns>
        public static FlowDocument CreateDocument(VisualMonitorDocumentInfo info)
        {
            // Select type to create from the monitored document
            var document = info.IsDataflow
                ? new DataflowDocument()
                : CreateWorkflowDocument();

            // populate actions and links
            foreach (VisualMonitorAction action in info.Actions)
            {
                // Only the name, template and bounds come back. Link names are not restored.
                document.Actions.Add(new FlowDocumentItemAction()
                {
                    Name = action.Name,
                    ActionTemplateName = action.TemplateName,
                    NodeBounds = new NodeBoundsInfo(action.NodeBounds)
                });
            }

            foreach (VisualMonitorLink link in info.Links)
            {
                document.Links.Add(new FlowDocumentItemLink() {Start = link.Start, End = link.End, LinkType = link.LinkType});
            }

            return document;
        }

        private static FlowDocument CreateWorkflowDocument()
        {
            return new WorkflowDocument();
        }

        private static VisualMonitorLink CreateLink(FlowDocumentItemLink link)
        {
            return new VisualMonitorLink
            {
                Start = link.Start,
                End = link.End,
                LinkType = link.LinkType,
                Name = link.Start + "." + link.End
            };
        }

        private static VisualMonitorAction CreateAction(FlowDocumentItemAction action)
        {
            // Uses only the normal bounds of the action.
            var infoAction = new VisualMonitorAction()
            {
                NodeBounds = new NodeBounds(action.NodeBounds.NormalBounds),
                TemplateName = action.ActionTemplateName,
                Name = action.Name
            };
            return infoAction;
        }
    }
}
