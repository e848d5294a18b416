/*
 * Test page with two buttons. Serialize writes a freshly built backup to a new XML file and keeps
 * its path. deSerialize reads that kept file back with the same serializer type. Serialize has to
 * run first during the page's lifetime, because deSerialize depends on the stored path.
 */
using JaldaLin.Backup;
using System.Text;
using System.Xml.Serialization;

namespace JaldaLin;

public class TestPage : SelmerelPage
{
    private string? _path;
    public TestPage()
    {
        Title = "TestPage";
        var grid = new Grid()
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(),
                new ColumnDefinition()
            },
        };

        var b0 = new Button() { Text = "Serialize" };
        b0.Clicked += async (s, e) =>
        {
            try
            {
                var file = BackupWriter.Create("hello", withRuntime: true);
                XmlSerializer serializer = new XmlSerializer(typeof(jaldalin_backup));
                _path = SelmerelFileTools.GenerateBackupFilePath();
                // FileMode.Create overwrites any existing file, and UTF8Encoding(false) writes no
                // byte order mark.
                using (var writer = new StreamWriter(File.Open(_path, FileMode.Create), new UTF8Encoding(false)))
                {
                    serializer.Serialize(writer, file);
                }
            }
            catch (Exception ex)
            {
                await SelmerelNavigation.Current.DisplayAlert(ex.Message);
            }
            finally
            {
                // This alert appears after every attempt, following the error alert when one
                // occurred.
                await SelmerelNavigation.Current.DisplayAlert("FINISHED");
            }
        };
        grid.Children_Add(b0, 0, 0);

        var b1 = new Button() { Text = "deSerialize" };
        b1.Clicked += async (s, e) =>
        {
            try
            {
                // Before any Serialize, _path is null, so the open throws and the catch shows the
                // message.
                using (var reader = new StreamReader(File.OpenRead(_path)))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(jaldalin_backup));
                    var obj = serializer.Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                await SelmerelNavigation.Current.DisplayAlert(ex.Message);
            }
            finally
            {
                await SelmerelNavigation.Current.DisplayAlert("FINISHED");
            }
        };
        grid.Children_Add(b1, 1, 0);
        SetContent(grid);
    }
}
