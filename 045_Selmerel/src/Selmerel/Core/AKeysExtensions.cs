/*
 * Turns an AKeys flag combination into a shortcut label: ⌘/⇧/⌥ symbols run together on macOS, and
 * Ctrl/Shift/Alt names joined with "+" elsewhere.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Core;

public static class AKeysExtensions
{
    public static string ToDisplayString(this AKeys keys)
    {
        if (keys == AKeys.None) return "None";

        List<string> parts = new();
        var isMac = OperatingSystem.IsMacOS();

        if (keys.HasFlag(AKeys.Control)) parts.Add(isMac ? "⌘" : "Ctrl");
        if (keys.HasFlag(AKeys.Shift))   parts.Add(isMac ? "⇧" : "Shift");
        if (keys.HasFlag(AKeys.Alt))     parts.Add(isMac ? "⌥" : "Alt");

        // Keeps only the first comma-separated name from the enum's text as the key part.
        var keyPart = keys.ToString().Split(',')[0].Trim();
        // A digit key such as "D5" loses its leading D, so the label shows "5".
        if (keyPart.StartsWith("D") && keyPart.Length == 2 && char.IsDigit(keyPart[1]))
            keyPart = keyPart.Substring(1);

        parts.Add(keyPart);
        return string.Join(isMac ? "" : "+", parts);
    }
}
