using Selmerel.Core;
using System;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Describes a domain to be used with fields in DM models.
    /// </summary>
    public class Domain : NamedBase, IHasUniqueId, IHasDbType
    {
        /// <summary>
        /// Gets or sets whether the domain is built-in.
        /// </summary>
        public bool IsBuiltIn { get; set; }

        /// <inheritdoc/>
        public DataType DataType { get; set; }

        /// <inheritdoc/>
        public CoreDbType CoreDbType { get; set; }

        /// <inheritdoc/>
        public DataProviderType DbProviderType { get; set; }

        /// <inheritdoc/>
        public long Length { get; set; }

        /// <inheritdoc/>
        public int DecimalLength { get; set; }

        /// <inheritdoc/>
        public string Comment { get; set; }

        /// <summary>
        /// Gets or sets the domain's SCD field type.
        /// </summary>
        public ScdFieldType ScdFieldType { get; set; }

        /// <summary>
        /// Gets or sets the domain's SCD fact field type.
        /// </summary>
        public FactFieldType FactFieldType { get; set; }

        /// <summary>
        /// Gets or sets the name of the database data type.
        /// </summary>
        public string DbDataTypeName { get; set; }

        /// <summary>
        /// Indicates whether the domain allows null values.
        /// </summary>
        public bool AllowsNull { get; set; }

        /// <summary>
        /// Sets the default expression to be used to generate
        /// names for elements based on this domain.
        /// </summary>
        public string DefaultElementNameExpression { get; set; }

        /// <summary>
        /// Sets the default expression to be used to generate
        /// names for columns based on this domain.
        /// </summary>
        public string DefaultColumnNameExpression { get; set; }

        /// <inheritdoc/>
        public Guid UniqueId { get; set; } = Guid.NewGuid();

        /// <inheritdoc/>
        public string ActiveValue { get; set; }

        /// <inheritdoc/>
        public string InactiveValue { get; set; }

        /// <summary>
        /// Creates an instance of <see cref="Domain"/>.
        /// </summary>
        public Domain()
        {
        }
    }

    /// <summary>
    /// Represents a list of <see cref="Domain"/>s.
    /// </summary>
    public class DomainList : NamedObjectList<Domain>
    {
        /// <summary>
        /// Creates an instance of <see cref="DomainList"/>.
        /// </summary>
        public DomainList()
        {
        }
    }
}
