/*
 * Data classes that carry diagram transaction results to callers. A transaction holds a list of
 * item changes plus undo, redo and paste flags. Items derive from DwcItemBase: links add start and
 * end names and are refined into maps and links, and action values add a role and bounds, which
 * DwcItemAction extends with caption, template, tree, properties and layout. Property descriptors,
 * lookup settings, tree nodes, layouts and members complete the model. Only DwcTxn's constructor
 * has logic.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Transfer
{
    public class DwcUndoRedoItem
    {
        public string Description { get; set; }
        public int Index { get; set; }
    }

    public class DwcTxn
    {
        /// <summary>
        /// Only the document's undo manager is read here; tran is not used, TxnItems starts empty
        /// and CanPaste stays false until it is set.
        /// </summary>
        public DwcTxn(FlowDocumentTransaction tran, FlowDocument doc)
        {
            CanUndo = doc.UndoManager.CanUndo;
            CanRedo = doc.UndoManager.CanRedo;
        }

        /// <summary>
        /// The list is get-only and created once, so callers add to it rather than replace it.
        /// </summary>
        public DwcTxnItemList TxnItems { get; } = new DwcTxnItemList();
        public bool CanUndo { get; set; }
        public bool CanRedo { get; set; }
        public bool CanPaste { get; set; }
    }

    public class DwcTxnItem
    {
        public DwcItemBase ItemValue { get; set; }
        public TransactionActionType ActionType { get; set; }
    }

    public class DwcItemBase : Selmerel.Core.NamedBase
    {
        public DwcItemType ItemType { get; set; }
    }

    public class DwcTxnItemList : List<DwcTxnItem>
    {

    }

    public class DwcPropertyInfoBase : Selmerel.Core.NamedBase
    {
        public string Label { get; set; }
        public string Tooltip { get; set; }
        public Core.DataType DataType { get; set; }
        public object Value { get; set; }
        public bool AllowsNull { get; set; }
        public DwcLookupItemInfo LookupItemInfo { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsConditionallyEnabled { get; set; }
    }

    public class DwcActionPropertyInfo : DwcPropertyInfoBase
    {
        public DwcPropertyItemType ItemType { get; set; }
    }

    public class DwcLookupItemInfo
    {
        public bool IsComboBox { get; set; }
        public string[] LookupItems { get; set; }
        public bool ItemMustExistInLookupItems { get; set; }
        public bool RefreshLookupItemsOnShow { get; set; }
    }

    public class DwcPropertyInfoList : Selmerel.Core.NamedObjectList<DwcActionPropertyInfo>
    {
        
    }

    public class DwcItemLinkBase : DwcItemBase
    {
        public string Start { get; set; }
        public string End { get; set; }
    }

    public class DwcItemMap : DwcItemLinkBase
    {
        public MapType MapType { get; set; }
    }

    public class DWcItemLink : DwcItemLinkBase
    {
        public Selmerel.Core.FlowDocumentLinkType LinkType { get; set; }
    }

    public class DwcItemActionValues : DwcItemBase
    {
        public FlowActionRole Role { get; set; }

        public Core.NodeBounds Bounds { get; set; }
    }

    public class DwcItemAction : DwcItemActionValues
    {
        public string Caption { get; set; }
        public string TemplateName { get; set; }
        public FlowActionTemplateType TemplateType { get; set; }
        public DwcTree Tree { get; set; }
        /// <summary>
        /// The list is get-only and starts empty, so properties are added to it in place.
        /// </summary>
        public DwcPropertyInfoList Properties { get; } = new DwcPropertyInfoList();
        public bool IsSetProcessor { get; set; }
        public DwcLayoutInfo LayoutInfo { get; set; }
    }

    public class DwcTree
    {
        /// <summary>
        /// The node list is get-only and starts empty; the index and count properties are plain
        /// values that nothing here checks against it.
        /// </summary>
        public DwcTreeNodeList Nodes { get; } = new DwcTreeNodeList();
        public bool DisplayScrollbar { get; set; }
        public int ScrollbarThumbNodeIndex { get; set; }
        public int TopNodeIndex { get; set; }
        public int TotalItemCount { get; set; }
    }

    public class DwcTreeNode : Selmerel.Core.NamedBase
    {
        public Selmerel.Core.MemberType MemberType { get; set; }
        public int Level { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
        public bool IsExpanded { get; set; }
        public bool SupportsExpansion { get; set; }
    }

    public class DwcTreeNodeList : Selmerel.Core.NamedObjectList<DwcTreeNode>
    {

    }

    public class DwcLayout : DwcMember
    {
        public bool CanAddElement { get; set; }
        public bool CanAddMember { get; set; }
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Members is a public field, not a get-only property like Properties, so it can be
        /// reassigned as well as filled.
        /// </summary>
        public DwcMemberList Members = new DwcMemberList();

        public DwcItemList<DwcPropertyInfoBase> Properties { get; } = new DwcItemList<DwcPropertyInfoBase>();
    }

    public class DwcLayoutInfo
    {
        public DwcLayout Layout { get; set; }
        public bool SupportsTree { get; set; }

        /// <summary>
        /// The list is get-only and starts empty, like the other list properties in this file.
        /// </summary>
        public DwcLayoutFieldMetaInfoList FieldInfos { get; } = new DwcLayoutFieldMetaInfoList();
    }

    public class DwcLayoutFieldMetaInfo : DwcPropertyInfoBase
    {
        public FieldPropertyTypes PropertyType { get; set; }
    }

    public class DwcLayoutFieldMetaInfoList : DwcItemList<DwcLayoutFieldMetaInfo>
    {

    }

    public class DwcMember : Selmerel.Core.NamedBase
    {
        public Selmerel.Core.MemberType MemberType { get; set; }
    }

    public class DwcMemberList : DwcItemList<DwcMember>
    {

    }

    public class DwcLayoutElement : DwcMember
    {
        /// <summary>
        /// The array is null until it is set, unlike the list properties here, which start empty.
        /// </summary>
        public object[] Properties { get; set; }
    }

    public class DwcDate
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string TemplateName { get; set; }
    }
}
