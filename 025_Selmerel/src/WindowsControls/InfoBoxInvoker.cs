/*
 * Routes message, error and yes/no prompts to InfoBoxWPF, passing the form's Window. Each method
 * acts only when the form interface is an IdeForm; for any other value, null included, nothing is
 * shown.
 */
using System.Windows;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.IDE.WPF;
using IdeForm = Selmerel.IDE.WPF.IdeForm;

namespace Selmerel.WindowsControls;

public class InfoBoxInvoker
{
    public static void Show(IdeFormInterface formInterface, string message)
    {
        if (formInterface is IdeForm form)
        {
            InfoBoxWPF.Show(form.Window, message);
        }
    }

    /// <summary>
    /// The three ShowError overloads differ only in taking an exception, a text or an ErrorInfo.
    /// </summary>
    public static void ShowError(IdeFormInterface formInterface, Exception ex)
    {
        if (formInterface is IdeForm form)
        {
            InfoBoxWPF.ShowError(form.Window, ex);
        }
    }

    public static void ShowError(IdeFormInterface formInterface, string message)
    {
        if (formInterface is IdeForm form)
        {
            InfoBoxWPF.ShowError(form.Window, message);
        }
    }

    public static void ShowError(IdeFormInterface formInterface, ErrorInfo errorInfo)
    {
        if (formInterface is IdeForm form)
        {
            InfoBoxWPF.ShowError(form.Window, errorInfo);
        }
    }

    public static void ShowMessage(IdeFormInterface formInterface, string message)
    {
        if (formInterface is IdeForm form)
        {
            InfoBoxWPF.ShowMessage(form.Window, message);
        }
    }

    public static bool ShowYesNo(IdeFormInterface formInterface, string text)
    {
        // The && short-circuits, so no prompt appears for a non-IdeForm and false is returned;
        // otherwise only a Yes answer gives true.
        return formInterface is IdeForm form && InfoBoxWPF.ShowYesNo(form.Window, text) == MessageBoxResult.Yes;
    }
}
