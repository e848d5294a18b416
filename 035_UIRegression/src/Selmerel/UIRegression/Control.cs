/*
 * Holds the shared locator table for the application's UI. Each ControlProperties entry pairs a
 * lookup strategy from IdentifierTypes with an identifier and, where set, a Parent entry that
 * narrows the search. The entries are public static fields built by static initializers, which run
 * in textual order. Any entry used as a Parent must therefore be declared above the entry that
 * refers to it, or that reference is captured as null. The entries are mutable shared objects, so
 * changing one entry's properties changes it for every caller.
 */
using Selmerel.UIRegression.Localization;

namespace Selmerel.UIRegression
{
    internal static class Control
    {
        /// <summary>
        /// These four strings are the only values the entries below put in IdentifierType.
        /// </summary>
        public struct IdentifierTypes
        {
            public const string Name = "Name";
            public const string AccessibilityId = "AccessibilityId";
            public const string ClassName = "ClassName";
            /// <summary>
            /// An XPath identifier holds a full query rather than a single id, as DataflowDocument
            /// shows.
            /// </summary>
            public const string XPath = "XPath";
        }


        //Parents
        public static ControlProperties LorlaviaWindowParent = new ControlProperties
        {
            IdentifierType = IdentifierTypes.AccessibilityId,
            Identifier = "StudioFormBase",
        };

        //Lorlavia Window Control
        public static ControlProperties LorlaViaWindowMaximizeBtn = new ControlProperties
        {
            IdentifierType = IdentifierTypes.Name,
            Identifier = "Maximize",
            Parent = LorlaviaWindowParent
        };

        /// <summary>
        /// A top-level scope with no Parent. WizardPageMaximizeBtn, MessageBoxCloseBtn and
        /// MessageBoxWithTextVisible are all searched inside it. The two Maximize entries share the
        /// identifier Maximize and differ only by their Parent.
        /// </summary>
        public static ControlProperties WizardPageParent = new ControlProperties
        {
            IdentifierType = IdentifierTypes.AccessibilityId,
            Identifier = "ActionEditorForm"
        };

        /// <summary>
        /// The scope for the four TopToolbar buttons. TopToolbarNewDataflowBtn inside it is the
        /// element ApplicationManager polls for to decide that the main screen has loaded.
        /// </summary>
        public static ControlProperties TopToolbarParent = new ControlProperties
        {
            IdentifierType = IdentifierTypes.Name,
            Identifier = "TransferToolBar"
        };

        /// <summary>
        /// The scope for CanvasObject.
        /// </summary>
        public static ControlProperties DiagramCanvasParent = new ControlProperties
        {
            IdentifierType = IdentifierTypes.Name,
            Identifier = "DiagramViewFlowBase"
        };

        /// <summary>
        /// The root of a two-level chain. CanvasToolbarParent sits under it, and the three diagram
        /// toolbar buttons sit under CanvasToolbarParent, so each of those buttons resolves through
        /// three entries.
        /// </summary>
        public static ControlProperties CanvasDocumentParent = new ControlProperties
        {
            IdentifierType = IdentifierTypes.AccessibilityId,
            Identifier = "dockableWindowWrapper1"
        };

        /// <summary>
        /// The scope for the toolbox group, toolbox item and search box entries.
        /// </summary>
        public static ControlProperties LeftToolBoxParent = new ControlProperties
        {
            IdentifierType = IdentifierTypes.AccessibilityId,
            Identifier = "FlowToolBox"
        };

        /// <summary>
        /// Unlike the other toolbox entries, this one is looked up by ClassName.
        /// </summary>
        public static ControlProperties ToolboxAllGroup = new ControlProperties
        {
            IdentifierType = IdentifierTypes.ClassName,
            Identifier = "Toolbox Group",
            Parent = LeftToolBoxParent
        };

        /// <summary>
        /// Sets no Identifier, so it carries only a strategy and a scope. CanvasObject is built the
        /// same way.
        /// </summary>
        public static ControlProperties ToolboxItem = new ControlProperties
        {
            IdentifierType = Control.IdentifierTypes.Name,
            Parent = LeftToolBoxParent
        };
        public static ControlProperties ToolboxSearchTxtBox = new ControlProperties
        {
            IdentifierType = IdentifierTypes.AccessibilityId,
            Identifier = "searchTextBox",
            Parent = LeftToolBoxParent
        };
        /// <summary>
        /// A top-level scope with no Parent, shared by the item-name text box and the add button
        /// below it.
        /// </summary>
        public static ControlProperties AddToolboxItemToCanvasFormParent = new ControlProperties
        {
            IdentifierType = IdentifierTypes.AccessibilityId,
            Identifier = "AddToolboxItemToCanvasForm",
        };
        public static ControlProperties ToolboxItemNameTxtBox = new ControlProperties
        {
            IdentifierType = IdentifierTypes.AccessibilityId,
            Identifier = "textBoxToolboxItemName",
            Parent = AddToolboxItemToCanvasFormParent
        };
        public static ControlProperties AddToolboxItemToCanvasBtn = new ControlProperties
        {
            IdentifierType = IdentifierTypes.AccessibilityId,
            Identifier = "buttonAddToolboxItemToCanvas",
            Parent = AddToolboxItemToCanvasFormParent
        };

        //Events Control

