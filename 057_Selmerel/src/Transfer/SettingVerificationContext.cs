using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System.Data;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Class containing context information for verifying <see cref="TransferSetting"/>
    /// </summary>
    public class SettingVerificationContext : VerificationContext
    {
        internal IDbConnection Destination;

        internal IDbConnection Source;

        /// <summary>
        /// Instantiates an instance of <see cref="SettingVerificationContext"/>
        /// </summary>
        public SettingVerificationContext()
        {
        }

        internal SettingVerificationContext(TransferSetting setting, IDbConnection source, IDbConnection destination)
        {
            Init(setting, source, destination);
        }

        /// <summary>
        /// Initializes an instance of <see cref="SettingVerificationContext"/> for validating <see cref="TransferSetting"/>
        /// </summary>
        /// <param name="setting">Setting to validate</param>
        public SettingVerificationContext(TransferSetting setting)
        {
            // Both connections stay null when only a setting is given.
            Init(setting, null, null);
        }

        /// <summary>
        /// Gets or sets the setting associated with this context
        /// </summary>
        public TransferSetting Setting { get; set; }

        private void Init(TransferSetting setting, IDbConnection source, IDbConnection destination)
        {
            Source = source;
            Destination = destination;

            Setting = setting;
        }
    }
}
