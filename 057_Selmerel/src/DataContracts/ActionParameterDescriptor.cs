/*
 * Describes one parameter of an action template; its type and default value are held as strings,
 * and a flag marks it as required.
 */
namespace Selmerel.DataContracts
{
    public class ActionParameterDescriptor
    {
        public string? ParameterName { get; set; }
        public string? ActionTemplateName { get; set; }
        public string? Description { get; set; }
        public string? Type { get; set; }
        public bool IsRequired { get; set; }
        public string? DefaultValue { get; set; }
    }
}
