/*
 * Persists named light selections as one indented JSON dictionary in KeypadStoreFile. Every Store
 * and Load rereads the whole file through GetStore, and Store rewrites the whole file.
 */
using Newtonsoft.Json;

namespace JaldaLin;

/// <summary>
/// A store where lights are persisted.
/// </summary>
public static class KeypadStore
{
    private const string TAG = "KeypadLogging/KeypadStore";
    public static void Store(IEnumerable<ILight> selection, string name)
    {
        Logger.Info(TAG, "");
        
        var store = GetStore();
        // Names are unique: storing under an existing name throws instead of overwriting.
        if (store.ContainsKey(name))
            throw new Exception($"The store already contains {name}");

        // Cast is lazy, so a light that is not a LightEntity makes serialization throw
        // InvalidCastException before the file is written.
        var lights = selection.Cast<LightEntity>();
        store.Add(name, lights);
        var json = JsonConvert.SerializeObject(store, Formatting.Indented);
        File.WriteAllText(SelmerelFileTools.KeypadStoreFile, json);
    }

    private static Dictionary<string, IEnumerable<LightEntity>> GetStore()
    {
        Logger.Info(TAG, "");
        
        string store = SelmerelFileTools.KeypadStoreFile;
        if (!File.Exists(store))
            return new Dictionary<string, IEnumerable<LightEntity>>();
        return JsonConvert.DeserializeObject<Dictionary<string, IEnumerable<LightEntity>>>(File.ReadAllText(store));
    }

    public static IEnumerable<ILight> Load(string name)
    {
        Logger.Info(TAG, "");
        
        var store = GetStore();
        if (!store.ContainsKey(name))
            throw new Exception($"Store with name {name} was not found");

        return store[name];
    }
}
