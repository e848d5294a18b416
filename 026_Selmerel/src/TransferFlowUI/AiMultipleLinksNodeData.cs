/*
 * Backs a diagram node that has several named incoming and outgoing ports. When the item data
 * implements IHasMultipleLinks, RefreshTree rebuilds the two port lists from its link names and
 * sets the single-port flags. AreMappingPortsAvailable uses those lists to decide whether a link's
 * port names still exist on the node. ResetListItemIndexes maps each listed port to its position
 * in the shared TreeItemCache.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.TransferControls;
using Selmerel.Localization;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferFlowUI
{
    public class AiMultipleLinksNodeData: AiNodeData
    {
        /// <summary>
        /// Rebuilt by RefreshTree. OutgoingPortExists matches each entry's Text against a link's
        /// Condition.
        /// </summary>
        public ObservableCollection<AiListElement> OutgoingPorts { get; set; } = new ObservableCollection<AiListElement>();
        /// <summary>
        /// Rebuilt by RefreshTree. IncomingPortExists matches each entry's Text against a link's
        /// IncomingLink.
        /// </summary>
        public ObservableCollection<AiListElement> IncomingPorts { get; set; } = new ObservableCollection<AiListElement>();
        
        private bool hasSingleOutgoingPort;
        private bool hasSingleIncomingPort;
        
        public AiMultipleLinksNodeData(FlowDocumentItemAction task, DiagramViewFlowBaseWpf view)
        : base(task, view)
        {
            // Both constructors give Category this type's name.
            Category = nameof(AiMultipleLinksNodeData);
            
            var node = Item.ItemData as IHasMultipleLinks;

            if (node != null)
            {
                // Here the flags count every link name, so exactly one link of any name counts as
                // single. RefreshTree recounts only the empty names.
                HasSingleIncomingPort =  node.IncomingLinks.Count == 1;
                HasSingleOutgoingPort =  node.OutgoingLinks.Count == 1;
            }
            
        }
        public AiMultipleLinksNodeData(IFlowActionTemplate taskTemplate, string name, DiagramViewFlowBaseWpf view)
        : base(taskTemplate, name, view)
        {
            Category = nameof(AiMultipleLinksNodeData);
        }

        /// <summary>
        /// Connectors that are not FlowDocumentItemLink get the base result unchanged. A link must
        /// pass the base check and also name an incoming and an outgoing port that both exist in
        /// the current lists.
        /// </summary>
        protected override bool AreMappingPortsAvailable(FlowDocumentItemConnector map)
        {
            var defaultCheck = base.AreMappingPortsAvailable(map);
            if (map is not FlowDocumentItemLink link)
            {
                return defaultCheck; //for value map
            }

            if (!defaultCheck)
            {
                return false;
            }

            var isIncomingPortPresent = IncomingPortExists(link);
            var isOutgoingPortPresent = OutgoingPortExists(link);
            return isIncomingPortPresent && isOutgoingPortPresent;
        }

        private bool IncomingPortExists(FlowDocumentItemLink link)
        { 
            // A blank incoming name needs no matching entry, so it passes even when IncomingPorts
            // is empty.
            if (string.IsNullOrWhiteSpace(link.IncomingLink))
            {
                return true;
            }
            
            // Ordinal, case-sensitive match on the exact port text.
            return IncomingPorts.Any(port => port.Text == link.IncomingLink);
        }

        private bool OutgoingPortExists(FlowDocumentItemLink link)
        {
            // A blank Condition needs no matching outgoing port.
            if (string.IsNullOrWhiteSpace(link.Condition))
            {
                return true;
            }

            return OutgoingPorts.Any(port => port.Text == link.Condition);
        }

        public bool HasSingleIncomingPort
        {
            get => hasSingleIncomingPort;
            set
            {
                // The previous value is captured before the store so the change notification
                // carries both old and new values.
                var oldValue = HasSingleIncomingPort;
                hasSingleIncomingPort = value;
                RaisePropertyChanged(nameof(HasSingleIncomingPort), oldValue, HasSingleIncomingPort);
            }
        }

        public bool HasSingleOutgoingPort
        {
            get => hasSingleOutgoingPort;
            set
            {
                var oldValue = HasSingleOutgoingPort;
                hasSingleOutgoingPort = value;
                RaisePropertyChanged(nameof(HasSingleOutgoingPort), oldValue, HasSingleOutgoingPort);
            }
        }
        
        /// <summary>
        /// Both lists are emptied before the base refresh, so a node without IHasMultipleLinks data
        /// ends up with no ports listed.
        /// </summary>
        public override void RefreshTree(bool resetViewState = false, bool requiresExpanding = false)
        {
            OutgoingPorts.Clear();
            IncomingPorts.Clear();
            
            base.RefreshTree(resetViewState, requiresExpanding);
            
            if (Item.ItemData is IHasMultipleLinks node)
            {
                // Only empty link names are counted. For outgoing links {"", "Error"}, one is
                // empty, so the flag is true and no list is built. For {"A", "B"}, none is empty,
                // so the flag is false and A and B are listed.
                HasSingleIncomingPort = node.IncomingLinks.Where(link => link == string.Empty).Count() == 1;
                HasSingleOutgoingPort = node.OutgoingLinks.Where(link => link == string.Empty).Count() == 1;
                // Entries are added in this order: each link name, then the default port if it is
                // visible, then the add-link placeholder.
                if (!HasSingleOutgoingPort)
                {
                    foreach (var link in node.OutgoingLinks)
                    {
                        OutgoingPorts.Add(new AiListElement(this, false) { Text = link });
                    }

                    if (Item.ItemData is IHasDefaultLink node1 && node1.IsPortVisible)
                    {
                        OutgoingPorts.Add(new AiListElement(this, false) { Text = node1.DefaultPortName });
                    }

                    if (Item.ItemData is ICanAddLinks node2 && node2.ICanAddOutgoingLinks)
                    {
                        // The placeholder entry's text is the localized new-link string, not an
                        // existing link name.
                        OutgoingPorts.Add(new AiListElement(this, false) { Text = Localizable.Strings.NewLink });
                    }
                }

                if (!HasSingleIncomingPort)
                {
                    foreach (var link in node.IncomingLinks)
                    {
                        IncomingPorts.Add(new AiListElement(this, true) { Text = link });
                    }
                    
                    if (Item.ItemData is ICanAddLinks node2 && node2.ICanAddIncomingLinks)
                    {
                        IncomingPorts.Add(new AiListElement(this, true) { Text = Localizable.Strings.NewLink });
                    }
                }
            }

            ResetTreeItemIndexes();
        }
        
        /// <summary>
        /// Each list is numbered from 0 on its own, so an incoming and an outgoing port can share
        /// an index. If they share a PathString, the outgoing entry's index overwrites the incoming
        /// one.
        /// </summary>
        public void ResetListItemIndexes()
        {
            TreeItemCache.Clear();
            var i = 0;

            foreach (var link in IncomingPorts)
            {
                TreeItemCache[link.PathString] = i++;
            }

            i = 0;
            foreach (var link in OutgoingPorts)
            {
                TreeItemCache[link.PathString] = i++;
            }
        }
    }
}
