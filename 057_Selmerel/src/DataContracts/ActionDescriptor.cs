/*
 * Names an action and its template, with an optional description.
 */
namespace Selmerel.DataContracts
{
    public class ActionDescriptor
    {
        public string? TemplateName { get; set; }
        public string? ActionName { get; set; }
        public string? Description { get; set; }
    }
}
