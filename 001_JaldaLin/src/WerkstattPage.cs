/*
 * A console page with a log WebView above a text entry. Pressing return on the entry logs a red
 * separator and sends the text raw through CoreService. While the page is visible it is
 * CoreService's logger, so requests appear in blue and responses in black. The Actions toolbar
 * item clears the log.
 */
using System;
using System.IO;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.ApplicationModel;
using JaldaLin.Modules.RemoteControl;
using JaldaLin.Modules.RemoteControl.Templates;

namespace JaldaLin;

public class WerkstattPage : ContentPage, ISelmerelPage, ICoreServiceLogger
{
    private readonly SelmerelLogWebView _log;
    private readonly Entry _entry;

    public WerkstattPage()
    {
        ToolbarItems.Add(new ToolbarItem()
        {
            Text = "Actions",
            Command = new Command(ActionsHandler)
        });
        
        var grid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Star },
                new RowDefinition { Height = GridLength.Auto },
            },
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Star },
            }
        };
        
        _log = new SelmerelLogWebView();
        // The page HTML is read synchronously from an app resource and given to the WebView
        // inline.
        using (var textAssetStream = ResourceHelper.GetResourceStream("werkstatt.html", false))
        using (var textAssetStreamReader = new StreamReader(textAssetStream))
        {
            string content = textAssetStreamReader.ReadToEnd();
            _log.Source = new HtmlWebViewSource { Html = content };
        }
        
        // Prefilled only initially; the text is cleared after each send.
        _entry = new Entry()
        {
            Text = "s1002"
        };
        
        _entry.Completed += EntryCompletedHandler;
        
        grid.Children.Add(_log);
        grid.Children.Add(_entry);
        // The log fills the star row and the entry sits in the auto-sized row below it.
        Grid.SetRow(_entry, 1);
        
        Content = grid;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Registered only while visible and reset to null on disappearing, so traffic is logged
        // only when the page is on screen.
        CoreService.Current.CoreServiceLogger = this;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        CoreService.Current.CoreServiceLogger = null;
    }
    
    private void EntryCompletedHandler(object sender, EventArgs e)
    {
        // The separator is queued before the send, so each command's traffic follows its marker.
        Log(">>>>>>>>>>>>>>>", Colors.Red);
        CoreService.Current.SendRawString(_entry.Text);
        _entry.Text = "";
    }
    
    private void ActionsHandler()
    {
        // The returned task is not awaited, so the toolbar command returns immediately.
        _log.ClearLog();
    }
    
    #region ICoreServiceLogger

    void ICoreServiceLogger.OnRequest(string request)
    {
        Log(request, Colors.Blue);
    }

    void ICoreServiceLogger.OnResponse(string response)
    {
        Log(response, Colors.Black);
    }
    
    private void Log(string message, Color color)
    {
        // The log call is marshalled to the main thread, so logger callbacks arriving off the UI
        // thread still reach the WebView there. The task is not awaited, and script errors are
        // handled inside SelmerelLogWebView.Log.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            _log.Log(message, color);
        });
    }
    #endregion
}
