/*
 * Describes one database data type: its name, the core and provider types it maps to, and the
 * length, decimal and null rules that apply to it. The name is kept upper-cased. The bulk insert
 * type is either assigned or derived from the name each time it is read. A copy constructor
 * duplicates every member.
 */
using System;
using Newtonsoft.Json;
using System.Xml.Serialization;


namespace Selmerel.Core
{
    [Serializable]
    public class DbDataType
    {
        #region Fields
        private string _Name;
        private BulkInsertDataType _BulkInsertDataType;

        #endregion

        #region Constructors

        public DbDataType()
        {
        }

        /// <summary>
        /// other must not be null. BulkInsertDataType is read through its getter, so a value
        /// derived from the source's name is stored in the copy as an assigned value.
        /// </summary>
        public DbDataType(DbDataType other)
        {
            Name = other.Name;
            DataType = other.DataType;
            SystemType = other.SystemType;
            IsSupported = other.IsSupported;
            IsLengthAllowed = other.IsLengthAllowed;
            IsLengthRequired = other.IsLengthRequired;
            MinLength = other.MinLength;
            MaxLength = other.MaxLength;
            IsDecimalAllowed = other.IsDecimalAllowed;
            MinDecLength = other.MinDecLength;
            MaxDecLength = other.MaxDecLength;
            IsNullAllowed = other.IsNullAllowed;
            CoreDbType = other.CoreDbType;
            BulkInsertDataType = other.BulkInsertDataType;
            ProviderEnumName = other.ProviderEnumName;
            ProviderEnumValue = other.ProviderEnumValue;
            IsDefaultForCoreDataType = other.IsDefaultForCoreDataType;
            CheckDataLength = other.CheckDataLength;
            IsTimestamp = other.IsTimestamp;
            SupportsDefaultLength = other.SupportsDefaultLength;
        }

        #endregion

        #region Public Properties

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                // Null and empty stay as given, which avoids calling ToUpper on null; any other
                // name is upper-cased, so 'varchar' is stored as 'VARCHAR'.
                _Name = string.IsNullOrEmpty(value) ? value : value.ToUpper();
            }
        }

        /// <summary>
        /// Left out of XML and JSON serialization, so it is not restored when an instance is
        /// deserialized.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public Type SystemType;
        public DataType DataType;
        public bool IsSupported;
        public bool IsLengthAllowed;
        public bool IsLengthRequired;
        public int MinLength;
        public int MaxLength;
        public bool IsDecimalAllowed;
        public int MinDecLength;
        public int MaxDecLength;
        public bool IsNullAllowed;
        public CoreDbType CoreDbType;

        public BulkInsertDataType BulkInsertDataType
        {
            // While the stored value is UNKNOWN, the type is parsed from the upper-cased Name on
            // every read, so Name must be set then. The derived value is not cached, and it falls
            // back to UNKNOWN when EnumProcessor.TryParse fails.
            get
            {
                // If _BulkInsertDataType has been manually set then return its value
                if (_BulkInsertDataType != BulkInsertDataType.UNKNOWN)
                {
                    return _BulkInsertDataType;
                }

                // Otherwise try to derive from Name property
                if (!EnumProcessor.TryParse<BulkInsertDataType>(Name.ToUpper(), out var parsedValue))
                {
                    return BulkInsertDataType.UNKNOWN;
                }

                return parsedValue;
            }
            set => _BulkInsertDataType = value;
        }
        public string ProviderEnumName;
        public int ProviderEnumValue;
        public bool IsDefaultForCoreDataType;
        public bool CheckDataLength;
        public bool IsTimestamp;
        public bool SupportsDefaultLength; 
        #endregion

        #region Public Methods

        public override string ToString()
        {
            return Name;
        }


        #endregion
    }
}
