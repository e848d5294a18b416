/*
 * Describes a field by name, data type given as text, required flag and description.
 */
namespace Selmerel.DataContracts
{
    public class FieldDescriptor
    {
        public string Name { get; set; }
        public string DataType { get; set; }
        public bool IsRequired { get; set; }
        public string Description { get; set; }
    }
}
