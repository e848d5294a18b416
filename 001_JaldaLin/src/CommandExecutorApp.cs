/*
 * Carries out keypad commands against the backend. Each method logs its entry and converts keypad
 * lights to backend lights through KeypadAdapter.ToApp. It then toggles identify, saves or reads a
 * named selection in KeypadStore, or sends an LED runtime.
 */
using JaldaLin.Keypad;

namespace JaldaLin;

/// <summary>
/// Implementation of <see cref="JaldaLin.Keypad.ICommandExecutor"/>. Delegates commands to the backend.
/// </summary>
public class CommandExecutorApp : ICommandExecutor
{
    private const string TAG = "KeypadLogging/CommandExecutorApp";
    public void ExecuteSelect(List<KeypadLight> selection)
    {
        Logger.Info(TAG, "");

        LightIdentifyHelper.SetIdentifyForLights(KeypadAdapter.ToApp(selection), true);
    }

    public void ExecuteClear()
    {
        Logger.Info(TAG, "");

        // Clear turns identify off for every light in KeypadData.Lights, not only for the current
        // selection.
        LightIdentifyHelper.SetIdentifyForLights(KeypadAdapter.ToApp(KeypadData.Lights), false);
    }

    public void ExecuteStore(List<KeypadLight> selection, string name)
    {
        Logger.Info(TAG, "");

        KeypadStore.Store(KeypadAdapter.ToApp(selection), name);
        Logger.Info(TAG, $"Store {name} saved to {SelmerelFileTools.KeypadStoreFile}");
    }

    /// <summary>
    /// Loads and logs the stored lights; a name never stored throws the store's "not found".
    /// </summary>
    public Task ExecuteLoad(string name)
    {
        Logger.Info(TAG, "");

        var lights = KeypadStore.Load(name);
        // Count() enumerates the loaded lights; the method runs synchronously and returns an
        // already completed task.
        Logger.Info(TAG, $"store: {name}, count: {lights.Count()}");
        return Task.CompletedTask;
    }

    public void ExecuteRuntime(List<KeypadLight> selection, int runtimeValue)
    {
        Logger.Info(TAG, "");

        if (!selection.Any())
            throw new Exception("Runtime selection was empty");
        
        // Values below 1 throw, so 0 is rejected as well as negatives, and 1 is the smallest
        // runtime sent.
        if(runtimeValue < 1)
            throw new Exception("Runtime value cannot be negative");
        
        var lightUuids = KeypadAdapter.ToApp(selection).Select(l => l.Uuid);
        LightCommandSender.LedRuntime(lightUuids, runtimeValue);
    }
}
