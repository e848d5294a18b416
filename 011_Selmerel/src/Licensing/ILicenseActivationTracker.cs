using System;

namespace Selmerel.Licensing
{
    /// <summary>
    /// Stores the date each licence key was first activated, so a timed key can start from that
    /// date.
    /// </summary>
    public interface ILicenseActivationTracker
    {
        /// <summary>
        /// Save the License Tracker data structure in an encrypted manner
        /// </summary>
        void Save();

        /// <summary>
        /// Load the Activation Tracker data structure and read it in a decrypted manner
        /// </summary>
        void Load();

        /// <summary>
        ///  Add the key and date in the activation tracker dictionary
        /// </summary>
        void AddKey(string key, DateTime date);

        /// <summary>
        /// Search for the key and return the Date
        /// </summary>
        DateTime GetDate(string key);
    }
}
