/*
 * Describes a named, typed command parameter that serves as a value in the tree, built either from
 * a reflected property or from a plain name.
 */
using System.Reflection;

namespace Selmerel.Core;

[Serializable]
public class SqlCommandParameter : SqlExpression
{
    public string Name;

    public Type Type;

    public SqlCommandParameter() { }

    public SqlCommandParameter(PropertyInfo propInfo, string prefix = null)
    {
        // A non-blank prefix is joined with an underscore: prefix Order and property Id give
        // Order_Id.
        Name     = string.IsNullOrWhiteSpace(prefix) ? propInfo.Name : prefix + "_" + propInfo.Name;
        Type     = propInfo.PropertyType;
        Property = propInfo;
    }

    public SqlCommandParameter(string name, Type type = null) : base()
    {
        Name = name;
        Type = type ?? typeof(string);
    }

    public PropertyInfo Property { get; }

    internal override void Accept(SqlVisitorBase visitor)
    {
        visitor.Parameter(this);
    }
}
