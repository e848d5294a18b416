/*
 * Describes a call by type and method name, with named and typed parameter values.
 */
namespace Selmerel.Transfer.AiAgent
{
    public class AiParameter
    {
        public AiParameter(string name, string type, object value)
        {
            Name = name;
            Type = type;
            Value = value;
        }

        public string Name { get; set; }
        public string Type { get; set; }
        public object Value { get; set; }
    }

    public class AiRequestPacket: IAiRequestPacket
    {
        public Guid ClientId { get; set; }
        public Guid RequestId { get; set; }
        public string TypeName { get; set; }
        public string MethodName { get; set; }
        /// <summary>
        /// This has no initializer, so it stays null until a caller assigns a list.
        /// </summary>
        public List<AiParameter> Parameters { get; set; }
    }
}
