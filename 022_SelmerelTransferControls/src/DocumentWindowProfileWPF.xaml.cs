/*
 * Shows a transfer profile file in the embedded profile viewer and keeps the IDE's recent-file
 * list, file monitor and toolbar in step with the file being shown. Open and OpenAsync first check
 * that the file exists. They then point the window and the viewer at the path, rebuild the
 * toolbar, and register the path with the recent-file list and the file monitor. SaveAs copies the
 * current file to a path the user picks and switches the window and viewer to the copy. On each
 * timer tick, the enabled state of the toolbar's commands is recalculated.
 */
using System;
using System.Threading.Tasks;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.Interfaces;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public partial class DocumentWindowProfileWPF : DocumentWindowFileWPF, ISupportsSaveAs
    {
        #region Constructors

        public DocumentWindowProfileWPF(IDocumentWindow holder) : base(holder)
        {
            InitializeComponent();

            CurrentMode = "ProfileViewer";
            FileType = DocDesc.Profile.DocWinStr;
            MruTag = "Transfer Profiles";

            // The toolbar is built once here with no file loaded, and Open, OpenAsync and SaveAs
            // rebuild it after pointing profileViewer at a new path.
            BuildToolbar();
        }

        #endregion

        #region ISupportsSaveAs

        /// <summary>
        /// Returns true without doing anything when no file is loaded. Returns false when the user
        /// cancels the dialog, picks the same path, or the copy throws; in that last case the error
        /// is shown.
        /// </summary>
        bool ISupportsSaveAs.SaveAs()
        {
            if (string.IsNullOrEmpty(FilePath))
                return true;

            try
            {
                var profilePath = GetFilePathUIWPF.GetFilePath(null, Selmerel.Core.FileType.ProfiledData, FileUsage.Write, FilePath,false, null);
                if (string.IsNullOrEmpty(profilePath))
                    return false;

                // Both paths are trimmed and lower-cased before comparing, so "C:\Data\P1 " and
                // "c:\data\p1" count as the same file and nothing is copied onto itself.
                if (profilePath.Trim().ToLower() == FilePath.Trim().ToLower())
                    return false;

                Selmerel.Core.FilePath.Copy(FilePath, profilePath, false, null);

                // The viewer, FilePath, toolbar and title change only after Copy returns, so a
                // failed copy leaves the window on the old file.
                profileViewer.FilePath = profilePath;
                FilePath = profilePath;
                BuildToolbar();

                Text = profilePath;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(this,ex);
                return false;
            }

            return true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The base tick handling runs first, then the profile toolbar commands are re-evaluated.
        /// </summary>
        protected override void OnTimerTick()
        {
            base.OnTimerTick();
            IdeManager.Instance.RefreshEnabledDisabled(toolBarProfile.CommandLinks);
        }

        private void BuildToolbar()
        {
            var barManager = IdeManager.Instance.BarManager;

            // Each call makes a new builder, which fills the toolbar's command links from
            // profileViewer; the shared bar manager is attached afterwards.
            var builder = new ProfileToolbarBuilder(profileViewer, barManager);
            builder.BuildProfileViewerToolbar(toolBarProfile.CommandLinks);
            toolBarProfile.BarManager = barManager;
        }

        /// <summary>
        /// When the file is missing or a CPException is thrown, the method shows an error, drops
        /// the path from the recent-file list and returns false. Other exceptions reach the caller.
        /// </summary>
        public override bool Open(string filePath, IFileContext fileContext = null)
        {
            try
            {
                if (!Selmerel.Core.FilePath.FileExists(filePath, null))
                {
                    InfoBoxWPF.ShowError(String.Format(Messages.FileP0DoesNotExist.Text, filePath) );
                    RemoveFromMruList(filePath);
                    return false;
                }
                
                // FilePath is assigned first so that Text and FileName below read the new path.
                FilePath = filePath;
                profileViewer.FilePath = filePath;
                BuildToolbar();
                Text = FilePath;
                AddToMruList(filePath);
                FileName = FilePath;
                
                IdeManager.Instance.FileMonitor.AddMonitor(filePath);
                return true;
            }
            catch (CPException exc)
            {
                RemoveFromMruList(filePath);
                InfoBoxWPF.ShowError(this, exc);
                return false;
            }
        }

        /// <summary>
        /// Runs the same steps as Open and contains no await, so all of its work finishes before
        /// the task is returned.
        /// </summary>
        public override async Task<bool> OpenAsync(string filePath, IFileContext fileContext = null)
        {
            try
            {
                if (!Selmerel.Core.FilePath.FileExists(filePath, null))
                {
                    InfoBoxWPF.ShowError(string.Format(Messages.FileP0DoesNotExist.Text, filePath));
                    RemoveFromMruList(filePath);
                    return false;
                }

                FilePath = filePath;
                profileViewer.FilePath = filePath;
                BuildToolbar();
                Text = FilePath;
                AddToMruList(filePath);
                FileName = FilePath;

                IdeManager.Instance.FileMonitor.AddMonitor(filePath);
                return true;
            }
            catch (CPException exc)
            {
                RemoveFromMruList(filePath);
                InfoBoxWPF.ShowError(this, exc);
                return false;
            }
        }

        #endregion
    }
}
