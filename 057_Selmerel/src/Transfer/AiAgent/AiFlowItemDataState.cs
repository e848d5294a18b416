/*
 * Describes the data of a state node in an agent flow: a Python-backed item whose build_prompt
 * method returns a string, which accepts no inbound or outbound links. Its layout must be a
 * read-only record with exactly three child records, named Input, Output and State in that order.
 * The Layout setter enforces this shape by wrapping any other layout, the three layout accessors
 * read the children by position, and CreateProcessor builds the processor that turns the node's
 * template into a system prompt.
 */
using Selmerel.Core;
using System.Xml.Serialization;
using Selmerel.DataTransfer.AIFeatures.Interfaces;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;
using Selmerel.Transfer.AiAgent;
using System.Runtime.CompilerServices;

namespace Selmerel.Transfer.AiAgent;

[FlowTemplateName("AiAgentState")]
public class AiFlowItemDataState : AiFlowItemDataPython, IUsesMasterPrompt
{
    public bool EnableMasterPrompt { get; set; }
    /// <summary>
    /// MasterPromptName reads and writes the container's CatalogPath, so MasterPrompt must be
    /// non-null whenever the name is used; the property initializer sets it.
    /// </summary>
    public string MasterPromptName { get => MasterPrompt.CatalogPath; set => MasterPrompt.CatalogPath = value; }

    public MasterPromptContainer MasterPrompt { get; set; } = new MasterPromptContainer();


    public override string PythonMethodName => "build_prompt";

    public override DataType PythonCodeReturnType => DataType.String;

    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.AiFlow;

    public override bool AllowInboundLinks => false;

    public override bool AllowOutboundLinks => false;

    public override bool CanTemplateBeEmpty => true;

    public string LongDescription { get; set; }

    public string PromptPrefix { get; set; }

    /// <summary>
    /// Each of the three accessors returns null unless exactly three records are referenced;
    /// indexes 0, 1 and 2 are the Input, Output and State records written by PopulateStateIfEmpty
    /// and PatchLayout.
    /// </summary>
    public BaseLayout InputLayout => StateLayout.Referenced.Count != 3 ? null : StateLayout.GetReferencedAt(0) as BaseLayout;

    public BaseLayout OutputLayout => StateLayout.Referenced.Count != 3 ? null : StateLayout.GetReferencedAt(1) as BaseLayout;
    public BaseLayout PropertiesLayout => StateLayout.Referenced.Count != 3 ? null : StateLayout.GetReferencedAt(2) as BaseLayout;

    /// <summary>
    /// Seeds an empty state layout with the three fixed records in the order the accessors expect,
    /// and marks it read-only.
    /// </summary>
    protected override void PopulateStateIfEmpty()
    {
        StateLayout.IsReadOnly = true;

        StateLayout.Referenced.Add(new RecordLayout() { Name = "Input" });
        StateLayout.Referenced.Add(new RecordLayout() { Name = "Output" });
        StateLayout.Referenced.Add(new RecordLayout() { Name = "State" });
    }

    internal override IAiAgentNodeProcessor CreateProcessor(AiProcessContext context, string nodeName)
        => new AgentStateProcessor(context, context.GetNode(nodeName));

    public override BaseLayout Layout
    {
        get
        {
            return base.Layout;
        }
        set
        {
            // A layout is stored as given only if it has exactly three children named Input,
            // Output and State in that order. For example, a layout with two children, or with
            // children named A, B and C, is wrapped by PatchLayout.
            if (value.Referenced.Count != 3 ||
                value.Referenced[0].Name != "Input" ||
                value.Referenced[1].Name != "Output" ||
                value.Referenced[2].Name != "State")
            {
                base.Layout = PatchLayout(value);

                return;
            }

            base.Layout = value;
        }

    }

      /// <summary>
      /// There is no default Python code and the default template is empty, which
      /// CanTemplateBeEmpty permits.
      /// </summary>
      public override string DefaultPythonCode => null;      

      public override string DefaultTemplateText => "";

      public AiFlowItemDataState()
      {
      }

      /// <summary>
      /// Builds a new read-only record named after this item, with three children named Input,
      /// Output and State, each created by passing the incoming layout to the RecordLayout
      /// constructor.
      /// </summary>
      private BaseLayout PatchLayout(BaseLayout layout)
      {
          var input = new RecordLayout(layout) { Name = "Input" };
          var output = new RecordLayout(layout) { Name = "Output" };
          var state = new RecordLayout(layout) { Name = "State" };

          layout = new RecordLayout() { Name = this.Name, IsReadOnly = true };

          layout.Referenced.Add(input);
          layout.Referenced.Add(output);
          layout.Referenced.Add(state);

          return layout;
      }
}
