/*
 * Design-time data for a switch action. Switches names the outgoing ports, the get_value Python
 * method picks one at run time through AiSwitchProcessor, and a Default port takes any value that
 * matches no port. Verify reports duplicate switches and any port without a link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent ;

 /* Action representing AI Flow: Switch action */
[FlowTemplateName("AiAgentSwitch")]
public class AiFlowItemDataAiSwitch : AiFlowItemDataMultipleLinks, IHasPythonCodeEditorControl, IHasDefaultLink
{
    public const string ConditionName = "Switch";

    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.AiFlow;

    [XmlIgnore]
    public override List<string> OutgoingLinks => Switches;

    /// <summary>
    /// OutgoingLinks returns this same list, so TryAddLink's additions land here.
    /// </summary>
    public List<string> Switches { get; } = new List<string>();

    public bool ICanAddIncomingLinks => false;

    public bool ICanAddOutgoingLinks => true;

    public override bool NeedsLayout => false;

    public override string PythonMethodName => "get_value";

    public string DefaultPortName => "Default";
    public bool IsPortVisible => true;

    internal override IAiAgentNodeProcessor CreateProcessor(AiProcessContext context, string nodeName)
    {
        return new AiSwitchProcessor(context, context.GetNode(nodeName));
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);

        // For example, ["A", "A", "B"] gives 3 against 2 distinct entries, which is reported as an
        // error.
        if (Switches.Count != Switches.Distinct().Count())
        {
            verifier.AddError(name, "No duplicate switches allowed");
        }

        // Links are matched on this action's Name, not on the name parameter.
        var links = verifier.Document.Links.Where(link => link.Start == Name);
        foreach (var value in Switches)
        {
            if (!links.Any(link => link.Condition == value))
            {
                verifier.AddError(name, value + " link is not connected to any action");
            }
        }

        // IsPortVisible is always true, so the Default port must always be linked.
        if (IsPortVisible)
        {
            if (!links.Any(link => link.Condition == DefaultPortName))
            {
                verifier.AddError(name, DefaultPortName + " link is not connected to any action");
            }
        }
    }


    /// <summary>
    /// Picks the first free name. With "Switch" taken, the first pass leaves the name unchanged and
    /// the second tries "Switch1". If both "Switch" and "Switch1" exist, the result is "Switch2".
    /// It always returns true.
    /// </summary>
    public bool TryAddLink(bool isIncomingLink, out string finalLinkName)
    {
        var existingLinks = isIncomingLink ? IncomingLinks : OutgoingLinks;

        var count = 0;
        finalLinkName = ConditionName;

        while (existingLinks.Contains(finalLinkName))
        {
            if (count > 0)
            {
                finalLinkName = ConditionName + count;
            }

            ++count;
        }

        existingLinks.Add(finalLinkName);

        return true;
    }
}
