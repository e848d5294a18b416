
/*
 * Implements IPrefService by delegating every typed get and set to MAUI Preferences, with all keys
 * kept in one named container. Each getter returns its default when the key is absent, and
 * overloads cover string, bool, int, long and float.
 */
namespace JaldaLin;

public class PrefServiceImplementation : IPrefService
{
    /// <summary>
    /// Every method passes this share name, so renaming it makes values saved under the old name
    /// unreachable.
    /// </summary>
    private const string FILE_NAME = "selmerel_shared_pref";

    #region getters
    /// <summary>
    /// The overload is picked by the default's static type, so pass 0L or 0f to read long or float
    /// values.
    /// </summary>
    public string Get(string key, string defaultValue)
    {
        return Microsoft.Maui.Storage.Preferences.Get(key, defaultValue, FILE_NAME);
    }
    public bool Get(string key, bool defaultValue)
    {
        return Microsoft.Maui.Storage.Preferences.Get(key, defaultValue, FILE_NAME);
    }
    public int Get(string key, int defaultValue)
    {   
        return Microsoft.Maui.Storage.Preferences.Get(key, defaultValue, FILE_NAME);
    }
    public long Get(string key, long defaultValue)
    {   
        return Microsoft.Maui.Storage.Preferences.Get(key, defaultValue, FILE_NAME);
    }
    public float Get(string key, float defaultValue)
    {   
        return Microsoft.Maui.Storage.Preferences.Get(key, defaultValue, FILE_NAME);
    }
    #endregion

    #region setters
    public void Set(string key, string value)
    {
        Microsoft.Maui.Storage.Preferences.Set(key, value, FILE_NAME);
    }
    public void Set(string key, bool value)
    {
        Microsoft.Maui.Storage.Preferences.Set(key, value, FILE_NAME);
    }
    public void Set(string key, int value)
    {
        Microsoft.Maui.Storage.Preferences.Set(key, value, FILE_NAME);
    }
    public void Set(string key, long value)
    {
        Microsoft.Maui.Storage.Preferences.Set(key, value, FILE_NAME);
    }
    public void Set(string key, float value)
    {
        Microsoft.Maui.Storage.Preferences.Set(key, value, FILE_NAME);
    }
    #endregion
}
