/*
 * Design-time data for a condition action whose named expressions are its outgoing ports.
 * CreatePythonCode joins each expression's code with a dispatcher method that returns the name of
 * the first port whose test passes; AiConditionProcessor matches that name against link
 * conditions. The Default port exists only when no expression is marked as else.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent;

[FlowTemplateName("AiCondition")]
public class AiFlowItemDataCondition : AiFlowItemDataMultipleLinks, IHasPythonCode, IHasDefaultLink
{
    public const string ConditionName = "Condition";

    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.AiFlow;

    public AiConditionExpressionList Conditions { get; } = new AiConditionExpressionList();

    /// <summary>
    /// Builds a new list on each read, so adding to it would not persist; this is why TryAddLink
    /// adds to Conditions.
    /// </summary>
    public override List<string> OutgoingLinks => Conditions.Select(condition => condition.Name).ToList();

    public bool ICanAddIncomingLinks => false;

    public bool ICanAddOutgoingLinks => true;

    public string DefaultPortName => "Default";
    /// <summary>
    /// An else expression takes the place of the Default port.
    /// </summary>
    public bool IsPortVisible => !Conditions.Any(condition => condition.IsElse);

    public void AddNewLink(string linkName)
    {
        Conditions.Add(new AiConditionExpression(linkName));
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);

        var links = verifier.Document.Links.Where(link => link.Start == Name);
        foreach (var condition in Conditions.OfType<AiConditionExpression>())
        {
            if (!links.Any(link => link.Condition == condition.Name))
            {
                verifier.AddError(name, condition.Name + " link is not connected to any action");
            }
        }

        if (IsPortVisible)
        {
            if (!links.Any(link => link.Condition == DefaultPortName))
            {
                verifier.AddError(name, DefaultPortName + " link is not connected to any action");
            }
        }
    }

    /// <summary>
    /// Uses the same naming as the switch: "Condition", then "Condition1", "Condition2" and so on.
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

        Conditions.Add(new AiConditionExpression(finalLinkName));
        return true;
    }

    /// <summary>
    /// For conditions A and B plus an else E, the result is each expression's code, the signature,
    /// then "if" for A, "elif" for B and "else" returning 'E'. With only an else, "if True" is
    /// used.
    /// </summary>
    public string CreatePythonCode()
    {
        var sb = new StringBuilder();

        foreach (var link in Conditions.OfType<AiConditionExpression>())
        {
            sb.AppendLine(link.PythonCode);
        }

        var sig = new PythonMethodSignature(this);

        sb.AppendLine(sig.GetSignature());

        var isFirst = true;
        // The else condition is left out of the if/elif chain and handled after it.
        foreach (var condition in Conditions.OfType<AiConditionExpression>().Where(condition => !condition.IsElse))
        {
            var ifClause = isFirst ? "if" : "elif";
            sb.AppendLine($"\t{ifClause} {condition.PythonMethodName}(agent_context, data_context) : ");
            sb.AppendLine($"\t\treturn '{condition.Name}'");
            isFirst = false;
        }

        // Only the first else expression is used.
        var elseCondition = Conditions.OfType<AiConditionExpression>().FirstOrDefault(condition => condition.IsElse);
        if (elseCondition is not null)
        {
            sb.AppendLine(isFirst ? "\tif True : " : "\telse : ");
            sb.AppendLine($"\t\treturn '{elseCondition.Name}'");
        }

        // When nothing matches, '' is returned; no port has that name, so the processor falls back
        // to the Default link.
        sb.AppendLine("\treturn ''");
        return sb.ToString();
    }

    internal override IAiAgentNodeProcessor CreateProcessor(AiProcessContext context, string nodeName)
    {
        return new AiConditionProcessor(context, context.GetNode(nodeName));
    }
}
