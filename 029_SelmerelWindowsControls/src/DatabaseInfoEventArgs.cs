using System;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public class DatabaseInfoEventArgs : EventArgs
    {
        /// <summary>
        /// Args created with the parameterless constructor count as valid.
        /// </summary>
        public bool IsDatabaseInfoValid = true;
        public DatabaseInfo DataBaseInfo;

        public DatabaseInfoEventArgs() { }
        public DatabaseInfoEventArgs(bool isValid) { IsDatabaseInfoValid = isValid; }
    }

    public class DataProviderTypeEventArgs : EventArgs
    {
        public DataProviderType CurrentDataProviderType;

        // Constructors
        public DataProviderTypeEventArgs() { }
        public DataProviderTypeEventArgs(DataProviderType currentType) { CurrentDataProviderType = currentType; }
    }
}
