/*
 * Config file editor window. At construction it sets its file type, allowed types, MRU tag and
 * icon. Opening loads a config file into the parameters grid, saving writes the grid back to a
 * path, and a new document starts from a freshly constructed ConfigFile. Open and OpenAsync run
 * the same steps synchronously. A missing file or a CPException shows an error and removes the
 * path from the recent list. Success adds the path to that list and registers it with the IDE file
 * monitor.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for DocumentWindowConfigFileEditorWPF.xaml
    /// </summary>
    public partial class DocumentWindowConfigFileEditorWPF : ISupportsSaveAs
    {
        public DocumentWindowConfigFileEditorWPF(IDocumentWindow holder) : base(holder)
        {
            InitializeComponent();
            FileType = Localizable.DocDesc.Profile.DocWinStr;
            FileTypes = new[] { Selmerel.Core.FileType.ConfigFile};
            // Every ampersand is removed from the localized caption, so a caption such as
            // "&Recent" becomes "Recent".
            MruTag = Localizable.Mru.ConfigFile.Replace("&", "");
            ImageSource = IconManager.GetImage(Localizable.Images.ConfigFile);
        }

        public override bool Open(string filePath, IFileContext fileContext = null)
        {
            try
            {
                if (!Selmerel.Core.FilePath.FileExists(filePath))
                {
                    InfoBoxWPF.ShowError(Window.GetWindow(this),
                        string.Format(Localizable.Messages.FileP0DoesNotExist.Text, filePath));

                    RemoveFromMruList(filePath);

                    return false;
                }

                // FilePath is set before the load, so it already holds the new path if Load
                // throws.
                FilePath = filePath;

                var config = ConfigFile.Load(FilePath, fileContext, true);
                parametersGridControlWpf.SetConfig(config);
                                    
                Text = FilePath;
                AddToMruList(filePath);
                FileName = FilePath;
                // Watching starts only after the config has loaded and the window is titled, so a
                // failed open registers no monitor.
                IdeManager.Instance.FileMonitor.AddMonitor(filePath);

                return true;
            }
            catch (CPException exception)
            {
                RemoveFromMruList(filePath);
                InfoBoxWPF.ShowError(this, exception);
                return false;
            }
        }

        public override async Task<bool> OpenAsync(string filePath, IFileContext fileContext = null)
        {
            try
            {
                if (!Selmerel.Core.FilePath.FileExists(filePath))
                {
                    InfoBoxWPF.ShowError(Window.GetWindow(this),
                        string.Format(Localizable.Messages.FileP0DoesNotExist.Text, filePath));

                    RemoveFromMruList(filePath);

                    return false;
                }

                FilePath = filePath;

                var config = ConfigFile.Load(FilePath, fileContext, true);
                parametersGridControlWpf.SetConfig(config);

                Text = FilePath;
                AddToMruList(filePath);
                FileName = FilePath;
                IdeManager.Instance.FileMonitor.AddMonitor(filePath);

                return true;
            }
            catch (CPException exception)
            {
                RemoveFromMruList(filePath);
                InfoBoxWPF.ShowError(this, exception);
                return false;
            }
        }

        /// <summary>
        /// The grid writes the file itself. True is returned whenever SaveConfig completes without
        /// throwing; its exceptions reach the caller.
        /// </summary>
        protected override bool WriteToFile(string filePath, IFileContext context)
        {
            parametersGridControlWpf.SaveConfig(filePath);
            return true;
        }

        public override void NewObject()
        {
            // The base reset runs first, then the grid receives a newly constructed ConfigFile.
            base.NewObject();
            var df = new ConfigFile();
            parametersGridControlWpf.SetConfig(df);

        }
    }
}
