/*
 * A web view with a transparent background. Its Html setter loads a string as the page content.
 * Its navigation handler keeps only file URLs inside the view, sends mailto links to the mail
 * composer and opens everything else in the system browser.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;

namespace JaldaLin;

public class SelmerelWebView : WebView
{
    public SelmerelWebView()
    {
        this.Effects.Add(new TransparentBackgroundEffect());
        this.Navigating += NavigatingHandler;
    }

    public string Html
    {
        set
        {
            this.Source = new HtmlWebViewSource
            {
                Html = value
            };
        }
    }

    void NavigatingHandler(object? sender, WebNavigatingEventArgs e)
    {
        if (e.Url.StartsWith("file", StringComparison.InvariantCulture))
        {
            return;
        }

        // Cancelling stops the web view from navigating itself. For mailto links, the scheme
        // prefix is removed and the remainder is used as the recipient.
        e.Cancel = true;
        if (e.Url.StartsWith("mailto", StringComparison.InvariantCulture))
        {
            var l = e.Url.Replace("mailto:", string.Empty);
            this.SendMail(l);
        }
        else
        {
            _ = Browser.OpenAsync(new Uri(e.Url), BrowserLaunchMode.SystemPreferred);
        }
    }

    async void SendMail(string email)
    {
        try
        {
            var message = new EmailMessage(string.Empty, string.Empty, email);
            await Email.ComposeAsync(message);
        }
        catch (Exception e)
        {
            // Composer failures are shown as an alert instead of escaping from the async void
            // method.
            await SelmerelNavigation.Current.DisplayAlert(e.Message);
        }
    }
}
