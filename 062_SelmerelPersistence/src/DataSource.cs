/*
 * Describes a persistable database connection target: a DatabaseInfo that is never null, a
 * last-used timestamp, and a display string taken from the database info.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Persistence
{
	[Serializable]
	public class DataSource : PersistableBase
	{

		#region Constructors

		public DataSource()
		{
		}

        public DataSource(DatabaseInfo dbInfo)
        {
            DatabaseInfo = dbInfo;
        }
		#endregion

		#region Properties
        private DatabaseInfo _DatabaseInfo = new DatabaseInfo();

        public DatabaseInfo DatabaseInfo
        {
            get { return _DatabaseInfo; }
            set
            {
                // Assigning null installs a fresh DatabaseInfo, so members such as ToString can
                // dereference it without a check.
                if (value == null)
                {
                    _DatabaseInfo = new DatabaseInfo();
                    return;
                }
                _DatabaseInfo = value;
            }
        }

        public DateTime LastUsed;
		#endregion

		#region Methods

		public override string ToString()
		{
			try
			{
                // An empty DataSource falls back to the table-name detail, and a
                // DbProviderException is shown as its message.
                if (string.IsNullOrEmpty(DatabaseInfo.DataSource))
                {
                    return DatabaseInfo.GetDetailWithTableName();
                }
                return DatabaseInfo.DataSource;
			}
			catch (DbProviderException ex)
			{
				return (ex.Message);
			}
		}
		#endregion
	}
}
