/*
 * Hosts the EDI maintenance control in a document window and binds it to a custom repository file
 * on disk. Opening checks that the file exists, then points the control's CustomRepositoryPath at
 * it and updates the title, recent-files list, FileName and file monitoring. SaveAs copies the
 * repository to a new location and re-points the control there, while Save only asks the control
 * to persist. CreateNewRepository suspends file monitoring and sets ChangingFile while it creates
 * a fresh repository, and restores both in a finally block.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.WindowsControls;
using System;
using System.Threading.Tasks;

namespace Selmerel.TransferControls
{
    public partial class DocumentWindowEdiWpf : DocumentWindowFileWPF, ISupportsSaveAs, ISupportsSave, ISupportsVerify
    {
        public DocumentWindowEdiWpf(IDocumentWindow holder)
            : base(holder)
        {
            InitializeComponent();

            FileTypes = new FileType[] { Selmerel.Core.FileType.Edi };
            Text = Localizable.Strings.EdiCustomRepository;
            MruTag = "Edi Custom Repository";
        }

        bool ISupportsSaveAs.SaveAs()
        {
            // With no current file there is nothing to copy, so the call reports success without
            // showing a dialog.
            if (string.IsNullOrEmpty(FilePath))
            {
                return true;
            }

            try
            {
                // The current path seeds the dialog; an empty result means the user cancelled,
                // which counts as failure.
                var path = GetFilePathUIWPF.GetFilePath(null, Selmerel.Core.FileType.Edi, FileUsage.Write, FilePath);
                if (string.IsNullOrEmpty(path))
                {
                    return false;
                }

                // Copying a file onto itself is rejected; the comparison trims and ignores case,
                // so "Repo.edi " and "repo.edi" match and nothing is copied.
                if (string.Equals(path.Trim(), FilePath.Trim(), JaldaLinContext.Comparers.CaseInsensitiveStringComparison))
                {
                    return false;
                }

                // Physically copy the file now and do not reference the source any longer
                Selmerel.Core.FilePath.Copy(FilePath, path);
                // The control is re-pointed only after the copy succeeds, so a failed copy leaves
                // it and FilePath on the original file and the error is shown as a false result.
                EdiMaintenanceControl.CustomRepositoryPath = new FilePath(path, true);

                FilePath = path;
                Text = path;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(this, ex);
                return false;
            }

            return true;
        }

        public override bool Save()
        {
            try
            {
                // All repository data lives in the maintenance control, so saving is delegated to
                // it; any exception is reported and yields false.
                EdiMaintenanceControl.Save();
                return true;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(this, ex);
                return false;
            }
        }

        /// <summary>
        /// A new object is built from the control's state on every read; RepositoryPath is null
        /// when no repository path is set, and the cast throws if the current instance is not an
        /// EdiBase.
        /// </summary>
        public object VerifyObject => new EdiVerificationObject()
        {
            Dialect = EdiMaintenanceControl.Dialect,
            Version = EdiMaintenanceControl.Version,
            RepositoryPath = EdiMaintenanceControl.CustomRepositoryPath?.Path,
            VerifiableObject = (EdiBase)EdiMaintenanceControl.CurrentInstance
        };

        /// <summary>
        /// Create a new repository file with a new name
        /// Query filename via file name file dialog
        /// Copy the initial repository file
        /// </summary>
        public void CreateNewRepository()
        {
            try
            {
                // ChangingFile and file monitoring are both restored in finally, so every exit
                // path resets them, including cancel and error.
                ChangingFile = true;

                // Save the current file
                OnSaving();
                IdeManager.Instance.FileMonitor.DisableAll();

                // Obtain a name for the repsitory
                var newName = GetFilePathUIWPF.GetFilePath(null, Selmerel.Core.FileType.Edi, FileUsage.Write, GetValidText(Text));
                if (string.IsNullOrEmpty(newName))
                {
                    return;
                }

                // Copy the initial repository
                EdiRepository.CreateDb(newName);
                FilePath = newName;
                EdiMaintenanceControl.CustomRepositoryPath = new FilePath(newName, true);

                Text = newName;
                AddToMruList(newName);
                return;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(this, ex);
            }
            finally
            {
                // Runs even after a cancel, so FileName is resynced to whatever FilePath now
                // holds, old or new.
                FileName = FilePath;

                IdeManager.Instance.FileMonitor.EnableAll();

                ChangingFile = false;
                SetNextTimeDefault();
            }
        }

        public override bool Open(string filePath, IFileContext fileContext = null)
        {
            try
            {
                // A missing file is reported and dropped from the recent-files list so it is not
                // offered again.
                if (!Selmerel.Core.FilePath.FileExists(filePath))
                {
                    InfoBoxWPF.ShowError(this, string.Format(Localizable.Messages.FileP0DoesNotExist.Text, filePath));
                    RemoveFromMruList(filePath);
                    return false;
                }

                FilePath = filePath;
                EdiMaintenanceControl.CustomRepositoryPath = new FilePath(filePath, true);

                Text = FilePath;

                AddToMruList(filePath);

                FileName = FilePath;

                IdeManager.Instance.FileMonitor.AddMonitor(filePath);

                return true;
            }
            catch (CPException ex)
            {
                // Only CPException is handled here; any other exception propagates to the caller.
                RemoveFromMruList(filePath);
                InfoBoxWPF.ShowError(this, ex);
                return false;
            }
        }

        public override async Task<bool> OpenAsync(string filePath, IFileContext fileContext = null)
        {
            try
            {
                if (!Selmerel.Core.FilePath.FileExists(filePath))
                {
                    InfoBoxWPF.ShowError(this, string.Format(Localizable.Messages.FileP0DoesNotExist.Text, filePath));
                    RemoveFromMruList(filePath);
                    return false;
                }

                FilePath = filePath;
                EdiMaintenanceControl.CustomRepositoryPath = new FilePath(filePath, true);

                Text = FilePath;

                AddToMruList(filePath);

                FileName = FilePath;

                IdeManager.Instance.FileMonitor.AddMonitor(filePath);

                return true;
            }
            catch (CPException ex)
            {
                RemoveFromMruList(filePath);
                InfoBoxWPF.ShowError(this, ex);
                return false;
            }
        }
    }
}
