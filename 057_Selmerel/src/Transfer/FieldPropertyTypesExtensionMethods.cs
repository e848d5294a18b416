/*
 * Extension helpers that map a field property kind to the field role of the same name, and build
 * the ordered list of field properties shown for a database field. The second list depends on
 * whether the database provider supports sequence objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public static class FieldPropertyTypesExtensionMethods

    {
        /// <summary>
        /// Maps only Input, Output, Lookup, Variable, GeneratedKey, Return and FilePath, each to
        /// the role of the same name. Every other property kind, such as Name or DataType, has no
        /// role and falls through to the exception below.
        /// </summary>
        public static FieldRoles GetFieldRole(this FieldPropertyTypes propertyType)
        {
            switch (propertyType)
            {
                case FieldPropertyTypes.Input:
                    return FieldRoles.Input;
                case FieldPropertyTypes.Output:
                    return FieldRoles.Output;
                case FieldPropertyTypes.Lookup:
                    return FieldRoles.Lookup;
                case FieldPropertyTypes.Variable:
                    return FieldRoles.Variable;
                case FieldPropertyTypes.GeneratedKey:
                    return FieldRoles.GeneratedKey;
                case FieldPropertyTypes.Return:
                    return FieldRoles.Return;
                case FieldPropertyTypes.FilePath:
                    return FieldRoles.FilePath;
            }

            // The message is the literal parameter name, not the value that failed.
            throw new ArgumentException("propertyType");
        }

        /// <summary>
        /// Order matters: the array holds the fixed column properties first, then
        /// SequenceObjectName when supported, and Description always last.
        /// </summary>
        public static FieldPropertyTypes[] GetDbFieldProperties(DatabaseInfo dbInfo)
        {
            var dbFieldProperties = new List<FieldPropertyTypes>();
            dbFieldProperties.AddRange(new[]
                                       {
                                           FieldPropertyTypes.Name,
                                           FieldPropertyTypes.ColumnName,
                                           FieldPropertyTypes.DataType,
                                           FieldPropertyTypes.DbType,
                                           FieldPropertyTypes.Length,
                                           FieldPropertyTypes.Scale,
                                           FieldPropertyTypes.AllowsNull,
                                           FieldPropertyTypes.PrimaryKey,
                                           FieldPropertyTypes.SystemGenerated,
                                       });

            // SequenceObjectName is added only when the provider supports sequence
            // objects, so the list has either 10 or 11 entries.
            if (dbInfo.GetProvider().SupportsSequenceObjects)
            {
                dbFieldProperties.Add(FieldPropertyTypes.SequenceObjectName);
            }

            // Description is appended after the optional entry so that it stays at the end in both
            // cases.
            dbFieldProperties.Add(FieldPropertyTypes.Description);
            return dbFieldProperties.ToArray();
        }
    }

}
