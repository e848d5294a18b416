/*
 * Hosts an AI flow diagram in a WPF view. The view creates its own AiDiagramDocument, makes
 * start-node actions singletons, and turns links the user draws into flow-document transactions.
 * When the flow document is replaced or an editor dialog is confirmed, it rebuilds the test-case
 * entries under the main toolbar's run-setting split button from the first test-case item in the
 * flow. OnFlowLinkCreated removes each drawn link control on its normal paths. For non-tree nodes
 * it applies a FlowDocumentItemLink instead, using the shared _Suspend flag so that links raised
 * during that change are discarded. Undo-stack changes on each new flow document are forwarded as
 * undo/redo updates.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.QueryEditor;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.TransferFlowUI;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Point = System.Windows.Point;

namespace Selmerel.TransferControls
{
    public class AiDiagramView : DiagramViewFlowBaseWpf
    {
        public static readonly Color NormalFlowColor = Colors.Green;
        public static readonly Color ErrorFlowColor = Colors.Red;
        /// <summary>
        /// The pens and brushes are built once for the type from the two colors above, and the pens
        /// are one unit wide.
        /// </summary>
        public static readonly Pen NormalPen = new Pen(new SolidColorBrush(NormalFlowColor), 1);
        public static readonly Pen ErrorPen = new Pen(new SolidColorBrush(ErrorFlowColor), 1);
        public static readonly SolidColorBrush NormalBrush = new SolidColorBrush(NormalFlowColor);
        public static readonly SolidColorBrush ErrorBrush = new SolidColorBrush(ErrorFlowColor);

        /// <summary>
        /// The cast requires DiagramDocument to already be an AiDiagramDocument, as
        /// OnCreateDiagramDocument creates, when this body runs; any other document type throws
        /// InvalidCastException.
        /// </summary>
        public AiDiagramView()
        {
            ((AiDiagramDocument)DiagramDocument).FlowDocumentReplaced += DiagramViewDataflow_FlowDocumentReplaced;
            DiagramDocument.DefaultView = this;
        }

        internal IDiagramFlowDocument AiDocument => DiagramDocument;
        /// <summary>
        /// Each replacement first rebuilds the toolbar test-case entries, then subscribes to the
        /// new document's undo manager so its stack changes reach RaiseUndoRedoUpdatedEvent; a null
        /// FlowDocument skips the subscription.
        /// </summary>
        private void DiagramViewDataflow_FlowDocumentReplaced(object? sender, EventArgs e)
        {
            RefreshTestRunCommandsToMainToolbar();
            if (FlowDocument != null)
            {
                FlowDocument.UndoManager.UndoRedoStackChanged += UndoManager_UndoRedoStackChanged;
            }
        }


        private void UndoManager_UndoRedoStackChanged(object? sender, EventArgs e)
        {
            RaiseUndoRedoUpdatedEvent();
        }


        protected override void OnCreateDiagramDocument()
        {
            DiagramDocument = new AiDiagramDocument(DiagramViewComponent);
        }

        protected override FlowDocumentItemAction CreateNewAction(IFlowActionTemplate actionTemplate)
        {
            var action = base.CreateNewAction(actionTemplate);
            // Start-node templates yield singleton actions; actions from every other template come
            // back from the base unchanged.
            if (actionTemplate.TemplateType is FlowActionTemplateType.StartNode)
            {
                action.IsSingleton = true;
            }
            return action;
        }

        protected override List<ICommand> GetContextSpecificCommands(Point docPoint)
        {
            // Document-object commands from DataflowToolbarBuilder are placed ahead of the base
            // view's commands in the returned list.
            var commands = new List<ICommand>();
            var dfBuilder = new DataflowToolbarBuilder();
            dfBuilder.AddDocumentObjectCommands(commands, docPoint);
            commands.AddRange(base.GetContextSpecificCommands(docPoint));
            return commands;
        }

        public string GetDescription() => GetDescriptor().GetFullDescription();

        protected override void OnLoad(object sender, RoutedEventArgs e)
        {
            base.OnLoad(sender, e);
        }

        protected override void _EditorFormWPF_OKClicked(object sender, EventArgs e)
        {
            base._EditorFormWPF_OKClicked(sender, e);
            // Rebuilt after the dialog's changes are applied, so the run menu lists the test cases
            // as they stand after the edit.
            RefreshTestRunCommandsToMainToolbar();
        }

        public void RefreshTestRunCommandsToMainToolbar()
        {
            // Takes the first action whose item data holds test cases; the result is null when
            // there is no flow document or no such action.
            var startNode = FlowDocument?.Actions.FirstOrDefault(action => action.ItemData is AiFlowItemDataTestCases)?.ItemData;
            AiFlowItemDataTestCases? testCaseItemData = startNode as AiFlowItemDataTestCases;

            // The direct cast throws if IdeManager.Instance is not an IdeManagerWpf; the
            // null-conditional only guards a null instance.
            var mainToolBarCommandLinks = ((IdeManagerWpf)IdeManager.Instance)?.MainToolbar.CommandLinks;
            var commandLink = mainToolBarCommandLinks?.Where(link =>
            {
                if (link.CommandCore is ISelmerelBarSplitButtonCommand selmerelBarCommand)
                {
                    // Use FullName or any other unique identifier to check if this is the "Run" command
                    return selmerelBarCommand.FullName == "Wizard.RunSetting";
                }
                return false;
            }).FirstOrDefault();

            var runSettingSplitButton = commandLink?.CommandCore as ISelmerelBarSplitButtonCommand;

            // Existing test-mode entries are copied into an array first, so removing them does not
            // change the collection being enumerated.
            var findAiFlowMenu = runSettingSplitButton?.DefaultCommandLinks?.Where(item => item?.CommandCore?.Command is AiFlowCommandExecuteTestMode).ToArray();

            // Clear existing test case commands
            if (findAiFlowMenu != null)
            {
                foreach (var item in findAiFlowMenu)
                {
                    runSettingSplitButton?.DefaultCommandLinks?.Remove(item);
                }
            }

            // If no test cases are available, exit early
            if (testCaseItemData == null)
            {
                return;
            }

            var windowAiFlow = IdeManager.Instance.SelectedDocument as DocumentWindowAiFlowWpf;
            // A view that is not the selected document's view also returns here after clearing, so
            // only the active view adds entries.
            if (windowAiFlow == null || windowAiFlow.DiagramView != this)
            {
                return;
            }


            // Add all test cases to the main toolbar
            foreach (var test in testCaseItemData.TestCases)
            {
                // Create a new command for each test case
                var command = new AiFlowCommandExecuteTestMode
                {
                    TestCase = test.Name
                };

                // Create a toolbar button command for each test case
                ToolBarButtonCommand toolBarButton = new ToolBarButtonCommand(command);
                ISelmerelBarCommandLink buttonCommandLink = toolBarButton.CreateCommandLink();
                buttonCommandLink.Text = test.Name;
                // Entries are only attached when the split button was found and also implements
                // IHasDefaultCommandLinks; otherwise the built links are dropped.
                if (runSettingSplitButton is IHasDefaultCommandLinks runSettingSplitButton1)
                {
                    runSettingSplitButton1.DefaultCommandLinks?.Add(buttonCommandLink);
                }
            }
        }

        /// <summary>
        /// Returns the text after the first dot, for example "Node.ResultOutMap" gives
        /// "ResultOutMap". A path with no dot, or ending in its only dot such as "abc.", is
        /// returned unchanged.
        /// </summary>
        private static string PortAfterFirstDot(string path)
        {
            var idx = path.IndexOf('.');
            if (idx < 0 || idx + 1 >= path.Length)
            {
                return path;
            }
            return path.Substring(idx + 1);
        }


        protected override async Task OnFlowLinkCreated(IDiagramLink? goLink)
        {
            // Records whether this call set _Suspend, so the finally block never clears a flag
            // that another call set.
            bool suspendedHere = false;
            try
            {
                // While suspended, any drawn link is discarded, and a warning is shown when
                // mapping is not allowed.
                if (_Suspend)
                {
                    DiagramDocument.Remove(goLink); // do not need this particular link
                    if (!IsMappingAllowed)
                    {
                        ToastNotification.ShowWarning(Localizable.Strings.MappingNotAllowed);
                    }
                    return;
                }
                if (_Suspend)
                {
                    return;
                }

                // A null link or a node that is not an IFlowNode throws here; the catch below
                // shows the error and leaves _Suspend untouched.
                var from = (IFlowNode)goLink.FromNode.TopLevelObject;
                var to = (IFlowNode)goLink.ToNode.TopLevelObject;

                // Set before any document change so that links raised while applying the
                // transaction are ignored; the finally block of this call clears it.
                _Suspend = true;
                suspendedHere = true;

                // Only links between two non-tree nodes become document links; a link touching a
                // tree node is just removed.
                if (goLink.FromNode is not IFlowTreeNode && goLink.ToNode is not IFlowTreeNode)
                {
                    var newItemLink = new FlowDocumentItemLink(from.Item.Name, to.Item.Name, goLink.GetLinkType());

                    var nd = (BaseLinkControl)goLink;
                    string outname = string.Empty;
                    // Add links to corresponding items

                    var transaction = new FlowDocumentTransaction
                    {
                        Description = string.Format(Localizable.Strings.AddLinkP0P1, newItemLink.Start,
                            newItemLink.End)
                    };

                    // For an outgoing port ending in "Map", the name after the first dot is cut at
                    // its last "Out". For example, "Node.ResultOutMap" gives "ResultOutMap" and
                    // then "Result". Other ports give an empty condition.
                    if (from.Item.ItemData is IHasMultipleLinks)   // if OUTGOING link  (from group with from of type Group)
                    {
                        var fromPortId = nd.FromPortId;
                        outname = fromPortId?.EndsWith("Map") == true
                           ? PortAfterFirstDot(fromPortId)
                           : string.Empty;  // go find the original name

                        if (!string.IsNullOrWhiteSpace(outname))
                        {
                            var index = outname.LastIndexOf("Out", StringComparison.Ordinal);
                            if (index > -1)
                            {
                                outname = outname.Substring(0, index);
                            }
                        }


                        // The localized new-link placeholder asks the source item to add an
                        // outgoing link. The clone taken before TryAddLink records the item's
                        // prior state for the Update entry.
                        if (outname == Localizable.Strings.NewLink)
                        {
                            if (from.Item.ItemData is ICanAddLinks addLinks && addLinks.ICanAddOutgoingLinks)
                            {
                                FlowDocumentItemAction clone = XmlConverter.CloneWithXmlSerialization<FlowDocumentItemAction>(from.Item);
                                if (addLinks.TryAddLink(false, out string newName))
                                {
                                    transaction.Items.Add(from.Item, TransactionActionType.Update, clone);
                                    outname = newName;
                                }
                            }
                        }

                        newItemLink.Condition = outname;
                    }

                    if (to.Item.ItemData is IHasMultipleLinks)  // TO from group with TO of type Group
                    {
                        // Unlike the outgoing side, this takes the last dot segment. For example,
                        // "A.B.ValueInMap" gives "ValueInMap", and cutting at the last "In" gives
                        // "Value".
                        var portId = (goLink as BaseLinkControl)?.Link?.ToPortId;
                        var toname = portId?.EndsWith("Map") == true
                           ? portId?.Split(".")?.LastOrDefault()
                           : string.Empty;
                        outname = toname; // go find the original name

                        if (!string.IsNullOrWhiteSpace(outname))
                        {
                            var index = outname.LastIndexOf("In", StringComparison.Ordinal);
                            if (index > -1)
                            {
                                outname = outname.Substring(0, index);
                            }
                        }

                        // The same placeholder rule as the outgoing side applies here, but it adds
                        // an incoming link to the target item.
                        if (outname == Localizable.Strings.NewLink)
                        {
                            if (to.Item.ItemData is ICanAddLinks addLinks && addLinks.ICanAddIncomingLinks)
                            {
                                FlowDocumentItemAction clone = XmlConverter.CloneWithXmlSerialization<FlowDocumentItemAction>(to.Item);
                                if (addLinks.TryAddLink(true, out string newName))
                                {
                                    transaction.Items.Add(to.Item, TransactionActionType.Update, clone);
                                    outname = newName;
                                }
                            }
                        }

                        newItemLink.IncomingLink = outname;
                    }
                    // The new link is added after any item updates, so one ApplyChanges call
                    // carries both the port additions and the link.
                    transaction.Items.Add(newItemLink, TransactionActionType.Add);
                    DiagramDocument.FlowDocument.ApplyChanges(transaction);
                    // The drawn control is removed after the document change is applied.
                    DiagramDocument.Remove(goLink);
                }

                else
                {
                    DiagramDocument.Remove(goLink); // do not need this particular link
                }

                return;
            }
            catch (Exception ex)
            {
                // Errors are shown to the user and not rethrown, so the returned task completes
                // normally.
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                if (suspendedHere)
                {
                    _Suspend = false;
                }
            }
        }
    }
}
