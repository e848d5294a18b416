/*
 * Records download paths and finds them again for a given user. Each method opens and disposes its
 * own connection from the host's database info. Inserts stamp the upload time and run generated
 * SQL, and deletes match on the path. The single-item lookup builds a select over every public
 * instance property of DownloadPathInfo. It filters on the exact path and on an access test that
 * combines public access with the uploader's name.
 */
using Selmerel.Core;
using Selmerel.Oql;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Selmerel.Transfer;

public class DownloadPathPersister : DbPersisterWithParams<DownloadPathInfo>
{
    public DownloadPathPersister(IServerComponentHost host) : base(host.DbInfo, true, true, true)
    {
        Host = host;
    }

    private IServerComponentHost Host { get; }

    public void Insert(DownloadPathInfo info)
    {
        // The upload time is taken from local time here, overwriting any value the caller set on
        // the object.
        info.UploadDtTm = DateTime.Now;
        var downloadPath = BuildInsert(info);
        var sql = DbInfo.GenerateSql(downloadPath);

        using var con = Host.DbInfo.CreateAndOpenConnection();
        RunSqlNonQuery(sql, con);
    }

    public IEnumerable<DownloadPathInfo> GetDownloadPathInfos()
    {
        using var con = Host.DbInfo.CreateAndOpenConnection();
        return Query(new PersistableFilterBase(), con);
    }

    public void DeleteDownloadPathInfos(DownloadPathInfo info)
    {
        using var con = Host.DbInfo.CreateAndOpenConnection();
        var sqlDelete = new SqlDelete("DownloadPathInfo");
        // Every row whose DownloadPath equals this path is deleted, and the other fields of info
        // are not consulted.
        sqlDelete.Where.AddBinaryExpression("DownloadPath", info.DownloadPath
            , SqlBinaryOperatorType.Equal);
        var sql = Host.DbInfo.GenerateSql(sqlDelete);
        RunSqlNonQuery(sql, con);
    }

    public DownloadPathInfo GetDownloadPathInfo(string downloadPath, string user)
    {
        var sqlQuery = BuildSelectQuery();
        var downloadPathExp = GetDownloadPathExpression(downloadPath);
        // Both conditions are joined with And, so a row needs the exact path and must also pass
        // the access check built by GetWhereExpression.
        sqlQuery.Where.AddExpression(downloadPathExp, SqlBinaryOperatorType.And);
        sqlQuery.Where.AddExpression(GetWhereExpression(user), SqlBinaryOperatorType.And);
        sqlQuery.From = new SqlFrom("DownloadPathInfo", "DownloadPathInfo");
        using var con = Host.DbInfo.CreateAndOpenConnection();
        var info = RunSqlQuery(sqlQuery, con, null).FirstOrDefault();

        return info;
    }

    private SqlExpression GetWhereExpression(string user)
    {
        var accessPermissionExp = GetAccessPermissionExp();
        var uploadedByExp = GetUploadedByExp(user);
        // Or-ing the two tests lets a row through when it is public or when the given user
        // uploaded it. For example, a non-public entry uploaded by someone else is excluded. The
        // parentheses keep this Or from mixing with the surrounding And.
        var whereExpression = new SqlBinaryOperator(accessPermissionExp, uploadedByExp, SqlBinaryOperatorType.Or);

        return new SqlParantheses(whereExpression);
    }

    private SqlExpression GetUploadedByExp(string user)
    {
        var uploadedByCol = new SqlColumn("UploadedBy");
        var userVal = new SqlConstant(user);

        return new SqlBinaryOperator(uploadedByCol, userVal, SqlBinaryOperatorType.Equal);
    }

    private SqlExpression GetAccessPermissionExp()
    {
        var accessPermissionCol = new SqlColumn("AccessPermission");
        var accessPermissionVal = new SqlConstant(FileAccessPermission.Public);

        return new SqlBinaryOperator(accessPermissionCol, accessPermissionVal, SqlBinaryOperatorType.Equal);
    }

    private SqlExpression GetDownloadPathExpression(string downloadPath)
    {
        var downloadPathCol = new SqlColumn("DownloadPath");
        var downloadPathVal = new SqlConstant(downloadPath);

        var exp = new SqlBinaryOperator(downloadPathCol, downloadPathVal, SqlBinaryOperatorType.Equal);

        return new SqlParantheses(exp);
    }

    private SqlQuery BuildSelectQuery()
    {
        var query = new SqlQuery();
        var properties = GetProperties();

        properties.ForEach(info =>
        {
            // Each public instance property becomes one selected column, so adding a property to
            // DownloadPathInfo adds a column to this query.
            var column = SqlDomBuilder.GetColumn(info);
            query.Select.AddColumn(column);
        });

        return query;
    }

    private PropertyInfo[] GetProperties()
    {
        return typeof(DownloadPathInfo).GetProperties(BindingFlags.Public | BindingFlags.Instance);
    }
}
