/*
 * Turns a primary key into an SQL WHERE with one equality test per primary-key element. The result
 * is either a SqlWhere object or SQL text rendered by the database's code generator.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Persistence;

public class BaseSqlBuilder
{
    public static SqlWhere GetPrimaryKeyWhereDom(CPPrimaryKey pk)
    {
        var where = new SqlWhere();
        foreach (CPMetaElement element in pk.Meta.Elements.Cast<CPMetaElement>().Where(element => element.IsPrimaryKey))
        {
            // The first key element without a value stops the build with a localized
            // CPPersistenceException naming that element.
            if (pk.GetValue(element.Name) == null)
                throw new CPPersistenceException(string.Format(Localizable.Messages.NoValueProvidedForPrimaryKeyFieldP0.Text, element.Name));
            where.AddBinaryExpression(element.ColumnName, pk.GetValue(element.Name), SqlBinaryOperatorType.Equal);
        }

        return where;
    }

    public static string GetPrimaryKeyWhere(CPPrimaryKey pk, DatabaseInfo dbInfo)
    {
        return dbInfo.CreateSqlCodeGenerator(GetPrimaryKeyWhereDom(pk)).GenerateSql();
    }
}