        public static ControlProperties TopToolbarNewDataflowBtn = new ControlProperties
        {
            IdentifierType = IdentifierTypes.Name,
            Identifier = "Dataflow.NewDataflow",
            Parent = TopToolbarParent
        };
        public static ControlProperties TopToolbarNewWorkflowBtn = new ControlProperties
        {
            IdentifierType = IdentifierTypes.Name,
            Identifier = "Workflow.NewWorkflow2",
            Parent = TopToolbarParent
        };
        public static ControlProperties TopToolbarSaveDocumentDataflowXmlBtn = new ControlProperties
        {
            IdentifierType = IdentifierTypes.Name,
            Identifier = "EventLogger.SaveDocumentDataflowXml",
            Parent = TopToolbarParent
        };
        /// <summary>
        /// A different control from AddToolboxItemToCanvasBtn. This one is found by Name inside the
        /// toolbar, while that one is found by AccessibilityId inside the add form.
        /// </summary>
        public static ControlProperties TopToolbarAddToolboxItemToCanvasBtn = new ControlProperties
        {
            IdentifierType = IdentifierTypes.Name,
            Identifier = "AddToolboxItemToCanvas",
            Parent = TopToolbarParent
        };

        //Wizard Page Controls
        public static ControlProperties WizardPageMaximizeBtn = new ControlProperties
        {
            IdentifierType = IdentifierTypes.Name,
            Identifier = "Maximize",
            Parent = WizardPageParent
        };

        //Canvas Document
        public static ControlProperties CanvasObject = new ControlProperties
        {
            IdentifierType = IdentifierTypes.Name,
            Parent = DiagramCanvasParent,
        };
        /// <summary>
        /// The XPath uses contains, so it matches any element under CanvasDocumentParent whose
        /// AutomationId includes diagramViewDataFlow, not only an exact id.
        /// </summary>
        public static ControlProperties DataflowDocument = new ControlProperties
        {
            IdentifierType = IdentifierTypes.XPath,
            Identifier = "//*[contains(@AutomationId,'diagramViewDataFlow')]",
            Parent = CanvasDocumentParent,
        };

        //CanvasDocumentToolbar
        public static ControlProperties CanvasToolbarParent = new ControlProperties
        {
            IdentifierType = IdentifierTypes.Name,
            Identifier = "DiagramToolbar",
            Parent = CanvasDocumentParent
        };

        public static ControlProperties ExpandAllDiagramToolbarBtn = new ControlProperties
        {
            IdentifierType = IdentifierTypes.Name,
            Identifier = "Diagram.DiagramCommandExpandAll",
            Parent = CanvasToolbarParent
        };
        public static ControlProperties AutoFitAllDiagramToolbarBtn = new ControlProperties
        {
            IdentifierType = IdentifierTypes.Name,
            Identifier = "Dataflow.FlowCommandDiagramAutoFitAll",
            Parent = CanvasToolbarParent
        };
        public static ControlProperties AutoLayoutDiagramToolbarBtn = new ControlProperties
        {
            IdentifierType = IdentifierTypes.Name,
            Identifier = "Diagram.DiagramCommandAutoLayout",
            Parent = CanvasToolbarParent
        };

        // MessageBox

        public static ControlProperties MessageBoxCloseBtn = new ControlProperties
        {
            IdentifierType = IdentifierTypes.AccessibilityId,
            Identifier = "Close",
            Parent = WizardPageParent
        };
        /// <summary>
        /// Scoped to WizardPageParent, like MessageBoxCloseBtn.
        /// </summary>
        public static ControlProperties MessageBoxWithTextVisible = new ControlProperties
        {
            IdentifierType = IdentifierTypes.AccessibilityId,
            Identifier = "65535",//label AutomationId (can use for Info message boxes)
            Parent = WizardPageParent
        };

        //PopUp DialogueBox
        public static ControlProperties PopUpDialogueBox_No = new ControlProperties
        {
            IdentifierType = IdentifierTypes.Name,
            Identifier = "No"
        };
        /// <summary>
        /// The dialogue buttons have no Parent, so their lookup is not narrowed to any container.
        /// </summary>
        public static ControlProperties PopUpDialogueBox_Yes = new ControlProperties
        {
            IdentifierType = IdentifierTypes.Name,
            Identifier = "Yes"
        };
        public static ControlProperties PopUpDialogueBox_Cancel = new ControlProperties
        {
            IdentifierType = IdentifierTypes.Name,
            Identifier = "Cancel"
        };
        /// <summary>
        /// Also unscoped, so any element named Open qualifies.
        /// </summary>
        public static ControlProperties DropDownOpenBtn = new ControlProperties
        {
            IdentifierType = IdentifierTypes.Name,
            Identifier = "Open"
        };
        //Multiselect Drop-down
        public static ControlProperties MultiSelectDropDownOpenBtn = new ControlProperties
        {
            IdentifierType = IdentifierTypes.Name,
            Identifier = "Drop down"
        };
        /// <summary>
        /// Unscoped like the drop-down entries, but found by AccessibilityId rather than by Name.
        /// </summary>
        public static ControlProperties MultiSelectPopupControl = new ControlProperties
        {
            IdentifierType = Control.IdentifierTypes.AccessibilityId,
            Identifier = "_CheckedListBoxKeys"
        };
    }
}
