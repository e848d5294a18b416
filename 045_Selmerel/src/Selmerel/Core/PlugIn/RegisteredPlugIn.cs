/*
 * Describes one plug-in kind by a reference type (an attribute, an interface or a class) and
 * collects the candidate types that match it. A caller sets PlugInClass and PlugInClasses, then
 * passes types one by one to AddType. AddType keeps a type when it carries the attribute,
 * implements the interface, or subclasses the class, depending on what PlugInClass is.
 * PlugInClassName is the part written as an XML attribute; nothing here turns it into PlugInClass.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Selmerel.Core.PlugIn
{
    [Serializable()]
    public class RegisteredPlugIn
    {
        [XmlAttribute]
        public string PlugInClassName { get; set; }
        [XmlIgnore, JsonIgnore]
        public System.Type PlugInClass;
        [XmlIgnore]
        public List<Type> PlugInClasses { get; set; }

        private bool IsInterface
        {
            get { return PlugInClass?.IsInterface == true; }
        }

        private bool IsClass
        {
            get { return PlugInClass?.IsClass == true; }
        }

        /// <summary>
        /// Walks up the base-type chain, so indirect subclasses of Attribute count too; false for a
        /// null PlugInClass or for Attribute itself.
        /// </summary>
        private bool IsAttributePlugIn
        {
            get
            {
                var testType = PlugInClass;
                while (testType != null && testType.BaseType != null)
                {
                    if (testType.BaseType == typeof(Attribute))
                        return true;

                    testType = testType.BaseType;
                }

                return false;
            }
        }

        public void AddType(Type type)
        {
            // PlugInClasses must be set first; a null list throws on the first matching type.
            if (TypeIsThisPlugIn(type))
                PlugInClasses.Add(type);
        }

        private bool TypeIsThisPlugIn(Type type)
        {
            // The checks are or-ed, and an attribute type is also a class, so for an attribute
            // plug-in a type matches by carrying the attribute or by deriving from it.
            return (IsAttributePlugIn && TypeContainsAttribute(type, PlugInClass)) ||
                (IsInterface && TypeImplementsInterface(type, PlugInClass)) ||
                (IsClass && TypeDerivesFromBaseType(type, PlugInClass));
        }

        private bool TypeDerivesFromBaseType(Type type, Type plugInType)
        {
            return type.IsSubclassOf(plugInType);
        }

        private bool TypeImplementsInterface(Type type, Type plugInType)
        {
            // Matches by the interface's simple Name only, so any interface with that name, from
            // any namespace, counts.
            return type.GetInterface(plugInType.Name) != null;
        }

        private bool TypeContainsAttribute(Type type, Type attributeType)
        {
            // inherit is false, so only attributes declared on the type itself count, not those on
            // its base classes.
            var attributes = type.GetCustomAttributes(attributeType, false);
            if(attributes != null && attributes.Length > 0)
                return true;

            return false;
        }
    }
}
