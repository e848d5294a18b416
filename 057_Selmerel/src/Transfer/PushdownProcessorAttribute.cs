/*
 * Marks a processor class with the action template name it handles.
 */
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

[AttributeUsage(AttributeTargets.Class)]
internal class PushdownProcessorAttribute(string templateName) : Attribute
{
    public string ActionTemplateName { get; } = templateName;
}
