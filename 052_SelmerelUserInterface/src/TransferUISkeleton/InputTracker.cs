namespace TransferUISkeleton;

/// <summary>
/// Records whether the most recent context-menu request came from a right-click or the menu key, so
/// a popup can choose where to open. Flags stay set until ResetFlags is called.
/// </summary>
public static class InputTracker
{
    public static bool TriggeredByMouse { get; private set; }
    public static bool TriggeredByKeyboard { get; private set; }
    private static DateTime _lastMouseEventTime = DateTime.MinValue;
    private static DateTime _lastKeyboardEventTime = DateTime.MinValue;
    private static readonly TimeSpan _eventCooldown = TimeSpan.FromMilliseconds(300); // Prevent rapid duplicates

    public static void SetTriggeredByMouse()
    {
        // Ignore the event if it happens too quickly after the last event
        if (DateTime.Now - _lastMouseEventTime > _eventCooldown)
        {
            TriggeredByMouse = true;
            _lastMouseEventTime = DateTime.Now; // Update last event time
        }
    }

    public static void SetTriggeredByKeyboard()
    {
        // Ignore the event if it happens too quickly after the last event
        if (DateTime.Now - _lastKeyboardEventTime > _eventCooldown)
        {
            TriggeredByKeyboard = true;
            _lastKeyboardEventTime = DateTime.Now; // Update last event time
        }
    }

    /// <summary>
    /// Clears both flags but not the timestamps, so the cooldown still applies to the next event.
    /// </summary>
    public static void ResetFlags()
    {
        TriggeredByMouse = false;       
        TriggeredByKeyboard = false;
    }
}
