/*
 * Reflection helpers that read persistence attributes from a type to get its table name, its
 * primary-key property names and its column names. The table name comes from
 * PersistableTableAttribute when present. A property counts as a key when its first
 * PersistableColumnAttribute reports IsPrimaryKey.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Selmerel.Core;

namespace Selmerel.DataContracts;

public static class PersistableTableBaseExtensionMethods
{
    public static string GetTableName<T>()
        where T : class
    {
        var attribute = typeof(T).GetCustomAttribute<PersistableTableAttribute>();

        // Falls back to the type name when the attribute or its TableName is null, so a class Foo
        // without the attribute maps to table "Foo".
        var retVal = attribute?.TableName ?? typeof(T).Name;
        return retVal;
    }

    public static string GetTableName(this Type t)
    {
        var attribute = t.GetCustomAttribute<PersistableTableAttribute>();

        var retVal = attribute?.TableName ?? t.Name;
        return retVal;
    }

    /// <summary>
    /// Checks the public properties; gives an empty array when none is a key.
    /// </summary>
    public static string[] GetPrimaryKeyColumns<T>()
        where T : class
    {
        var properties = typeof(T).GetProperties();
        var arr = (from p in properties where IsPrimaryKey(p) select p.Name).ToArray();
        return arr;
    }

    /// <summary>
    /// Every public property is listed unless it is marked PersistableColumnIgnore, even one with
    /// no PersistableColumn attribute. So RoleUserWithPermission's Status, IsActive, Role and
    /// ResourcePermissionsID are listed too.
    /// </summary>
    public static IEnumerable<string> GetTableColumns<T>(bool includePrimaryKey)
        where T : class
    {
        var properties = typeof(T).GetProperties();
        var arr = new List<string>();
        foreach (var p in properties)
        {
            var attributes = p.GetCustomAttribute<PersistableColumnIgnoreAttribute>();
            if (attributes != null)
                continue;
            if (!includePrimaryKey && IsPrimaryKey(p))
                continue;
            arr.Add(p.Name);
        }

        return arr;
    }

    private static bool IsPrimaryKey(PropertyInfo propertyInfo)
    {
        var attributes = propertyInfo.GetCustomAttributes(typeof(PersistableColumnAttribute)).FirstOrDefault() as PersistableColumnAttribute;
        if (attributes != null)
            return attributes.IsPrimaryKey;
        return false;
    }
}
