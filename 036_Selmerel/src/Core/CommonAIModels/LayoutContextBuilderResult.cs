/*
 * Holds a topic, its description and a description for each field as serializable properties;
 * fields stays null until assigned.
 */
namespace Selmerel.Core.CommonAIModels;

[Serializable]
public class LayoutContextBuilderResult
{
    public string topic { get; set; }
    public string description { get; set; }
    public FieldContextInfo[] fields { get; set; }
}

[Serializable]
public class FieldContextInfo
{
    public string field_name { get; set; }
    public string field_description { get; set; }
}
