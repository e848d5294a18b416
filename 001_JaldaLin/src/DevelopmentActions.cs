/*
 * Builds the developer action sheet and the handlers its items run: logging setup, clearing,
 * viewing and file sharing, a features dialog, a raw command send, and numbered actions. Several
 * handlers are async void, so their work continues after the sheet callback returns.
 */
using System.Diagnostics;

namespace JaldaLin;

public static class DevelopmentActions
{
    public static void Show()
    {
        SelmerelAlert sheet = SelmerelNavigation.Current.CreateActionSheet();

        sheet.AddCancel();
        sheet.AddItem("Logging: Configure", LoggingConfigureHandler);
        sheet.AddItem("Logging: Clear", LoggingClearHandler);
        sheet.AddItem("Logging: View", LoggingViewHandler);
        sheet.AddItem("Logging: Share file", LoggingShareFileHandler);
        sheet.AddItem("Diagnostics: Features", DiagnosticsDevFeaturesHandler);
        sheet.AddItem("Send RfLink", () => SendRfLinkHandler());
        sheet.AddItem("Dev Action 1", () => DevAction1Handler(1));
        sheet.AddItem("Dev Action 2", () => DevAction1Handler(2));
        sheet.AddItem("Dev Action 3", () => DevAction1Handler(3));

        sheet.Display();
    }

    private static async void SendRfLinkHandler()
    {
        try
        {
            // Marked as a no-target command, so no target is attached before sending, unlike in
            // DmxConfigSender.
            var command = new BoxCommand()
            {
                IsNoTargetCommand = true
            };

            command.AddParam(1000, 0);

            CancellationTokenSource cts = new CancellationTokenSource();

            // The same number 1000 is passed to the send call, together with the token source and
            // 1500. The response is shown as text in an alert.
            var response = await CoreService.Current.Async_SendCommand(1000, command, cts, 1500);
            await SelmerelNavigation.Current.DisplayAlert($"response:{response}");
        }
        catch (Exception ex)
        {
            // Any failure, including one from the send, is shown as an alert, because an async
            // void method has no caller that could observe the exception.
            await SelmerelNavigation.Current.DisplayAlert("FAILED:" + ex.Message);
        }
    }

    private async static void DevAction1Handler(int action)
    {
        try
        {
            switch (action)
            {
                case 1:
                    break;

                case 2:
                    break;

                case 3:
                    break;
            }
        }
        catch (Exception)
        {
            Debugger.Break();
        }
    }

    private static void LoggingConfigureHandler()
    {
        AppFeatures.ConfigureLoggingFeatures();
    }
    private static void LoggingClearHandler()
    {
        Logger.Clear();
    }
    private static async void LoggingShareFileHandler()
    {
        string path = SelmerelFileTools.LoggerFileOutputFile;
        // Nothing happens when the log file does not exist yet.
        if (File.Exists(path))
        {
            await Share.RequestAsync(new ShareFileRequest(new ShareFile(path)));
        }
    }
    private static void LoggingViewHandler()
    {
        string text = Logger.GetContent();
        string path = SelmerelFileTools.LoggerFileOutputFile;
        // Passing the log path makes the text page offer its File share button.
        var page = new DevelopmentTextPage("Log", text, path);
        SelmerelNavigation.Current.PushAsync(page);
    }

    private static void DiagnosticsDevFeaturesHandler()
    {
        AppFeatures.ConfigureDevFeatures();
    }

    private static async void ColorWheelRenderingHandler()
    {
        // Pushes the wheel page only after the user confirms; declining returns without
        // navigating.
        if (!await SelmerelNavigation.Current.DisplayConfirmationAlert())
        {
            return;
        }
        var page = new DeveloperColorWheelRenderingPage();
        await SelmerelNavigation.Current.PushAsync(page);
    }
}
