/*
 * Copies or moves a list of cloud clipboard entries into a destination folder on a worker thread
 * while this dialog shows a marquee progress bar. Paste starts PerformPaste in the background and
 * then blocks in ShowDialog until the worker calls CloseWindow. RecursivePaste walks folders depth
 * first, creating each target folder and copying each file. CreateFolder and CopyFile ask the user
 * whether to retry on failure. The cancel button sets a flag that the worker polls between steps.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Selmerel.WindowsControls
{
    public partial class CloudActionProcessor : Form
    {
        private readonly List<CloudClipboardObject> Clipboard;
        private string _DestinationFolder;
        public List<string> ErrorList;
        /// <summary>
        /// Written by the cancel button on the UI thread and read by the worker; it is checked only
        /// between items, so a copy already running still finishes.
        /// </summary>
        private bool cancelTask;
        public CloudFileActions CloudFileAction
        {
            // The title is the localized "performing" prefix followed by the enum value's
            // description.
            set =>
                Text = Localizable.Strings.Performing +
                    EnumProcessor.GetDescription(typeof(CloudFileActions), value);
        }

        /// <summary>
        /// May be null when the constructor's default is used; it is passed unchanged to every
        /// CloudPath call.
        /// </summary>
        private IFileContext FileContext { get; }

        #region Constructor & Init

        public CloudActionProcessor(List<CloudClipboardObject> clipboard,
        Core.IFileContext context = null)
        {
            InitializeComponent();

            Text = Localizable.Controls.ProcessingFileAction;

            Clipboard = clipboard;
            FileContext = context;
            cancelTask = false;
        }
        #endregion

        #region Event Handlers

        private void bitmapButtonCancel_Click(object sender, EventArgs e)
        {
            cancelTask = true;
        }
        #endregion

        #region Methods

        private void CloseWindow()
        {
            // Called from the worker thread, so the close is marshalled to the UI thread through
            // Invoke.
            if (InvokeRequired)
            {
                var del = new CloseWindowDelegate(Close);
                Invoke(del);
            }
            else
            {
                Close();
            }
        }

        public void Paste(string destinationFolder)
        {
            _DestinationFolder = destinationFolder;

            // The worker is started before ShowDialog, so the caller stays blocked in the modal
            // dialog until the worker closes it.
            new PasteThreadDelegate(PasteThread).BeginInvoke(null, null);

            StartPosition = FormStartPosition.CenterScreen;
            ShowDialog();
            Close();
        }

        private void PasteThread()
        {
            try
            {
                PerformPaste();
            }
            catch (Exception ex)
            {
                // Any exception that escapes the paste, including a declined folder retry, is
                // shown to the user and then ends the dialog.
                InfoBox.ShowError(ex);
                CloseWindow();
            }
        }

        private void PerformPaste()
        {
            foreach (var item in Clipboard)
            {
                var result = RecursivePaste(item?.FullPath, _DestinationFolder);

                // For a cut, the source is deleted only when its whole tree was copied; a partial
                // copy leaves the source in place.
                if (result && item is { fsAction: CloudFileActions.Cut })
                {
                    CloudPath.Delete(item?.FullPath);
                }

                if (cancelTask)
                {
                    CloseWindow();
                    return;
                }
            }

            CloseWindow();
        }

        private bool RecursivePaste(string sourcePath, string destinationFolder)
        {
            if (cancelTask)
            {
                CloseWindow();
                return false;
            }

            if (CloudHelper.IsDirectory(sourcePath))
            {
                // Folder paths end with a separator, which is stripped to get the name: "a\docs\"
                // becomes "docs", and it is joined onto the destination.
                string destinationPath = CloudPath.Join(
                true,
                destinationFolder,
                FilePath.GetFileName(sourcePath.Substring(0, sourcePath.Length - 1)));

                // This allows at most two attempts. If the first attempt fails and the user
                // retries, a second attempt runs. If that also fails, the counter ends at -1 with
                // the flag still true, so the exception below is thrown.
                var createFolderRetries = 2;
                bool folderCreated = true;

                while (createFolderRetries-- > 0)
                {
                    if (CreateFolder(destinationPath))
                    {
                        folderCreated = false;
                        break;
                    }
                }

                if (createFolderRetries <= 0 && folderCreated)
                {
                    throw new Exception(Localizable.Strings.ErrorCreatingDirectory);
                }

                var options = new ListOptions(sourcePath, "*");

                var list = CloudPath.GetList(options, FileContext);

                var allCopied = true;
                foreach (var item in list)
                {
                    // Entries whose names start with "$" are skipped.
                    if (!item.Name.StartsWith("$"))
                    {
                        // Siblings are still copied after one fails. A child folder's path gets a
                        // trailing backslash so the next call can strip it again.
                        allCopied &= RecursivePaste(
                            sourcePath + item.Name +
                            (item.IsDirectory
                                    ? CloudConstants.BackSlashString
                                    : string.Empty),
                            destinationPath);
                    }
                }

                // Reached once the folder exists and its listing has been walked; true only if
                // every child was copied.
                return allCopied;

            }
            else
            {
                // Runs once; further retries happen inside CopyFile.
                var pasteFileRetries = 1;
                while (pasteFileRetries-- > 0)
                {
                    if (CopyFile(sourcePath, destinationFolder))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        private bool CopyFile(string sourcePath, string destinationFolder)
        {
            try
            {
                CloudPath.Copy(sourcePath, destinationFolder + FilePath.GetFileName(sourcePath), FileContext);
            }
            catch (Exception ex)
            {
                var result = InfoBox.ShowYesNo(
                    string.Format(Localizable.Strings.ErrorPastingFileP0P1DoYouWantToRetry,
                                  FilePath.GetFileName(sourcePath),
                                  ex.Message));

                // Recurses for as long as the user answers Yes; answering No returns false, and
                // the parent folder then counts as not fully copied.
                return result == DialogResult.Yes && CopyFile(sourcePath, destinationFolder);
            }

            return true;
        }

        private bool CreateFolder(string folderPath)
        {
            try
            {
                CloudPath.CreateDirectory(folderPath, FileContext);
            }
            catch (Exception ex)
            {
                var result = InfoBox.ShowYesNo(
                    string.Format(Localizable.Strings.ErrorCreatingFolderP0P1DoYouWantToRetry,
                                  FilePath.GetFileName(folderPath),
                                  ex.Message));

                // Declining throws, which aborts the whole paste through PasteThread's handler.
                if (result != DialogResult.Yes)
                {
                    throw new Exception(Localizable.Strings.ErrorCreatingDirectory);
                }

                // False makes the retry loop in RecursivePaste try again.
                return false;
            }

            return true;
        }
        #endregion

        #region Dispose & Dispose Components

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        #region Delegates

        private delegate void CloseWindowDelegate();

        private delegate void PasteThreadDelegate();
        #endregion
    }
}
