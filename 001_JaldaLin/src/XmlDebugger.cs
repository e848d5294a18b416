/*
 * Generates C# source for XML wrapper classes by reflecting over a fixed list of types. For each
 * type, ProcessEntity collects its public properties that lack XmlIgnore, recording the name, the
 * type name and any XmlAttribute name. GenerateEntityCode turns that description into an
 * Xml_<Type> class with matching properties, plus From and To methods that copy every property
 * each way. Run writes each result to its own file.
 */
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;

namespace JaldaLin;

/// <summary>
/// Reflected description of one property: its C# name, its XML attribute name or null, and the
/// short name of its type.
/// </summary>
public class SelmerelXmlProperty
{
    public string Name { get; set; }
    public string XmlName { get; set; }
    public string Type { get; set; }
}

public class SelmerelXmlEntity
{
    public string Name { get; set; }
    public List<SelmerelXmlProperty> Properties { get; set; }
}

public class XmlDebugger
{
    public XmlDebugger()
    {
    }

    private string? GetXmlName(PropertyInfo pi)
    {
        // Takes the name from the first XmlAttribute on the property, inherited ones included, or
        // returns null when there is none.
        return pi.GetCustomAttributes(typeof(XmlAttributeAttribute), true)
            .Select(attribute => attribute as XmlAttributeAttribute)
            .Select(xa => xa.AttributeName)
            .FirstOrDefault();
    }
    private SelmerelXmlProperty? ProcessPropertyInfo(PropertyInfo pi)
    {
        if (Attribute.IsDefined(pi, typeof(XmlIgnoreAttribute)))
        {
            return null;
        }

        return new SelmerelXmlProperty()
        {
            Name = pi.Name,
            XmlName = GetXmlName(pi),
            Type = pi.PropertyType.Name,
        };
    }

    public SelmerelXmlEntity? ProcessEntity(Type type)
    {
        try
        {
            SelmerelXmlEntity ret = new SelmerelXmlEntity()
            {
                Name = type.Name,
                Properties = new List<SelmerelXmlProperty>()
            };
            // GetProperties() with no flags returns public properties, both instance and static.
            foreach (PropertyInfo pi in type.GetProperties())
            {
                var selmerelProperty = ProcessPropertyInfo(pi);
                if (selmerelProperty != null)
                {
                    ret.Properties.Add(selmerelProperty);
                }
            }
            return ret;
        }
        catch (Exception)
        {
            Debugger.Break();
            return null;
        }
    }

    private string GenerateEntityCode(SelmerelXmlEntity entity)
    {
        StringBuilder sb = new StringBuilder();
        foreach (var property in entity.Properties)
        {
            if(property.XmlName != null)
            {
                // Example: a property Hue of type int with [XmlAttribute("h")] emits
                // [XmlAttribute("h")] and then "public Int32 Hue { get; set; }", since Type holds
                // PropertyType.Name. The generated "using System" makes Int32 resolve.
                sb.AppendLine($"        [XmlAttribute(\"{property.XmlName}\")]");
            }
            sb.AppendLine($"        public {property.Type} {property.Name} {{ get; set; }}");
            sb.AppendLine();
        }

        var fromBuilder = new StringBuilder();
        fromBuilder.AppendLine(
        $@"        public static Xml_{entity.Name} From({entity.Name} from)
        {{
            var result = new Xml_{entity.Name}();
");
        foreach (var property in entity.Properties)
        {
            // From copies each property from the source object, and To below copies them back into
            // a new instance of the original type.
            fromBuilder.AppendLine($"            result.{property.Name} = from.{property.Name};");
        }
        // The closing quotes of this raw literal sit at column zero, so its leading spaces are
        // kept in the generated code.
        fromBuilder.AppendLine(
"""
            return result;
        }
""");

        StringBuilder toBuilder = new StringBuilder();
        toBuilder.AppendLine(
        $@"        public {entity.Name} To()
        {{
            var result = new {entity.Name}();
");
        foreach (SelmerelXmlProperty property in entity.Properties)
        {
            toBuilder.AppendLine($"            result.{property.Name} = this.{property.Name};");
        }
        toBuilder.AppendLine(
"""
            return result;
        }
""");

        StringBuilder sb1 = new StringBuilder();
        sb1.AppendLine($@"using System;
using System.Xml.Serialization;

namespace JaldaLin
{{
    public class Xml_{entity.Name}
    {{
{sb}

{fromBuilder}

{toBuilder}
    }}
}}");
        return sb1.ToString();
    }

    public void Run()
    {
        try
        {
            var entities = new Type[]
            {
                typeof(SceneProgram),
                typeof(Target),
                typeof(LastProgramEntity),
                typeof(ColorEntity),
                typeof(ProgramPage),
                typeof(ProgramEntity),
                typeof(Layer),
                typeof(LightEntity),
                typeof(TargetMap)
            };
            // The try wraps the whole loop, so an exception stops the remaining types from being
            // written.
            foreach (Type t in entities)
            {
                var ase = ProcessEntity(t);
                var ec = GenerateEntityCode(ase);
                // Each file path is built from the type name plus "_converted".
                File.WriteAllText(SelmerelFileTools.GenerateXmlClassFilePath($"{t.GetTypeInfo().Name}_converted"), ec);
            }
            Console.WriteLine("Done");
        }
        catch (Exception)
        {
            Debugger.Break();
        }
    }
}
