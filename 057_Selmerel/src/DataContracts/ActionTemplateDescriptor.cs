/*
 * Describes an action template by name, category, description and type, all as nullable strings.
 */
namespace Selmerel.DataContracts
{
    public class ActionTemplateDescriptor
    {
        public string? TemplateName { get; set; }
        public string? Category { get; set; }
        public string? TemplateDescription { get; set; }
        public string? TemplateType { get; set; }
    }
}
