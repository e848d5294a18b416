/*
 * DimensionTableInfo has no members; GetFieldRoles ignores its receiver and returns every
 * DataModelFieldRole value.
 */
using System;

namespace Selmerel.Transfer
{
    public class DimensionTableInfo
    {
    }

    public static class DataModelFieldRoleExtensions
    {
        public static DataModelFieldRole[] GetFieldRoles(this DataModelFieldRole enumType)
        {
            return Enum.GetValues<DataModelFieldRole>();
        }
    }
}
