/*
 * Holds an entity name and a field name, both starting as empty strings.
 */
namespace DataModelDesigner.Implementation
{
    internal class UnmappedField
    {
        public string EntityName { get; set; } = string.Empty;
        public string FieldName { get; set; } = string.Empty;
    }
}
