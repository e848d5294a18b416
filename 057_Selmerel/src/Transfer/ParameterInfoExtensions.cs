/*
 * Builds a dotted name for a parameter: its Name when there is no property info, otherwise its
 * parent property names joined root first.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

internal static class ParameterInfoExtensions
{
    public static string GetPath(this ParameterInfoBase parameterInfo)
    {
        if (parameterInfo.PropertyInfo == null)
        {
            return parameterInfo.Name;
        }

        return GetPropertyPathRecursive(parameterInfo.PropertyInfo);
    }

    private static string GetPropertyPathRecursive(ParameterPropertyInfo propertyInfo)
    {
        var parent = propertyInfo.GetParentInfo();

        if (parent != null)
        {
            string parentName = GetPropertyPathRecursive(parent);
            string childName  = GetParameterName(propertyInfo);

            return parentName + "." + childName;
        }

        return GetParameterName(propertyInfo);
    }

    /// <summary>
    /// Uses the linked parameter's name reduced by GetLastNode('.'), trimmed and stripped of
    /// spaces. The property's own name is used only when no parameter is linked, because the
    /// null-conditional chain then yields null.
    /// </summary>
    private static string GetParameterName(ParameterPropertyInfo propInfo)
    {
        var name = propInfo.ParameterInfo?.Name
            .GetLastNode('.')
            .Trim()
            .RemoveChars(' ');

        return name ?? propInfo.Name;
    }
}
