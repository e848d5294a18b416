/*
 * Persistable record and filter types for the licensing tables: organizations with optional client
 * counts, serial numbers tied to an organization, a log of client licence activity, and
 * registrations. Each filter class names its table and maps its properties to equality or range
 * conditions on that table's columns. Registration builds on LicenseOperation and is keyed by
 * serial number. When created with a context, it records the executing assembly's name and
 * version, and it stores the whole License object in one XML column.
 */
using Selmerel.Core;
using System;

namespace Selmerel.Licensing
{
    [PersistableTable]
    public class Organization
    {
        public Organization()
        {

        }

        /// <summary>
        /// The store fills in this key because it is SystemGenerated, so a new row leaves it unset.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated)]
        public long OrganizationId { get; set; }

        public string OrganizationName { get; set; }

        public int? MaxClients { get; set; }

        public int? UsedClients { get; set; }
    }

    [Serializable]
    [PersistableTable(TableName = "Organization")]
    public class OrganizationFilter : PersistableFilterBase
    {
        [PersistableFilterColumn(ColumnName = "OrganizationName", Operator = FilterOperator.Equal)]
        public string OrganizationName { get; set; }
    }

    [PersistableTable]
    public class LicenseSerial
    {
        public LicenseSerial()
        {
        }

        /// <summary>
        /// The serial number string itself is the primary key, so each serial can be linked to only
        /// one organization.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
        public string SerialNumber { get; set; }

        public long OrganizationId { get; set; }
    }

    [Serializable]
    [PersistableTable(TableName = "LicenseSerial")]
    public class LicenseSerialFilter : PersistableFilterBase
    {
        /// <summary>
        /// OrganizationId is a non-nullable long, so the filter always carries a value, which is 0
        /// when unset.
        /// </summary>
        [PersistableFilterColumn(ColumnName = "OrganizationId", Operator = FilterOperator.Equal)]
        public long OrganizationId { get; set; }
    }

    [PersistableTable]
    public class ClientLicenseActivity
    {
        public ClientLicenseActivity()
        {

        }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated)]
        public long ClientLicenseActivityId { get; set; }

        public long OrganizationId { get; set; }

        public string SerialNumber { get; set; }

        public string ActivityType { get; set; }

        public string MachineName { get; set; }

        /// <summary>
        /// Defaults to local time, not UTC, at the moment the object is constructed.
        /// </summary>
        public DateTime ActivityDate { get; set; } = DateTime.Now;

        public string UserIp { get; set; }
    }

    [Serializable]
    [PersistableTable(TableName = "ClientLicenseActivity")]
    public class ClientLicenseActivityFilter : PersistableFilterBase
    {
        [PersistableFilterColumn(ColumnName = "OrganizationId", Operator = FilterOperator.Equal)]
        public long OrganizationId { get; set; }

        [PersistableFilterColumn(ColumnName = "SerialNumber", Operator = FilterOperator.Equal)]
        public string SerialNumber { get; set; }
    }

    [PersistableTable]
    public class Registration : LicenseOperation
    {
        public Registration()
        {
        }

        public Registration(LicenseContext context)
            : base(context)
        {
            // GetExecutingAssembly returns the assembly that contains this constructor.
            // AssemblyName and AssemblyVersion therefore describe the licensing library, not the
            // calling application.
            var assembly = System.Reflection.Assembly.GetExecutingAssembly().GetName();
            AssemblyName = assembly.Name;
            AssemblyVersion = assembly.Version.ToString();
        }

        public string AssemblyName { get; set; }

        public string AssemblyVersion { get; set; }

        public bool IsValid { get; set; }

        public int? MaxConcurrent { get; set; }

        public DateTime ValidUntil { get; set; }

        public DateTime ActivityDate { get; set; } = DateTime.Now;

        /// <summary>
        /// The override only attaches the primary-key attribute to SerialNumber. Both accessors
        /// pass straight through to LicenseOperation.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
        public override String SerialNumber
        {
            get
            {
                return base.SerialNumber;
            }
            set
            {
                base.SerialNumber = value;
            }
        }

        /// <summary>
        /// The whole License object is serialized as XML into a single column.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public License License { get; set; }

        /// <summary>
        /// Runs the base checks first, then adds an error when SerialNumber is null or empty,
        /// because it is the primary key. The list comes back even when it holds errors, so callers
        /// must inspect it.
        /// </summary>
        public override VerificationMessageList Verify()
        {
            var verify = base.Verify();

            if (String.IsNullOrEmpty(SerialNumber))
            {
                verify.Add("SerialNumberNull", "Serial number was empty", MessageType.Error);
            }

            return verify;
        }
    }
}
