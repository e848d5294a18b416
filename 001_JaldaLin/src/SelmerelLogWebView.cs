/*
 * A WebView that shows log lines by calling JavaScript functions in its loaded page, with text
 * escaped for a single-quoted script string.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin;

public class SelmerelLogWebView : WebView
{
    public async Task Log(string message, Color color)
    {
        try
        {
            // Backslashes are escaped first so the later quote escapes are not doubled. Trim runs
            // before the newline replacement, so trailing newlines add no breaks. For example,
            // "a'b\nc" becomes a\'b<br/>c.
            message = message.Trim().Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\n", "<br/>");
            await EvaluateJavaScriptAsync($"logColored('{message}', '{color.ToHex()}')");
        }
        catch (Exception)
        {
            // Script failures are swallowed here; under a debugger execution stops at this point.
            Debugger.Break();
        }
    }
    
    public async Task ClearLog()
    {
        await EvaluateJavaScriptAsync($"clearLog()");
    }
}
