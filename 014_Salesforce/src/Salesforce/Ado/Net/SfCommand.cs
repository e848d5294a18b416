using System;
using System.Data;
using System.Data.Common;
using static Selmerel.Localization.Localizable;
using SfRowStatus = Salesforce.Ado.Net.SalesforceRestV1.SfRowStatus;

namespace Salesforce.Ado.Net;

/// <summary>
/// salesforce command
/// </summary>
public class SfCommand : DbCommand
{
    /// <summary>
    /// Set by Cancel; this class only sets it.
    /// </summary>
    internal bool Cancelled;

    /// <summary>
    /// query commandText
    /// </summary>
    public override string CommandText { get; set; }
    /// <summary>
    /// command timeout
    /// </summary>
    public override int CommandTimeout { get; set; }

    /// <summary>
    /// command type
    /// </summary>
    public override CommandType CommandType { get; set; }

    protected override DbConnection DbConnection { get; set; }

    protected override DbTransaction DbTransaction { get; set; }
    /// <summary>
    /// 是否是所见的设计器
    /// </summary>
    public override bool DesignTimeVisible
    {
        get { return false; }
        set { }
    }

    /// <summary>
    /// 批量绑定数
    /// </summary>
    public int ArrayBindCount { get; set; }

    /// <summary>
    /// 获取批量数据状态
    /// </summary>
    public SfRowStatus[] ArrayBindStatus { get; } = Array.Empty<SfRowStatus>();

    /// <summary>
    /// 更新操作
    /// </summary>
    public override UpdateRowSource UpdatedRowSource { get; set; }

    protected override DbParameterCollection DbParameterCollection { get; } = new SfParameterCollection();

    /// <summary>
    /// 取消
    /// </summary>
    public override void Cancel()
    {
        Cancelled = true;
    }

    /// <summary>
    /// 创建
    /// </summary>
    /// <returns></returns>
    protected override DbParameter CreateDbParameter()
    {
        return new SfParameter();
    }

    /// <summary>
    /// 执行数据填充
    /// </summary>
    /// <param name="behavior"></param>
    /// <returns></returns>
    protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
    {
        // Every command behavior gets the same reader, which runs CommandText against this
        // command's connection.
        return new SfDataReader(Connection as SfConnection, CommandText) { Command = this };
    }

    /// <summary>
    /// DML操作
    /// </summary>
    /// <returns></returns>
    public override int ExecuteNonQuery() {
        // Always throws: only queries are supported, so inserts, updates and deletes are refused.
        throw new SfException(Messages.SalesforceConnectorDoesNotSupportInsertUpdateAndDeleteStatements_YouCanOnlyRunSOQLQueries.Text);
    }

    /// <summary>
    /// 执行SOQL并获取首行首列数据
    /// </summary>
    /// <returns></returns>
    public override object ExecuteScalar()
    {
        // Returns the first column of the first row, or null when there are no rows or no columns;
        // the reader is disposed either way.
        using (var reader = ExecuteReader())
            return reader.Read() && reader.FieldCount > 0 ? reader[0] : null;
    }

    /// <summary>
    /// 预处理
    /// </summary>
    public override void Prepare()
    { 
    }
}
