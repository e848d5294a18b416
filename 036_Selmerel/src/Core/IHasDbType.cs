namespace Selmerel.Core;

public interface IHasDbType
{
    /// <summary>
    /// CoreDbType alone carries no length, so DbDataTypeName and Length supply the precise column
    /// definition.
    /// </summary>
    CoreDbType CoreDbType { get; set; }
    DataType DataType { get; set; }

    /// <summary>
    /// Important when trying to create a table from an existing model.
    /// Database types like SQLite only save the CoreDbType in their metadata. The CoreDbType will only
    /// tell us that the column is of type String, but wont specify a length constraint
    /// If the metadata only contains the CoreDbType, then when we export a database into a new model, 
    /// we will end up with models with string fields, each having a length of 50.
    /// With this option, we can control what type of string (e.g. 'VARCHAR(50)') string we want so that we can tell our InitializeDbMetaData
    /// to construct the fields using a user specified db data type (e.g. 'VARCHAR(255)') rather than default.
    /// 
    /// </summary>
    string DbDataTypeName { get; set; }
    DataProviderType DbProviderType { get; set; }

    /// <summary>
    /// N or S (for Numerics and Strings).
    /// Unfortunately this is reversed for scale
    /// </summary>
    int DecimalLength { get; set; }

    /// <summary>
    /// A long, so lengths beyond int range can be represented.
    /// </summary>
    long Length { get; set; }
}
