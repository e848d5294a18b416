/*
 * Named template parameter whose data type defaults to "string"; it is marked obsolete.
 */
using System;
using Selmerel.Core;
[Obsolete("Use Selmerel.Transfer.AiAgent.AiTemplateElement instead")]
public class AiTemplateParameter : NamedBase
{
    public string DataType { get; set; } = "string";
}
