/*
 * Supplies the diagram-node data for AI-flow items. Both constructors build the node either from
 * an existing flow action or from a template. They set the AI category and decide port visibility
 * from the item's IAiFlowItemData link flags. They queue a dispatcher callback that copies the
 * document's CanCreateMaps value into HideMappingPorts, and they hide the collapse button.
 * DecorateMode later picks the header brush and icon from the concrete item-data type, so it
 * relies on Item being set by the base constructor.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.IDE.WPF;
namespace Selmerel.TransferFlowUI
{
    public class AiNodeData : BaseNodeData
    {
        public AiNodeData(FlowDocumentItemAction task, DiagramViewFlowBaseWpf view) : base(task, view, true)
        {
            Category = "AI";
            ShowIncomingPorts = ShowOutgoingPorts = true;
            // Port visibility follows the item's AllowInboundLinks and AllowOutboundLinks flags.
            // Any item whose data is not IAiFlowItemData, including a null Item or ItemData, gets
            // no incoming or outgoing ports.
            if (Item?.ItemData is IAiFlowItemData aiFlowItemData)
            {
                ShowIncomingPorts = aiFlowItemData.AllowInboundLinks;
                ShowOutgoingPorts = aiFlowItemData.AllowOutboundLinks;
            }
            else
            {
                ShowIncomingPorts = false;
                ShowOutgoingPorts = false;
            }

            // The mapping-port flag is set later on the view's dispatcher, not inside the
            // constructor. If the view or its Dispatcher is null, nothing is queued and
            // HideMappingPorts keeps whatever the base set. The returned DispatcherOperation is
            // discarded, so nothing waits for it.
            _ = view?.Dispatcher?.BeginInvoke(() =>
            {
                // A missing FlowDocument counts as false, so HideMappingPorts ends up false in
                // that case.
                var canCreateMaps = view?.FlowDocument?.CanCreateMaps ?? false;
                HideMappingPorts = canCreateMaps;
                return canCreateMaps;

            });


            ShowCollapseButton = false;
        }
        /// <summary>
        /// Builds a node from a template rather than an existing action. The port and mapping setup
        /// is the same as in the other constructor, so a change to one should be mirrored in the
        /// other.
        /// </summary>
        public AiNodeData(IFlowActionTemplate taskTemplate, string name, DiagramViewFlowBaseWpf view) : base(taskTemplate, name, view, true)
        {
            Category = "AI";
            ShowIncomingPorts = ShowOutgoingPorts = true;
            if (Item?.ItemData is IAiFlowItemData aiFlowItemData)
            {
                ShowIncomingPorts = aiFlowItemData.AllowInboundLinks;
                ShowOutgoingPorts = aiFlowItemData.AllowOutboundLinks;
            }
            else
            {
                ShowIncomingPorts = false;
                ShowOutgoingPorts = false;
            }

            // Queued on the dispatcher for the same reason as in the action constructor; a null
            // view or Dispatcher leaves HideMappingPorts untouched.
            _ = view?.Dispatcher?.BeginInvoke(() =>
            {
                var canCreateMaps = view?.FlowDocument?.CanCreateMaps ?? false;
                HideMappingPorts = canCreateMaps;
                return canCreateMaps;

            });

            ShowCollapseButton = false;
        }

        /// <summary>
        /// The base decoration runs first, and this override then replaces HeaderColor and Source.
        /// It reads Item.ItemData without a null check.
        /// </summary>
        protected override void DecorateMode()
        {
            base.DecorateMode();

            // Fallback header colour for item types with no entry below; it depends on whether the
            // IDE is in dark mode.
            var color = IdeForm.VisualColorSchemaType == IDE.VisualThemes.DarkMode ? "272830" : "ffffff";

            // Switch arms are tried top to bottom and the first type that matches wins. Each known
            // AI item type gets a fixed header colour, and any other type, including null
            // ItemData, gets the theme fallback. Every call creates a new brush.
            HeaderColor = Item.ItemData switch
            {
                AiFlowItemDataStart => new SolidColorBrush() { Color = FlowColors.ToColor("34B668") },
                AiFlowItemDataEnd => new SolidColorBrush() { Color = FlowColors.ToColor("f67e7b") },
                AiFlowItemDataAiSwitch => new SolidColorBrush() { Color = FlowColors.ToColor("649db2") },
                AiFlowItemDataCondition => new SolidColorBrush() { Color = FlowColors.ToColor("5aa1ca") },
                AiFlowItemDataState => new SolidColorBrush() { Color = FlowColors.ToColor("7c93f5") },
                AiFlowItemDataLlmCall => new SolidColorBrush() { Color = FlowColors.ToColor("308647") },
                AiFlowItemDataPythonCode => new SolidColorBrush() { Color = FlowColors.ToColor("a483da") },
                AiFlowItemDataError => new SolidColorBrush() { Color = FlowColors.ToColor("F67171") },
                AiFlowItemDataTimer => new SolidColorBrush() { Color = FlowColors.ToColor("D09CE9") },
                AiFlowItemDataParameters => new SolidColorBrush() { Color = FlowColors.ToColor("c9c98a") },
                AiFlowItemDataAgentCall => new SolidColorBrush() { Color = FlowColors.ToColor("728ED4") },
                AiFlowItemDataContext => new SolidColorBrush() { Color = FlowColors.ToColor("54C4C5") },
                AiFlowItemDataTestCases => new SolidColorBrush() { Color = FlowColors.ToColor("5ab5e9") },
                AiFlowItemDataMultiFieldUserInput => new SolidColorBrush() { Color = FlowColors.ToColor("BBB2CB") },
                AiFlowItemDataUserInput => new SolidColorBrush() { Color = FlowColors.ToColor("9DB7E8") },
                AiFlowItemDataAgentHandoff => new SolidColorBrush() { Color = FlowColors.ToColor("f89c74") },
                AiFlowItemDataAnd => new SolidColorBrush() { Color = FlowColors.ToColor("b16baa") },
                AiFlowItemDataOr => new SolidColorBrush() { Color = FlowColors.ToColor("57a7bf") },
                AiFlowItemDataLoop => new SolidColorBrush() { Color = FlowColors.ToColor("AE757C") },
                AiFlowItemDataUserOutput => new SolidColorBrush() { Color = FlowColors.ToColor("EBB5EC") },
                _ => new SolidColorBrush() { Color = FlowColors.ToColor(color) },
            };

            // Each known AI item type maps to its own icon. Any other type keeps the current
            // Source, so an icon set by the base decoration stays in place.
            Source = Item.ItemData switch
            {
                AiFlowItemDataStart => IconManager.GetImage(Localizable.Images.AiFlowStart),
                AiFlowItemDataEnd => IconManager.GetImage(Localizable.Images.AiFlowEnd),
                AiFlowItemDataAiSwitch => IconManager.GetImage(Localizable.Images.AiFlowSwitch),
                AiFlowItemDataCondition => IconManager.GetImage(Localizable.Images.AiFlowCondition),
                AiFlowItemDataState => IconManager.GetImage(Localizable.Images.AiFlowAgentState),
                AiFlowItemDataLlmCall => IconManager.GetImage(Localizable.Images.AiFlowLlm),
                AiFlowItemDataPythonCode => IconManager.GetImage(Localizable.Images.AiFlowPython),
                AiFlowItemDataUserOutput => IconManager.GetImage(Localizable.Images.AiFlowUserOutput),
                AiFlowItemDataError => IconManager.GetImage(Localizable.Images.AiFlowError),
                AiFlowItemDataTimer => IconManager.GetImage(Localizable.Images.AiFlowTimer),
                AiFlowItemDataParameters => IconManager.GetImage(Localizable.Images.AiFlowParameters),
                AiFlowItemDataAgentCall => IconManager.GetImage(Localizable.Images.AiFlowAgent),
                AiFlowItemDataContext => IconManager.GetImage(Localizable.Images.AiFlowContext),
                AiFlowItemDataTestCases => IconManager.GetImage(Localizable.Images.AiFlowTestCases),
                AiFlowItemDataMultiFieldUserInput => IconManager.GetImage(Localizable.Images.AiFlowMultiFieldUserInput),
                AiFlowItemDataUserInput => IconManager.GetImage(Localizable.Images.AiFlowUserInput),
                AiFlowItemDataAgentHandoff => IconManager.GetImage(Localizable.Images.AiFlowAgentHandoff),
                AiFlowItemDataAnd => IconManager.GetImage(Localizable.Images.AiFlowAnd),
                AiFlowItemDataOr => IconManager.GetImage(Localizable.Images.AiFlowOr),
                AiFlowItemDataLoop => IconManager.GetImage(Localizable.Images.AiFlowLoop),
                _ => Source,
            };
        }
    }
}
