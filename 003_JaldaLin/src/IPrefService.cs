/*
 * Typed key-value preferences: each type has a Get that takes a default and a matching Set. The
 * default's type picks the overload, e.g. Get(key, 0L) calls the long one.
 */
using System.Timers;
using System.Runtime.CompilerServices;

namespace JaldaLin
{
    /// <summary>
    /// Preferences service
    /// </summary>
    public interface IPrefService
    {
        string Get(string key, string defaultValue);
        bool Get(string key, bool defaultValue);
        int Get(string key, int defaultValue);
        long Get(string key, long defaultValue);
        float Get(string key, float defaultValue);

        void Set(string key, string value);
        void Set(string key, bool value);
        void Set(string key, int value);
        void Set(string key, long value);
        void Set(string key, float value);
    }
}
