namespace Selmerel.Core;

/// <inheritdoc />
[Serializable]
public class DbTypeSpec : IDbTypeSpec
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DbTypeSpec"/> class.
    /// </summary>
    public DbTypeSpec()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DbTypeSpec"/> class with specific values from another instance.
    /// </summary>
    /// <param name="other">The type specification to be used to initialize the new instance.</param>
    public DbTypeSpec(IDbTypeSpec other)
    {
        // CoreDbType is not copied from the other instance. It keeps its default value.
        DatabaseTypeName = other.DatabaseTypeName;
        DataType = other.DataType;
        DecimalLength = other.DecimalLength;
        Length = other.Length;
    }

    /// <inheritdoc />
    public string DatabaseTypeName { get; set; }

    /// <inheritdoc />
    public DataType DataType { get; set; }

    /// <inheritdoc />
    public int DecimalLength { get; set; }

    /// <inheritdoc />
    public long Length { get; set; }

    /// <inheritdoc />
    public CoreDbType CoreDbType { get; set; }
}
