/*
 * Lets the user browse the folders of a remote server described by ConnectionInfo and pick a path.
 * The Uri in CurrentDirectory is the shared state. The RelativePath setter, a double-click on a
 * folder and the up button each change it, and ListDirectoryContents reads it, connects if needed
 * and refills the list. The first listing happens in OnLoad, so ConnectionInfo must be set before
 * the control loads. When no directory is set yet, that first listing starts at the connection URL
 * and then moves to the server's home directory. The remote wrapper in _ftp is created by Connect
 * on first use and released by Disconnect when the control is disposed.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Selmerel.Localization;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;
using Selmerel.BaseControls;
using Selmerel.WindowsControls;
using SortOrder = System.Windows.Forms.SortOrder;

namespace Selmerel.TransferControls{
    public class FtpFileControl : BaseUserControl
    {
        #region Constructors

        public FtpFileControl()
        {
            InitializeComponent();
            
            if (!DesignMode)
            {
                // Only loaded outside the designer, because the icon manager may not be usable at
                // design time.
                toolStripButtonUpDirectory.Image                = WinFormsIconManager.GetImage("UpFolder16");
            }

            // By default both files and folders are listed; when false, ListDirectoryContents adds
            // folders only.
            ShowFiles = true;
            _ColumnSorter = new ListViewColumnSorter();
            listViewFiles.ListViewItemSorter = _ColumnSorter;

            // Null means "not yet navigated": the next listing starts from ConnectionInfo.Url and
            // then from the home directory.
            CurrentDirectory = null;

            var imgList             = new ImageList();
            imgList.ImageSize       = new System.Drawing.Size(16, 16);

            if (!DesignMode)
            {
                // These keys must match the ImageKey values assigned in ListDirectoryContents.
                imgList.Images.Add("Folder", WinFormsIconManager.GetIcon("FolderIcon"));
                imgList.Images.Add("File",   WinFormsIconManager.GetIcon("TextFile"));
            }

            listViewFiles.SmallImageList = imgList;
            listViewFiles.MouseDoubleClick  += ListViewFiles_MouseDoubleClick;
            listViewFiles.ColumnClick       += ListViewFiles_ColumnClick;

            // Closes the remote session when the control goes away, so a connection does not
            // outlive the browser.
            Disposed += FtpFileControl_Disposed;
        }

        #endregion

        #region Properties

        private Uri CurrentDirectory
        {
            get;
            set;
        }

        public bool ShowFiles { get; set; }

        /// <summary>
        /// Gets / Sets path to a relative directory
        /// The path being a combination of the top-level 
        /// connection as well as the current directory the
        /// user is browsing.
        /// </summary>
        public string RelativePath
        {
            get
            {
                // With nothing selected, the current folder is the result, or an empty string
                // before any navigation.
                if (listViewFiles.SelectedItems.Count == 0)
                {
                    return CurrentDirectory != null ? CurrentDirectory.LocalPath : string.Empty;
                }

                // A selection can exist only after a listing, and a listing sets CurrentDirectory,
                // so it is not null here.
                var item = (FtpFileStruct)listViewFiles.SelectedItems[0].Tag;

                // The selected item's name is joined to the current folder's path with forward
                // slashes, whether the item is a file or a folder.
                return CloudPath.Join(
                    CloudConstants.ForwardSlashString,
                    false,
                    CurrentDirectory.LocalPath,
                    item.Name
                );
            }
            set
            {
                #pragma warning disable 168

                try
                {
                    // Null or empty input is ignored and leaves the current folder unchanged.
                    if (string.IsNullOrEmpty(value))
                    {
                        return;
                    }

                    var url = new Uri(value, UriKind.RelativeOrAbsolute);

                    // An absolute URL replaces the location outright. A relative one is resolved
                    // against the current folder, so base path /pub/ with "docs/" gives
                    // /pub/docs/.
                    if (url.IsAbsoluteUri)
                    {
                        CurrentDirectory = url;
                    }	
                    else if(CurrentDirectory != null)
                    {
                        CurrentDirectory = new Uri(CurrentDirectory, url);
                    }
                    else if (ConnectionInfo?.Url != null)
                    {
                        // With no folder yet, a base is built from the connection settings. A URL
                        // without "://" gets the lowercased WebProtocol name and "://" put in
                        // front, and the port is taken from ConnectionInfo.Port rather than from
                        // the URL.
                        var currentUrl = new Uri(ConnectionInfo.Url.Contains("://") ? ConnectionInfo.Url : $"{ConnectionInfo.WebProtocol.ToString().ToLower()}://{ConnectionInfo.Url}");

                        var uriBuilder = new UriBuilder
                        {
                            Host = currentUrl.Host,
                            Scheme = currentUrl.Scheme,
                            Port = ConnectionInfo.Port
                        };

                        CurrentDirectory = new Uri(uriBuilder.Uri, url);
                    }
                    // A last segment containing a dot is taken to be a file name, and resolving
                    // "./" drops it. For example, /pub/a.txt becomes /pub/.
                    if (CurrentDirectory != null && CurrentDirectory.Segments.Length != 0 && CurrentDirectory.Segments[CurrentDirectory.Segments.Length - 1].Contains("."))
                    {
                        CurrentDirectory = new Uri(CurrentDirectory, "./");
                    }
                }
                catch (UriFormatException error)
                {
                    // A malformed path is reported to the user instead of being thrown to the
                    // caller, and the current folder is kept.
                    InfoBox.ShowError(error);
                }

                #pragma warning restore 168
            }
        }

        public FtpConnectInfo ConnectionInfo { get; set; }
        #endregion

        private void FtpFileControl_Disposed(object sender, EventArgs e)
        {
            Disconnect();
        }

        private void ListViewFiles_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Clicking the column that is already sorted flips its direction. Clicking any other
            // column sorts that column in ascending order.
            if (e.Column == _ColumnSorter.SortColumn)
            {
                // Reverse the current sort direction for this column.
                if (_ColumnSorter.Order == SortOrder.Ascending)
                {
                    _ColumnSorter.Order = SortOrder.Descending;
                }
                else
                {
                    _ColumnSorter.Order = SortOrder.Ascending;
                }
            }
            else
            {
                _ColumnSorter.SortColumn = e.Column;
                _ColumnSorter.Order = SortOrder.Ascending;
            }

            // Perform the sort with these new sort options.
            listViewFiles.Sort();
        }
        
        private void ListViewFiles_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ListViewHitTestInfo info = this.listViewFiles.HitTest(e.Location);
            if (info.Item != null)
            {
                // Each item's Tag holds the FtpFileStruct stored while listing. Double-clicks on
                // files are ignored.
                FtpFileStruct item = (FtpFileStruct)info.Item.Tag;

                if(item.IsDirectory)
                {
                    // The trailing slash makes the new Uri a folder. Without it, resolving the
                    // next name would replace this segment instead of going below it.
                    CurrentDirectory = new Uri(CurrentDirectory, new Uri(item.Name + "/", UriKind.Relative));
                    ListDirectoryContents();
                }
            }
        }

        // Go up one directory from the current directory
        private void toolStripButtonUpDirectory_Click(object sender, EventArgs e)
        {
            if (CurrentDirectory == null) return;
            
            // The parent Uri is rebuilt from scheme, host and port, and its path is put together
            // below from every segment except the first "/" and the last one.
            var newUri = new UriBuilder();
            newUri.Scheme = CurrentDirectory.Scheme;
            newUri.Port   = CurrentDirectory.Port;
            newUri.Host   = CurrentDirectory.Host;
            newUri.Path   = "";

            // For /pub/docs/ the segments are "/", "pub/" and "docs/", so only "pub/" is kept,
            // giving /pub/. At the root there is only "/", the loop does not run and the path
            // stays empty.
            for(var index = 1; index < CurrentDirectory.Segments.Length -1; index++)
            {
                newUri.Path += CurrentDirectory.Segments[index];
            }
            CurrentDirectory = newUri.Uri;
            ListDirectoryContents();
        }

        #region Methods

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The list is loaded before the button state is set, and both rely on ConnectionInfo
            // being set beforehand.
            ListDirectoryContents();
            SetControlVisibility();
        }

        private void SetControlVisibility()
        {
            // The up button can be used only when a non-blank URL is set. This is worked out once,
            // at load.
            var isEnabled = ConnectionInfo != null && !string.IsNullOrWhiteSpace(ConnectionInfo.Url);

            toolStripButtonUpDirectory.Enabled = isEnabled;
        }

        private void ListDirectoryContents()
        {
          try
            {
                // Without connection settings the method returns without changing the list or
                // showing an error.
                if (ConnectionInfo == null || string.IsNullOrEmpty(ConnectionInfo.Url)) return;

                var rootDir = false;
                if(CurrentDirectory == null)
                {
                    rootDir = true;
                    var url = new UriBuilder(ConnectionInfo.Url);
                    CurrentDirectory = url.Uri;
                
                }

                // The connection is reused while its state is Ready. Otherwise a new one is
                // opened, and a failed attempt ends the listing with the error shown in the
                // directory label.
                if (_ftp == null || _ftp.State != RemoteFileState.Ready)
                {
                    if (!Connect()) return;
                }

                if (rootDir)
                {
                    // On the first listing the view moves to the server's home directory. A
                    // trailing "/" is added so that the RelativePath setter treats the last
                    // segment as a folder.
                    var homeDir = _ftp.GetHomeDir();
                    if(!string.IsNullOrEmpty(homeDir))
                        RelativePath = homeDir + (homeDir.EndsWith("/") ? string.Empty : "/");
                }

                labelDirectory.Text = CurrentDirectory.LocalPath;
                var files = _ftp.GetList(CurrentDirectory.LocalPath, null, false);
                // BeginUpdate and EndUpdate bracket the refill so the list is redrawn once and not
                // after every added item.
                listViewFiles.BeginUpdate();
                listViewFiles.Items.Clear();
                listViewFiles.View = View.Details;
                foreach(FtpFileStruct file in files)
                {
                    // Folders are always added. Files are added only when ShowFiles is true.
                    if(file.IsDirectory || ShowFiles)
                    {
                        var item = new ListViewItem();
                        item.Text = file.Name;
                        item.Tag = file;
                        item.ImageKey = file.IsDirectory ? "Folder" : "File";
                        ListViewItem.ListViewSubItem subItem = new ListViewItem.ListViewSubItem();
                        subItem = new ListViewItem.ListViewSubItem();
                        // A folder's size cell stays empty. The sub-items are added in the same
                        // order as the Size and Date columns.
                        if (!file.IsDirectory)
                            subItem.Text = file.Size.ToString();
                        item.SubItems.Add(subItem);
                        subItem = new ListViewItem.ListViewSubItem();
                        subItem.Text = file.CreateTime.ToString();
                        item.SubItems.Add(subItem);
                        listViewFiles.Items.Add(item);
                    }
                }

                listViewFiles.EndUpdate();
            }
          catch(Exception err)
            {
                InfoBox.ShowError(err);
            }
        }

        private bool Connect()
        {
            try
            {
                // The wait cursor and the "Connecting" text show while the blocking connect and
                // login run. The finally block restores the arrow cursor on success and on
                // failure.
                Cursor = Cursors.WaitCursor;
                labelDirectory.Text = Localizable.Strings.Connecting;

                var sr = new RemoteFileWrapperFactory(null);
                // The wrapper is created from the connection settings. Connect opens the session,
                // and Login, called after it with the same settings, signs in.
                _ftp = sr.GetWrapper(ConnectionInfo, false);
                _ftp.Connect(ConnectionInfo);
                _ftp.Login(ConnectionInfo);

                return true;
            }
            catch (Exception ex)
            {
                // On failure the error text takes the place of the directory path in the label,
                // and false tells the caller to stop.
                labelDirectory.Text = ex.Message;

                return false;
            }
            finally
            {
                Cursor = Cursors.Arrow;
            }
        }

        public void Disconnect()
        {
            // Calling this when no wrapper exists does nothing, so it can be called more than
            // once.
            if (_ftp == null)
            {
                return;
            }

            _ftp.Disconnect();
            _ftp.Dispose();
            // Clearing the field makes the next listing open a new connection.
            _ftp = null;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            toolStrip1.Text                 = Localizable.Controls.FtpFileControl_toolStrip1_Text;
            toolStripButtonUpDirectory.Text = Localizable.Controls.FtpFileControl_toolStripButtonUpDirectory_Text;
            FileName.Text                   = Localizable.Controls.FtpFileControl_FileName_Text;
            FileSize.Text                   = Localizable.Controls.FtpFileControl_FileSize_Text;
            FileDate.Text                   = Localizable.Controls.FtpFileControl_FileDate_Text;
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// The sorter is shared with the list view. The column-click handler changes its column and
        /// order, and Sort then applies them.
        /// </summary>
        private readonly ListViewColumnSorter _ColumnSorter;

        /// <summary>
        /// Null until the first successful Connect call, and null again after Disconnect.
        /// </summary>
        private IRemoteFileWrapper _ftp;

        /// <summary>	
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            toolStrip1                          = new ToolStrip();
            toolStripButtonUpDirectory          = new ToolStripButton();
            listViewFiles                       = new ListView();
            FileName                            = new ColumnHeader();
            FileSize                            = new ColumnHeader();
            FileDate                            = new ColumnHeader();
            labelDirectory                      = new Label();
            parameterSupportMarker1             = new ParameterSupportMarker();
            toolStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // toolStrip1
            // 
            toolStrip1.Anchor                   = AnchorStyles.Top | AnchorStyles.Right;
            toolStrip1.BackColor                = System.Drawing.SystemColors.Window;
            toolStrip1.Dock                     = DockStyle.None;
            toolStrip1.GripStyle                = ToolStripGripStyle.Hidden;
            toolStrip1.Items.AddRange(new ToolStripItem[] { toolStripButtonUpDirectory });
            toolStrip1.Location                 = new System.Drawing.Point(416, 0);
            toolStrip1.Name                     = "toolStrip1";
            toolStrip1.RightToLeft              = RightToLeft.Yes;
            toolStrip1.Size                     = new System.Drawing.Size(26, 25);
            toolStrip1.TabIndex                 = 0;
            toolStrip1.Text                     = "toolStrip1";
            // 
            // toolStripButtonUpDirectory
            // 
            toolStripButtonUpDirectory.Alignment = ToolStripItemAlignment.Right;
            toolStripButtonUpDirectory.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButtonUpDirectory.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonUpDirectory.Name     = "toolStripButtonUpDirectory";
            toolStripButtonUpDirectory.Size     = new System.Drawing.Size(23, 22);
            toolStripButtonUpDirectory.Text     = "Up One Directory";
            toolStripButtonUpDirectory.Click   += toolStripButtonUpDirectory_Click;
            // 
            // listViewFiles
            // 
            listViewFiles.Anchor                = (AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
            listViewFiles.BackColor             = System.Drawing.SystemColors.Window;
            listViewFiles.Columns.AddRange(new ColumnHeader[] { FileName, FileSize, FileDate});
            listViewFiles.Location              = new System.Drawing.Point(0, 44);
            listViewFiles.MultiSelect           = false;
            listViewFiles.Name                  = "listViewFiles";
            listViewFiles.Size                  = new System.Drawing.Size(441, 377);
            listViewFiles.TabIndex              = 2;
            listViewFiles.UseCompatibleStateImageBehavior = false;
            // 
            // FileName
            // 
            FileName.Text                       = "Name";
            FileName.Width                      = 200;
            //
            // FileSize
            //
            FileSize.Text                       = "Size";
            //
            // FileDate
            //
            FileDate.Text                       = "Date";
            FileDate.Width                      = 100;
            // 
            // labelDirectory
            // 
            labelDirectory.Anchor               = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            labelDirectory.AutoEllipsis         = true;
            labelDirectory.BackColor            = System.Drawing.SystemColors.Window;
            labelDirectory.Location             = new System.Drawing.Point(4, 6);
            labelDirectory.Name                 = "labelDirectory";
            labelDirectory.Size                 = new System.Drawing.Size(385, 35);
            labelDirectory.TabIndex             = 3;
            // 
            // parameterSupportMarker1
            // 
            parameterSupportMarker1.AllowSkinning = true;
            parameterSupportMarker1.ApplyControlFormatting = false;
            parameterSupportMarker1.AutoScroll  = true;
            parameterSupportMarker1.BackColor   = System.Drawing.SystemColors.Window;
            parameterSupportMarker1.Location    = new System.Drawing.Point(427, 8);
            parameterSupportMarker1.Name        = "parameterSupportMarker1";
            parameterSupportMarker1.Size        = new System.Drawing.Size(14, 16);
            parameterSupportMarker1.TabIndex    = 4;
            parameterSupportMarker1.Visible     = false;
            // 
            // FtpFileControl
            // 
            AutoScaleDimensions                 = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode                       = AutoScaleMode.Font;
            Controls.Add(parameterSupportMarker1);
            Controls.Add(toolStrip1);
            Controls.Add(labelDirectory);
            Controls.Add(listViewFiles);
            helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
            Location                            = new System.Drawing.Point(0, 401);
            Name                                = "FtpFileControl";
            helpProvider.SetShowHelp(this, true);
            Size                                = new System.Drawing.Size(441, 424);
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private ToolStrip               toolStrip1;
        private ToolStripButton         toolStripButtonUpDirectory;
        private ListView                listViewFiles;
        private ColumnHeader            FileName;
        private ColumnHeader            FileDate;
        private ColumnHeader            FileSize;
        private Label                   labelDirectory;

        private ParameterSupportMarker  parameterSupportMarker1;
    }
}
