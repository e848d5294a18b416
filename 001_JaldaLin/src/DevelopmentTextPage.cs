/*
 * Shows a string in an editable text box, with toolbar buttons to copy it, share it as text and,
 * when a file path is given, share that file.
 */
using System.Diagnostics;

namespace JaldaLin;

public class DevelopmentTextPage : ContentPage, ISelmerelPage
{
    private readonly string _path;
    private readonly Editor _editor;

    public DevelopmentTextPage(string title, string text, string path)
    {
        Title = title;
        _path = path;
        _editor = new Editor()
        {
            Text = text,
            TextColor = Colors.White,
            BackgroundColor = Colors.DarkBlue
        };
        Content = new ScrollView()
        {
            Content = _editor
        };
        ToolbarItems.Add(new ToolbarItem()
        {
            Text = "Copy",
            Command = new Command(() =>
            {
                // Copies the text passed to the constructor, not the editor's current text, and
                // the clipboard task is not awaited.
                _ = Clipboard.SetTextAsync(text);
            })
        });
        ToolbarItems.Add(new ToolbarItem()
        {
            Text = "Text",
            Command = new Command(ShareTextHandler)
        });
        // The File button is added only for a non-empty path.
        if (!string.IsNullOrEmpty(_path))
        {
            ToolbarItems.Add(new ToolbarItem()
            {
                Text = "File",
                Command = new Command(ShareFileHandler)
            });
        }
    }

    private void ShareTextHandler()
    {
        try
        {
            // Shares the editor's current contents, so edits made on the page are included. If no
            // native service resolves, nothing is shared.
            string text = _editor.Text;
            INativeService? nativeService = SelmerelContainer.Current.Resolve<INativeService>();
            nativeService?.ShareText(text);
        }
        catch (Exception)
        {
            Debugger.Break();
        }
    }

    private async void ShareFileHandler()
    {
        try
        {
            await FileTransferHelper.ShareFile(_path);
        }
        catch (Exception)
        {
            Debugger.Break();
        }
    }
}
