using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace JaldaLin
{
    /// <summary>
    /// Copies the properties that a backup stores: every public property with a getter and a
    /// public setter that is not marked XmlIgnore, as the Xml_ classes of XmlDebugger do.
    /// </summary>
    public static class XmlEntityCopy
    {
        public static TTo Copy<TFrom, TTo>(TFrom from, TTo to) where TTo : TFrom
        {
            var properties = typeof(TFrom).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0)
                .Where(p => !System.Attribute.IsDefined(p, typeof(XmlIgnoreAttribute)));

            foreach (var property in properties)
            {
                property.SetValue(to, property.GetValue(from));
            }

            return to;
        }
    }
}
