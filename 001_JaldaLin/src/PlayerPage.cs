using System.IO;
using System.IO.Compression;

namespace JaldaLin;

/// <summary>
/// Player mode: shows the exhibition player in a web view. OpenUrl with a playlist zip URL (or a
/// playlist code, looked up by PlayerDownloader) downloads the zip, unpacks it into the player
/// folder and shows its index.html; without a URL the content unpacked last is shown. The toolbar
/// item goes back to the JaldaLin app.
/// </summary>
public class PlayerPage : ContentPage, IMainPagePlayer
{
    private const string TAG = "App/PlayerPage";

    private readonly SelmerelWebView _webView;
    private readonly SelmerelLabel _statusLabel;

    private static string ContentPath => PlayerFileTools.GetPath("player");
    private static string IndexFilePath => Path.Combine(ContentPath, "index.html");

    public PlayerPage()
    {
        Logger.Info(TAG);

        Title = "Player";
        ToolbarItems.Add(new ToolbarItem("JaldaLin", null, async () => await AppNavigation.Current.SwitchToAppAndStartSplash()));

        _webView = new SelmerelWebView();
        _statusLabel = new SelmerelLabel
        {
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalTextAlignment = TextAlignment.Center,
            IsVisible = false,
        };

        var layout = new Grid();
        layout.Children_Add(_webView, 0, 0);
        layout.Children_Add(_statusLabel, 0, 0);
        Content = layout;
    }

    public async void OpenUrl(string url)
    {
        Logger.Info(TAG, $"url:{url}");

        try
        {
            if (!string.IsNullOrEmpty(url))
            {
                if (int.TryParse(url, out var code))
                {
                    url = await PlayerDownloader.GetPlayListUrlByCode(code);
                    if (url == null)
                    {
                        ShowStatus($"No playlist for code {code}");
                        return;
                    }
                }

                ShowStatus("0 %");
                var progress = new Progress<PlayerDownloadProgress>(p => ShowStatus($"{(int)(p.Percents * 100)} %"));
                await PlayerDownloader.DownloadAsync(url, PlayerFileTools.DownloadZipFilePath, progress);

                File.Copy(PlayerFileTools.DownloadZipFilePath, PlayerFileTools.ZipFilePath, true);
                File.Delete(PlayerFileTools.DownloadZipFilePath);
                File.WriteAllText(PlayerFileTools.TxtFilePath, url);

                if (Directory.Exists(ContentPath))
                    Directory.Delete(ContentPath, true);
                ZipFile.ExtractToDirectory(PlayerFileTools.ZipFilePath, ContentPath);
            }

            if (!File.Exists(IndexFilePath))
            {
                ShowStatus("No player content downloaded");
                return;
            }

            _statusLabel.IsVisible = false;
            _webView.Source = new UrlWebViewSource { Url = new Uri(IndexFilePath).AbsoluteUri };
        }
        catch (Exception ex)
        {
            Logger.Warn(TAG, ex);
            ShowStatus(ex.Message);
        }
    }

    private void ShowStatus(string text)
    {
        _statusLabel.Text = text;
        _statusLabel.IsVisible = true;
    }
}
