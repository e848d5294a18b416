/*
 * Configures Vertica access. A connection string builder copies DatabaseInfo fields onto the
 * Vertica client builder with fixed pooling settings. A type list links Vertica type names to
 * CoreDbType values and VerticaType codes. The driver class hands that list and the Vertica
 * factory to its base, and its overrides return the Vertica provider and connection string
 * builder.
 */
using System;
using System.Data.Odbc;
using System.Security.Cryptography;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Database.Drivers;
using Selmerel.Packaging;
using Vertica.Data.VerticaClient;


namespace Selmerel.Database2
{
    public class VerticaConnectionStringBuilder : ConnectionStringBuilder
    {
        protected override string BuildString(DatabaseInfo dbInfo)
        {
            var builder = new Vertica.Data.VerticaClient.VerticaConnectionStringBuilder();

            // Null server, database, user and password are skipped, so the Vertica builder keeps
            // its own defaults for them.
            if (dbInfo.Server != null)
            {
                builder.Host = dbInfo.Server;
            }

            // Port is copied unconditionally, with no null or zero check.
            builder.Port = dbInfo.Port;

            if (dbInfo.Database != null)
            {
                builder.Database = dbInfo.Database;
            }

            if (dbInfo.User != null)
            {
                builder.User = dbInfo.User;
            }

            if (dbInfo.Password != null)
            {
                builder.Password = dbInfo.Password;
            }

            // Every connection string built here turns pooling on with a pool of 1 to 100
            // connections.
            builder.Pooling = true;
            builder.MinPoolSize = 1;
            builder.MaxPoolSize = 100;
            // Convert.ToInt32 throws OverflowException for a timeout outside the Int32 range.
            builder.ConnectionTimeout = System.Convert.ToInt32(dbInfo.ConnectionTimeOut);

            return builder.ConnectionString;
        }
    }
    /// <summary>
    /// Each Add row links a type name with a CoreDbType and a VerticaType value.
    /// </summary>
    public class VerticaDataTypes : DbDataTypeList
    {
		public VerticaDataTypes()
			: base()
		{
            // All type names from 
            // http://my.vertica.com/docs/7.0.x/HTML/Content/Authoring/ConnectingToHPVertica/DotNet/DataReading/DataTypeMapping.htm

            // uuids, binary types
            Add("Uuid",             CoreDbType.Guid,           VerticaType.Uuid);
            Add("long varbinary",   CoreDbType.Binary,         VerticaType.LongVarBinary);
            Add("varbinary",        CoreDbType.Binary,         VerticaType.VarBinary);
            // Fixed-length binary maps to CoreDbType.Char, unlike the two variable-length binary
            // names above, which map to Binary.
            Add("binary",           CoreDbType.Char, VerticaType.Binary);

			// decimal floating-point types
			Add("Numeric", CoreDbType.Decimal, VerticaType.Numeric);
			Add("Decimal", CoreDbType.Decimal, VerticaType.Decimal);
			// Number and Money share VerticaType.Decimal with Decimal itself; only Numeric uses
			// VerticaType.Numeric.
			Add("Number", CoreDbType.Decimal, VerticaType.Decimal);
			Add("Money", CoreDbType.Decimal, VerticaType.Decimal);

            // string types
            Add("char",         CoreDbType.NChar, VerticaType.VarChar); // Mapped to VarChar in Vertica driver implementation
			// varchar gets the LongVarChar client type, the same as long varchar.
			Add("varchar",      CoreDbType.NVarChar,            VerticaType.LongVarChar);
			Add("long varchar", CoreDbType.NVarChar,            VerticaType.LongVarChar);
			
			// boolean
			Add("boolean",      CoreDbType.Boolean,     VerticaType.Bit);

            // DateTime
            Add("timestamp",    CoreDbType.DateTime,     VerticaType.Timestamp);
            Add("date",         CoreDbType.Date,         VerticaType.Date);
            Add("time",         CoreDbType.Time,         VerticaType.Time);
            Add("timetz",       CoreDbType.DateTimeOffset, VerticaType.TimeWithTimeZone);
            // Every interval name maps to CoreDbType.Time, whatever its unit.
            Add("interval year",        CoreDbType.Time, VerticaType.IntervalYear);
            Add("interval month",       CoreDbType.Time, VerticaType.IntervalMonth);
			Add("interval hour",        CoreDbType.Time, VerticaType.IntervalHour);
            Add("interval minute",      CoreDbType.Time, VerticaType.IntervalMinute);
            Add("interval second",      CoreDbType.Time, VerticaType.IntervalSecond);
            Add("interval year to month", CoreDbType.Time, VerticaType.IntervalYearToMonth);
			Add("interval day to hour", CoreDbType.Time, VerticaType.IntervalDayToHour);
			Add("interval day to minute", CoreDbType.Time, VerticaType.IntervalDayToMinute);
            Add("interval day to second", CoreDbType.Time, VerticaType.IntervalDay2Second);
            // A bare interval is given the same VerticaType as interval day to second.
            Add("interval", CoreDbType.Time, VerticaType.IntervalDay2Second);
            Add("interval hour to minute", CoreDbType.Time, VerticaType.IntervalHourToMinute);
            Add("interval hour to second", CoreDbType.Time, VerticaType.IntervalHourToSecond);
            Add("interval minute to second", CoreDbType.Time, VerticaType.IntervalMinuteToSecond);

			// Timestamps with intervals
			Add("timestamptz",  CoreDbType.DateTimeOffset,   VerticaType.TimeWithTimeZone);

            // Floating point
            Add("double precision", CoreDbType.Double,   VerticaType.Double);
            Add("float",            CoreDbType.Double,   VerticaType.Double);

            // Integers
            Add("int",              CoreDbType.Int32,    VerticaType.Int32);            
		}
    }
    /// <summary>
	/// Represents a Vertica database driver.
	/// </summary>
	[DbProvider("Vertica", DataProviderType.Vertica, "Vertica", IsSupportedInLinux = false)]
	public class VerticaDbProviderDriver : DbProviderDriverBase
	{
        /// <summary>
        /// The type list and factory are fixed at construction; the class attribute marks this
        /// driver as not supported on Linux.
        /// </summary>
        public VerticaDbProviderDriver()
            : base(new VerticaDataTypes(), VerticaObjectFactory.Instance)
        {
        }
       
        #region DbDriver methods

        /// <summary>
        /// Creates an instance of an DbProvider.
        /// </summary>
        /// <returns>DB provider.</returns>
        protected override IDbProvider CreateProviderImp()
        {
	        return new VerticaDbProvider(this);
        }

		protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
		{
            return new VerticaConnectionStringBuilder();
		}

        #endregion
    }
}
