/*
 * Base attribute holding an optional column name, extended by the column and filter attributes;
 * the filter attribute adds a FilterOperator.
 */
using System;

namespace Selmerel.Core;

[AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class PersistableColumnAttriuteBase : System.Attribute
{
    #region IDalColumn Members

    public String ColumnName { get; set; }

    #endregion
}

/// <summary>  
/// Class: PersistableFilterColumnAttribute  
/// For persistent filter. Only for properties really.  
/// </summary>  
public class PersistableFilterColumnAttribute : PersistableColumnAttriuteBase
{
    #region Public Properties
    public FilterOperator Operator { get; set; }

    /// <summary>
    /// Shared instance with no column name and the default operator.
    /// </summary>
    public static readonly PersistableFilterColumnAttribute Null =
        new PersistableFilterColumnAttribute();

    #endregion
}
