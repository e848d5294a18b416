/*
 * Carries the settings for starting a process (name, type, info text, repository database and user
 * id) as plain get/set properties with no logic or checks.
 */
using System;
using System.CodeDom;

namespace Selmerel.Core
{
    /// <summary>
    /// For formatters that honour this attribute, DatabaseInfo must also be serializable for a
    /// whole instance to serialize.
    /// </summary>
    [Serializable]
    public class ProcessStartArgs
    {
        public ProcessStartArgs()
        {
        }

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private string _ProcessType;
        public string ProcessType
        {
            get { return _ProcessType; }
            set { _ProcessType = value; }
        }

        private string _ProcessInfo;
        public string ProcessInfo
        {
            get { return _ProcessInfo; }
            set { _ProcessInfo = value; }
        }

        private DatabaseInfo _Repository;
        public DatabaseInfo Repository
        {
            get { return _Repository; }
            set { _Repository = value; }
        }

        private string _UserId;

        public string UserId
        {
            get { return _UserId; }
            set { _UserId = value; }
        }
    }
}
