using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.BaseControls
{
    public partial class FileTextBoxAndButtonWPF : ICleanable
    {
        /// <summary>
        /// Defaults to opening text files; the owner can change FileTypes and FileUsage afterwards.
        /// </summary>
        public FileTextBoxAndButtonWPF()
        {
            InitializeComponent();

            // localize
            FilePathLabel.Content = Selmerel.Localization.Localizable.Controls.FileTextBoxAndButton_labelFilePath_Text;

            // setup file types
            FilePathTextboxAndButton.FileTypes = new FileType[] { FileType.Txt };
            FilePathTextboxAndButton.FileUsage = FileUsage.Read;

            // re-route File Path events
            FilePathTextboxAndButton.FilePathChanged += filePathTextboxAndButton_FilePathChanged;
        }

        /// <summary>
        /// The properties below pass straight through to the hosted FilePathTextboxAndButton, which
        /// holds the state.
        /// </summary>
        public bool OverrideLocalRestriction
        {
            get => FilePathTextboxAndButton.OverrideLocalRestriction;
            set => FilePathTextboxAndButton.OverrideLocalRestriction = value;
        }

        public bool AllowFileEdit
        {
            get => FilePathTextboxAndButton.AllowFileEdit;
            set => FilePathTextboxAndButton.AllowFileEdit = value;
        }

        public bool UncPathVisibility
        {
            get => FilePathTextboxAndButton.UncPathVisibility;
            set => FilePathTextboxAndButton.UncPathVisibility = value;
        }

        public Thickness FilePathTextboxAndButtonMargin
        {
            get => FilePathTextboxAndButton.Margin;
            set => FilePathTextboxAndButton.Margin = value;
        }

        public bool RemoveLeftMargin { get; set; }

        /// <summary>
        /// Write-only. In right-to-left layouts, or when RemoveLeftMargin is set, the inner control
        /// gets 10 extra units of width. The connection layout always gets 30 less. For example,
        /// 300 gives a width of 310 (in those cases) and a layout width of 270.
        /// </summary>
        public int SetWidth
        {
            set
            {
                // RemoveLeftMargin must be set before SetWidth; it is read only at the moment the
                // width is assigned.
                if (RTL || RemoveLeftMargin)
                {
                    FilePathTextboxAndButton.Width = value + 10;
                }

                FilePathTextboxAndButton.UpdateSettingsForConnectionControls(value - 30);
            }
        }

        public string FilePathLabelText
        {
            get => this.FilePathLabel.Content?.ToString();
            set => this.FilePathLabel.Content = value;
        }

        public bool IsDirectory
        {
            get => FilePathTextboxAndButton.IsDirectory;
            set => FilePathTextboxAndButton.IsDirectory = value;
        }

        public FileUsage FileUsage
        {
            get => FilePathTextboxAndButton.FileUsage;
            set => FilePathTextboxAndButton.FileUsage = value;
        }

        public FileType[] FileTypes
        {
            get => FilePathTextboxAndButton.FileTypes;
            set => FilePathTextboxAndButton.FileTypes = value;
        }

        public FileType PriorityFileType
        {
            get => FilePathTextboxAndButton.PriorityFileType;
            set => FilePathTextboxAndButton.PriorityFileType = value;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new FilePath FilePath
        {
            get => FilePathTextboxAndButton.FilePath;
            set => FilePathTextboxAndButton.FilePath = value;
        }

        public string DirectoryDefaultTag
        {
            get => FilePathTextboxAndButton.DirectoryDefaultTag;
            set => FilePathTextboxAndButton.DirectoryDefaultTag = value;
        }

        public bool SuspendFocusBasedNotification
        {
            get => FilePathTextboxAndButton.SuspendFocusBasedNotification;
            set => FilePathTextboxAndButton.SuspendFocusBasedNotification = value;
        }

        /// <summary>
        /// The setter casts to DesignerContext, so the value must be that concrete type or null;
        /// any other IProvidesFileContext throws an InvalidCastException.
        /// </summary>
        public IProvidesFileContext DesignerContext
        {
            get => this.FilePathTextboxAndButton.DesignerContext;
            set => this.FilePathTextboxAndButton.DesignerContext = (DesignerContext)value;
        }

        /// <summary>
        /// Stored only on this control and not passed to the inner control.
        /// </summary>
        public IFileContext FileContext { get; set; }

        public void Clean()
        {
        }

        private void filePathTextboxAndButton_FilePathChanged(object sender, EventArgs e)
        {
            RaiseFilePathChanged();
        }

        public event EventHandler<EventArgs> FilePathChanged;

        /// <summary>
        /// Public so owners can raise the event without the path actually changing.
        /// </summary>
        public void RaiseFilePathChanged()
        {
            FilePathChanged?.Invoke(this, EventArgs.Empty);
        }

        public void SetTextBoxTextAndFocus(string path)
        {
            FilePathTextboxAndButton.SetTextBoxTextAndFocus(path);
        }

        public void AddFileActionDropDownItem(IFileAction action)
        {
            FilePathTextboxAndButton.AddFileActionDropDownItem(action);
        }

        public void RemoveFileActionDropDownItem(IFileAction action)
        {
            FilePathTextboxAndButton.RemoveFileActionDropDownItem(action);
        }

        public void RefreshCommandDropDown()
        {
            FilePathTextboxAndButton.RefreshCommandDropDown();
        }

        /// <summary>
        /// A method to set the margin and width properties of the 'File path:' label.
        /// </summary>
        /// <param name="left">The left value of the margin. This is always the left of the width.</param>
        /// <param name="top">The top value of the margin.</param>
        /// <param name="right">The right value of the margin.</param>
        /// <param name="bottom">The bottom value of the margin.</param>
        /// <param name="width">The width of the 'File path:' label.</param>
        public void SetMarginAndWidthOfFilePathLabel(int left, int top, int right, int bottom, double width)
        {
            FilePathLabel.Margin = new Thickness(left, top, right, bottom);
            FilePathLabel.Width = width;
        }

        /// <summary>
        /// A method to set the margin and width properties of the hosted File Path Textbox and Button control.
        /// </summary>
        /// <param name="left">The left value of the margin. This is always the left of the width.</param>
        /// <param name="top">The top value of the margin.</param>
        /// <param name="right">The right value of the margin.</param>
        /// <param name="bottom">The bottom value of the margin.</param>
        /// <param name="width">The width of the Filepath Textbox and Button.</param>
        public void SetMarginAndWidthOfFilePathTextboxAndButton(int left, int top, int right, int bottom, double width)
        {
            this.FilePathTextboxAndButton.Margin = new Thickness(left, top, right, bottom);
            this.FilePathTextboxAndButton.Width = width;
        }
    }
}
