using System;

namespace Selmerel.IDE
{
    /// <summary>
    /// Compare LastSerializedTime with the last change to decide whether Serialize must run again.
    /// </summary>
    public interface ISupportsSerialization
    {
        /// <summary>
        /// Set or get the instance's serialized state based on the underlying schema object of the module
        /// e.g a Model instance's serialization state stores the Model schema
        /// </summary>
        string SerializedInstance { get; set; }

        /// <summary>
        /// Set or get the instance's serialization time state, used to determine if instance needs to be re-serialized or not
        /// </summary>
        DateTime LastSerializedTime { get; set; }


        /// <summary>
        /// Serializes the schema object instance based on the schema object of the instance (e.g a mapping schema for MappingDefinitionDocument)
        /// </summary>
        /// <returns>Serialized schema object</returns>
        string Serialize();
    }
}
