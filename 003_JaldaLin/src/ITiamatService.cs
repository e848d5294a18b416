using System;
using System.Xml.Serialization;

namespace JaldaLin
{
    /// <summary>
    /// App lifecycle hooks, error logging and event tracking.
    /// </summary>
    public interface ITiamatService
    {
        void OnAppStart();
        void OnAppResume();

        /// <summary>
        /// Logging
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="log"></param>
        void ShitHappens(Exception ex, string log = null);

        /// <summary>
        /// to Firebase
        /// </summary>
        /// <param name="e"></param>
        void Track(Tiamat.Events e);
        void SessionStart();
        void SessionSend();
    }
}
