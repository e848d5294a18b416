/*
 * Keeps a data model diagram in step with its document. Transactions on the document arrive as
 * add, remove and update calls; the relationship cases are handled here and everything else goes
 * to the base flow model. Relationships become DataModelLinkData links between the nodes named by
 * their parent and child actions. Some are held back when they touch date or time dimension
 * tables. Subject-area settings travel as DataModelFlowDiagramInfo objects and are copied onto the
 * view. Subject-area checks that need the UI thread re-invoke themselves through the diagram
 * control's dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.DataModel;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using Northwoods.GoXam;
using BaseLinkData = Selmerel.TransferFlowUI.BaseLinkData;
using DataModelDocumentBase = Selmerel.Transfer.DataModelDocumentBase;
using FlowDocumentItemAction = Selmerel.Transfer.FlowDocumentItemAction;
using ItemAction = Selmerel.Transfer.FlowDocumentItemAction;
using FlowDocumentItemRelationship = Selmerel.Transfer.FlowDocumentItemRelationship;
using IDiagramView = Selmerel.WindowsControls.IDiagramView;
using IDiagramViewComponent = Selmerel.WindowsControls.IDiagramViewComponent;
using IFlowActionTemplate = Selmerel.Transfer.IFlowActionTemplate;

namespace Selmerel.TransferControls
{
    internal class DiagramDocumentDataModelBase: DiagramDocumentFlowModel
    {
        public DiagramDocumentDataModelBase(Diagram diagram) : base(diagram)
        {
        }

        public DiagramDocumentDataModelBase(IDiagramViewComponent diagramViewComponent) : base(diagramViewComponent)
        {
        }

        /// <summary>
        /// Hides the base property with a typed view; the getter returns null when the base
        /// document is not a DataModelDocumentBase.
        /// </summary>
        public new DataModelDocumentBase FlowDocument
        {
            get => base.FlowDocument as DataModelDocumentBase;
            set => base.FlowDocument = value;
        }

        public bool IsLoading { get; set; }

        /// <summary>
        /// Adds a link for every relationship whose parent and child objects exist and that passes
        /// the date/time filter. A failure on one relationship does not stop the loop: the
        /// exception goes into refreshErrors when a list is given and is dropped otherwise.
        /// </summary>
        private void FillInRelationshipLinks(List<Exception> refreshErrors = null)
        {
            foreach (FlowDocumentItemRelationship link in FlowDocument.Relationships)
            {
                try
                {
                    if (FlowDocument.DoParentAndChildObjectsExist(link) && ShowDateTimeRelationships(link))
                    {
                        AddToDiagram(link);
                    }
                }
                catch (Exception ex)
                {
                    refreshErrors?.Add(ex);
                }
            }
        }

        /// <summary>
        /// Returns false when any action named as the link's parent or child uses a date or time
        /// dimension template. For example, with the document flag off, a link whose parent is an
        /// action with a DataModelTemplateTableDateDimension template is hidden, while a link
        /// between two plain tables passes through every action and returns true.
        /// </summary>
        private bool ShowDateTimeRelationships(FlowDocumentItemRelationship link)
        {
            if (FlowDocument.ShowDateTimeRelationships)
            {
                return true;
            }

            bool hideThisLinkDueToDateTimeRelationship;
            foreach (ItemAction action in FlowDocument.Actions)
            {
                var actionTemplate = action.ActionTemplate;
                if (actionTemplate is Selmerel.Transfer.Dataflow.DataModelTemplateTableDateDimension || actionTemplate is Selmerel.Transfer.Dataflow.DataModelTemplateTableTimeDimension)
                {
                    hideThisLinkDueToDateTimeRelationship = true;
                }
                else
                {
                    hideThisLinkDueToDateTimeRelationship = false;
                }

                // Link is Date/Time relationship link, hide it
                if (hideThisLinkDueToDateTimeRelationship && (action.Name == link.ParentActionName ||
                   action.Name == link.ChildActionName))
                {
                    return false;
                }
            }   // end of iterating through actions
            return true;
        }

        /// <summary>
        /// Relationship links are filled in after the base has processed the added transactions. No
        /// error list is passed here, so per-link exceptions are swallowed.
        /// </summary>
        protected override void OnTrasactionsAdded(Dictionary<string, BaseNodeControl> itemsNeedingRefresh)
        {
            base.OnTrasactionsAdded(itemsNeedingRefresh);
            FillInRelationshipLinks();
        }

        /// <summary>
        /// The table-type filter runs on the calling thread before any dispatcher marshalling. The
        /// subject-area lookup runs only on the UI thread.
        /// </summary>
        protected override bool ContainedInSubjectArea(FlowDocumentItemAction action)
        {
            if (action.ItemData is DataModelItemDataEntityTable dbObject &&
                !((DiagramViewDataModelBaseWpf)DefaultView).HasTableType(dbObject.EntityType))
            {
                return false;
            }

            if (!DiagramControl.Dispatcher.CheckAccess())
            {
                return DiagramControl.Dispatcher.Invoke(() => ContainedInSubjectArea(action));
            }

            // A default subject area, meaning a null one or one with no name, contains every
            // action.
            if (IsDefaultSubjectArea())
            {
                return true;
            }

            return GetSubjectArea().Contains(action.Name);
        }

        /// <summary>
        /// Re-enters itself on the diagram control's dispatcher when called from another thread, so
        /// GetSubjectArea always runs on the UI thread.
        /// </summary>
        internal bool IsDefaultSubjectArea()
        {
            if (!DiagramControl.Dispatcher.CheckAccess())
            {
                return DiagramControl.Dispatcher.Invoke(() => IsDefaultSubjectArea());
            }

            var subjectArea = GetSubjectArea();

            return subjectArea == null || string.IsNullOrEmpty(subjectArea.Name);
        }



        private bool IsActiveSubjectArea()
        {
            return GetSubjectArea().IsSelected;
        }

        /// <summary>
        /// A removed relationship is handled entirely here and never reaches the base, even when no
        /// matching link is on the diagram.
        /// </summary>
        protected override void ProcessRemoveTransaction(object item)
        {
            var itemLink = item as FlowDocumentItemRelationship;
            if (itemLink != null)
            {
                var schemaLink = FindRelationshipLink(itemLink);
                if (schemaLink != null)
                {
                    Remove(schemaLink);
                }

                return;
            }

            base.ProcessRemoveTransaction(item);
        }

        protected override void HandleObjectRename(string newName, string oldName)
        {
            FlowDocument.ObjectRenamed(newName, oldName, DefaultView.Name);
        }

        /// <summary>
        /// Relationship updates refresh the existing link in place. Paired DataModelFlowDiagramInfo
        /// objects update the view's settings. Everything else falls through to the base.
        /// </summary>
        protected override void ProcessUpdateTransaction(object oldItem, object newItem)
        {
            if (oldItem is FlowDocumentItemRelationship oldItemLink)
            {
                RefreshDiagramItem(oldItemLink, (FlowDocumentItemRelationship)newItem);
                return;
            }

            if (newItem is DataModelFlowDiagramInfo viewInfo &&
                oldItem is DataModelFlowDiagramInfo oldViewInfo)
            {
                SetSubjectAreaProperty(oldViewInfo, viewInfo);
                return;
            }

            base.ProcessUpdateTransaction(oldItem, newItem);
        }

        /// <summary>
        /// Ignores updates meant for another view and views that are not
        /// DiagramViewDataModelGeneralWpf. Inside one batch it always assigns ViewOptions, but sets
        /// view level, aliases, verbs and data types only when they differ from the old info.
        /// </summary>
        private void SetSubjectAreaProperty(DataModelFlowDiagramInfo oldViewInfo, DataModelFlowDiagramInfo viewInfo)
        {
            if (!AppliesToCurrentView(viewInfo.Name))
            {
                return;
            }

            if (DefaultView is not DiagramViewDataModelGeneralWpf dataModelView)
            {
                return;
            }

            dataModelView.BatchUpdateProperties(() =>
            {
                dataModelView.ViewOptions = viewInfo.ViewOptions;

                if (oldViewInfo.DataModelViewMode != viewInfo.DataModelViewMode)
                {
                    dataModelView.ViewLevel = viewInfo.DataModelViewMode;
                }

                if (oldViewInfo.ShowAliases != viewInfo.ShowAliases)
                {
                    dataModelView.ShowAliases = viewInfo.ShowAliases;
                }

                if (oldViewInfo.ShowVerbs != viewInfo.ShowVerbs)
                {
                    dataModelView.ShowVerbs = viewInfo.ShowVerbs;
                }

                if (oldViewInfo.ShowDataTypes != viewInfo.ShowDataTypes)
                {
                    dataModelView.ShowDataTypes = viewInfo.ShowDataTypes;
                }
            });
        }

        /// <summary>
        /// Swaps the relationship on the existing link control and refreshes it instead of removing
        /// and re-adding the link. Nothing happens when no link matches the old relationship.
        /// </summary>
        private void RefreshDiagramItem(FlowDocumentItemRelationship oldRelationship, FlowDocumentItemRelationship newRelationship)
        {
            var findRelationshipLink = (DataModelLinkControl)FindRelationshipLink(oldRelationship);
            if (findRelationshipLink == null)
            {
                return;
            }

            findRelationshipLink.RelationshipConnector = newRelationship;
            findRelationshipLink.Refresh();
        }

        /// <summary>
        /// With old colours, a fixed brush is used. Otherwise a user background stored under a key
        /// that includes the current colour scheme is preferred, and the skin's DataModel canvas
        /// colour is the fallback.
        /// </summary>
        public override void SetDiagramColor()
        {
            if (!FlowColors.USE_NEW_COLORS)
            {
                DiagramViewComponent.PaperColor = new SolidColorBrush(Color.FromArgb(255, 245, 245, 245));
                return;
            }

            var color = JaldaLinContext.UserContext.RetrieveAndDeserialize($"Data ModelUserBackground{IDE.WPF.IdeForm.VisualColorSchemaType}", typeof(int));
            if (color != null)
            {
                DiagramViewComponent.PaperColor = new SolidColorBrush(ColorHelper.IntToColor((int)color));
                return;
            }

            DiagramViewComponent.PaperColor = new SolidColorBrush(FlowColors.GetColor(FlowColors.DiagramSkin.Canvas["DataModel"].BackgroundColor));
        }

        /// <summary>
        /// Relationships added by a transaction go straight to AddToDiagram, and other items go to
        /// the base.
        /// </summary>
        protected override void ProcessAddTransaction(object item)
        {
            var itemLink = item as FlowDocumentItemRelationship;
            if (itemLink != null)
            {
                AddToDiagram(itemLink);
                return;
            }
            
            base.ProcessAddTransaction(item);
        }

        /// <summary>
        /// Duplicates are rejected first. When the caller is on the view's component dispatcher,
        /// the add is queued with BeginInvoke; otherwise it runs directly on the calling thread.
        /// </summary>
        public override void AddToDiagram(FlowDocumentItemRelationship itemLink)
        {
            if (DoesRelationshipExist(itemLink))
            {
                return;
            }

            if (DefaultView.GetView().ComponentDispatcher.CheckAccess())
            {
                DefaultView.GetView().ComponentDispatcher
                    .BeginInvoke(new LoadRelationship(PerformAddRelationshipToDiagram), itemLink);

                return;
            }

            PerformAddRelationshipToDiagram(itemLink);
        }

        /// <summary>
        /// Matches links by their RelationshipConnector's Equals, skipping links with no connector.
        /// </summary>
        public bool DoesRelationshipExist(FlowDocumentItemRelationship itemLink)
        {
            return LinksSource.Cast<DataModelLinkData>()
                              .FirstOrDefault(data => data.RelationshipConnector?.Equals(itemLink) == true) != null;
        }

        /// <summary>
        /// Uses the same matching as DoesRelationshipExist but returns the link's control, or null
        /// when no link data matches.
        /// </summary>
        public IFlowLink FindRelationshipLink(FlowDocumentItemRelationship itemLink)
        {
            var cachedNodeData = LinksSource.Cast<DataModelLinkData>().Where(data => data.RelationshipConnector != null)
                .FirstOrDefault(data => (data.RelationshipConnector).Equals(itemLink));

            return cachedNodeData?.LinkControl;
        }   
        
        private delegate void LoadRelationship(FlowDocumentItemRelationship link);
        /// <summary>
        /// Existence is checked again here because a queued add may run after another add of the
        /// same relationship has already gone in.
        /// </summary>
        private void PerformAddRelationshipToDiagram(FlowDocumentItemRelationship itemLink)
        {
            var link = RecreateLink(itemLink);
            if (link is null || DoesRelationshipExist(itemLink))
            {
                return;
            }

            Add(link);
        }

        /// <summary>
        /// Returns null when the parent or child node named by the relationship is not on the
        /// diagram, so links are only drawn between nodes that are present. The outgoing port uses
        /// the Common link type.
        /// </summary>
        private BaseLinkData RecreateLink(FlowDocumentItemRelationship itemLink)
        {
            var link = (DataModelLinkData)CreateLink(itemLink);

            var childLink = itemLink;
            link.RelationshipConnector = childLink;
            var parentNode = GetNode(childLink.ParentActionName);
            var childNode = GetNode(childLink.ChildActionName);

            if (parentNode is null)
            {
                return null;
            }

            if (childNode is null)
            {
                return null;
            }

            link.FromPort = BaseLinkData.GetOutGoingPortId(childLink, FlowDocumentLinkType.Common);
            link.ToPort = BaseLinkData.GetIncomingPortId(childLink);

            return link;
        }

        /// <summary>
        /// Data model nodes start expanded only when the view level is Instances or Schema. At
        /// other levels the node is returned as the base made it.
        /// </summary>
        protected override BaseNodeData SetupNode(ItemAction item)
        {
            var node = base.SetupNode(item);
            if (((DiagramViewDataModelBaseWpf)DefaultView).ViewLevel != DataModelViewMode.Instances && 
                ((DiagramViewDataModelBaseWpf)DefaultView).ViewLevel != DataModelViewMode.Schema)
            {
                return node;
            }

            if (node is DataModelNodeData dataModelNodeData)
            {
                dataModelNodeData.IsNodeExpanded = true;
            }

            return node;
        }

        protected virtual BaseLinkData CreateLink(FlowDocumentItemRelationship item)
        {
            return new DataModelLinkData { Document = this };
        }

        /// <summary>
        /// Wraps the given subject area and the current one in a single Update transaction and
        /// applies it to the document. When the current subject area is not a
        /// DataModelFlowDiagramInfo, a copy built by GetSubjectAreaCopy is used instead.
        /// </summary>
        internal void RaiseSubjectAreaPropertyChange(FlowDiagramView subjectArea)
        {
            FlowDocumentTransaction transaction = new FlowDocumentTransaction(Localizable.Strings.ChangeDocumentProperty);
            var currentSubjectArea = GetSubjectArea();
            if (!(currentSubjectArea is DataModelFlowDiagramInfo))
            {
                currentSubjectArea = GetSubjectAreaCopy();
            }
            var item = new TransactionItem(subjectArea,
                TransactionActionType.Update, currentSubjectArea);
            transaction.Items.Add(item);
            FlowDocument.ApplyChanges(transaction);
        }

        /// <summary>
        /// When the current subject area is not a DataModelFlowDiagramInfo, one is built from the
        /// view's stored properties and named after the current area, or after the view when there
        /// is none. The result is cloned through XML serialization before it is returned.
        /// </summary>
        internal DataModelFlowDiagramInfo GetSubjectAreaCopy()
        {
            var current = GetSubjectArea();
            var subjectArea = current as DataModelFlowDiagramInfo;
            if (subjectArea == null)
            {
                subjectArea = ExtractDiagramInfo();
                subjectArea.Name = current?.Name ?? DefaultView.Name;
            }

            return XmlConverter.CloneWithXmlSerialization(subjectArea);
        }


        /// <summary>
        /// Recreated nodes are flagged as sorted. Action items also copy their ActionId onto the
        /// node's item.
        /// </summary>
        protected override BaseNodeData RecreateNode(IFlowDocumentItem itemTask)
        {
            var node = base.RecreateNode(itemTask);
            if (node == null)
            {
                return null;
            }

            node.IsSorted = true;

            if (itemTask is FlowDocumentItemAction action)
            {
                node.Item.ActionId = action.ActionId;
            }

            return node;
        }

        internal DataModelFlowDiagramInfo ExtractDiagramInfo()
        {
            var persister = new DataModelFlowDiagramPersister();
            var info = new DataModelFlowDiagramInfo();
            persister.StoreProperties((DiagramViewFlowBaseWpf)DefaultView, info);
            return info;
        }

        /// <summary>
        /// Each call builds a new plain DataModel2ShapeFactory on the default view, not the virtual
        /// variant.
        /// </summary>
        protected override BaseNodeData CreateNode(IFlowActionTemplate template, string nodeName, bool isShared = false)
        {
            var factory = new DataModel2ShapeFactory((DiagramViewFlowBaseWpf)DefaultView);
            return factory.Create(template, nodeName, isShared);
        }

        public override BaseNodeData CreateNode(ItemAction action, bool isShared = false)
        {
            var factory = new DataModel2ShapeFactory((DiagramViewFlowBaseWpf)DefaultView);
            return factory.Create(action, isShared);
        }

    }
}
