/*
 * Describes functions for localized display. It has a list type read from an embedded XML
 * resource, and each entry holds a display name, return type, owning class, description, category
 * and parameter descriptions. Properties marked with XmlElement map to element names that differ
 * from the property names.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Selmerel.Localization
{
    public class LocFunctions : LocList<FunctionDesc> 
    {
        /// <summary>
        /// Passes a fixed resource name, a label and its own type to the inherited loader, then
        /// casts the returned object back to LocFunctions.
        /// </summary>
        public static LocFunctions LoadFromResource()
        {
            return (LocFunctions)LoadFromResource("Selmerel.Localization.Functions.functions.xml",
                "Function Description", typeof(LocFunctions));
        }
    }

    public class FunctionDesc : LocNamedBase
    {
        public string FunctionDisplayName { get; set; }

        [XmlElement("ReturnType_NoLoc")]
        public string ReturnType { get; set; }

        [XmlElement("Class_NoLoc")]
        public string Class { get; set; }
        
        public string Description { get; set; }

        public string Returns { get; set; }
        
        public string Category {get; set;}
        /// <summary>
        /// The readonly field fixes the list instance; only its contents can change.
        /// </summary>
        public readonly List<FunctionParamDesc> Parameters = new List<FunctionParamDesc>();
    }

    public class FunctionParamDesc
    {
        [XmlElement("NativeName_NoLoc")]
        public string NativeName { get; set; }

        [XmlElement("Name_NoLoc")]
        public string Name { get; set; }

        [XmlElement("DataType_NoLoc")]
        public string DataType { get; set; }

        public string Description { get; set; }

        [XmlElement("TypeName_NoLoc")]
        public string TypeName { get; set; }
    }
}
