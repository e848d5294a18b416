/*
 * Builds, in code, a GroupBox holding a StackPanel holding a FileTextBoxAndButtonWPF, and forwards
 * most of the inner control's properties and its FilePathChanged event. FilePath is also a
 * dependency property whose change callback writes through to the inner control, substituting an
 * empty FilePath for null. Hiding the group box strips header, border, margin and label and binds
 * the inner text box width to the control's actual width. Outside design mode, changing content
 * moves the group box into the new content.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.BaseControls
{
	public class FileTextBoxWithButtonControlWPF : BaseUserControlWPF, ICleanable
	{
		public FileTextBoxAndButtonWPF FileTextBoxControl;
		public StackPanel RootPanel;
		public GroupBox FilePathGroupBox;
		private bool _FilePathBorderVisible;
		private bool _GroupBoxVisible;

		/// <summary>
		/// Backs Description; the header is set from another localized string in the constructor
		/// and only follows this field once Description is assigned.
		/// </summary>
		private string _description = Strings.FileLocation;

		public FileTextBoxWithButtonControlWPF()
		{
			RootPanel = new StackPanel();

			FileTextBoxControl = new FileTextBoxAndButtonWPF();
			FilePathGroupBox = new GroupBox();

			FilePathGroupBox.Margin = new Thickness(0);

			LocalizeStrings();

			FileTextBoxControl.Margin = new Thickness(0, 5, 0, 0);
			FileTextBoxControl.AllowFileEdit = true;
			FileTextBoxControl.AllowSkinning = true;
			FileTextBoxControl.ApplyControlFormatting = false;
			FileTextBoxControl.DesignerContext = null;
			FileTextBoxControl.DirectoryDefaultTag = "GeneralDirectory";
			FileTextBoxControl.FileContext = null;
			FileTextBoxControl.FilePathLabelText = "File Path:";
			FileTextBoxControl.FileTypes = new FileType[] { FileType.Txt };
			FileTextBoxControl.FileUsage = FileUsage.Read;
			FileTextBoxControl.IsDirectory = false;
			FileTextBoxControl.Name = nameof(FileTextBoxControl);
			FileTextBoxControl.RemoveLeftMargin = false;
			FileTextBoxControl.SuspendFocusBasedNotification = false;
			FileTextBoxControl.TabIndex = 0;

			FileTextBoxControl.HorizontalAlignment = HorizontalAlignment.Stretch;
			FilePathGroupBox.HorizontalAlignment = HorizontalAlignment.Stretch;
			FilePathGroupBox.Name = $"{nameof(FilePathGroupBox)}";
			FilePathGroupBox.Header = Selmerel.Localization.Localizable.Controls.FileTextBoxWithButtonControl_groupBoxFilePath_Text;
			// Setting both flags to true here only records them, since their setters act only on
			// false.
			FilePathBorderVisible = true;
			GroupboxVisible = true;
			FilePathGroupBox.TabIndex = 21;

			// The group box hosts RootPanel; panels passed to AddRuntimeControl are stacked below
			// the file control.
			RootPanel.Children.Add(this.FileTextBoxControl);
			((IAddChild)FilePathGroupBox).AddChild(RootPanel);

			FileTextBoxControl.FilePathChanged += fileTextBoxControl_FilePathChanged;

			this.HorizontalAlignment = HorizontalAlignment.Stretch;
		}

		/// <summary>
		/// Appends under the file control in RootPanel, so the panel appears inside the same group
		/// box.
		/// </summary>
		public void AddRuntimeControl(StackPanel stackPanel)
		{
			RootPanel.Children.Add(stackPanel);
		}

		/// <summary>
		/// Outside design mode newContent must implement IAddChild, or the cast throws.
		/// </summary>
		protected override void OnContentChanged(object oldContent, object newContent)
		{
			if (DesignMode)
			{
				return;
			}

			((IAddChild)newContent).AddChild(FilePathGroupBox);
		}

		/// <summary>
		/// Passed to the inner control, which widens itself by 10 for right-to-left or
		/// RemoveLeftMargin and sizes its connection controls to value minus 30.
		/// </summary>
		public int SetWidth
		{
			set { FileTextBoxControl.SetWidth = value; }
		}

		public bool RemoveLeftMargin
		{
			set { FileTextBoxControl.RemoveLeftMargin = value; }
		}

		public Thickness FileTextBoxControlMargin
		{
			get => FileTextBoxControl.FilePathTextboxAndButtonMargin;
			set => FileTextBoxControl.FilePathTextboxAndButtonMargin = value;
		}

		public bool UncPathVisibility
		{
			get => FileTextBoxControl.UncPathVisibility;
			set => FileTextBoxControl.UncPathVisibility = value;
		}

		public virtual IProvidesFileContext FileContextProvider
        {
            get => this.FileTextBoxControl.DesignerContext;
            set => this.FileTextBoxControl.DesignerContext = value;
        }

        public bool OverrideLocalRestriction
        {
            get => FileTextBoxControl.OverrideLocalRestriction;
            set => FileTextBoxControl.OverrideLocalRestriction = value;
        }

        [Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual IFileContext FileContext
		{
			get => FileTextBoxControl.FileContext;
			set => FileTextBoxControl.FileContext = value;
		}

		public string Description
		{
			get { return _description; }
			set { _description = value; FilePathGroupBox.Header = value; }
		}

		/// <summary>
		/// Only false has an effect, zeroing the border; setting true later does not restore it.
		/// </summary>
		public bool FilePathBorderVisible
		{
			get { return _FilePathBorderVisible; }
			set
			{
				_FilePathBorderVisible = value;
				if (!value)
				{
					FilePathGroupBox.BorderThickness = new Thickness(0);
				}
			}
		}

		/// <summary>
		/// Only false has an effect, through HandleGroupBoxVisibilty; setting true later does not
		/// undo it.
		/// </summary>
		public bool GroupboxVisible
		{
			get { return _GroupBoxVisible; }
			set
			{
				_GroupBoxVisible = value;
				if (!value)
				{
					HandleGroupBoxVisibilty();
				}
			}
		}

		/// <summary>
		/// Reduces the group box to a bare container so only the text box and button remain. A
		/// WidthConverter binding with parameter 0 then keeps the inner text box as wide as the
		/// file control. On Mac the group box background is also made transparent.
		/// </summary>
		private void HandleGroupBoxVisibilty()
		{
			FilePathGroupBox.Header = null;
			FilePathGroupBox.BorderThickness = new Thickness(0);
			FileTextBoxControl.Margin = new Thickness(0);
			FileTextBoxControl.FilePathLabel.Visibility = Visibility.Collapsed;

			var binding = new Binding("ActualWidth")
			{
				Source = FileTextBoxControl,
				Converter = new WidthConverter(),
				ConverterParameter = 0
			};

			FileTextBoxControl.FilePathTextboxAndButton.SetBinding(FrameworkElement.WidthProperty, binding);

			if (JaldaLinContext.IsMac)
			{
				FilePathGroupBox.Background = Brushes.Transparent;
			}
		}

		/// <summary>
		/// Registered with a null default; each change goes through OnFilePathPropertyChanged to
		/// the CLR FilePath, which stores the value on the inner control.
		/// </summary>
		public static readonly DependencyProperty FilePathProperty = DependencyProperty.Register("FilePath", typeof(FilePath), typeof(FileTextBoxWithButtonControlWPF), new PropertyMetadata(null, OnFilePathPropertyChanged));

		private static void OnFilePathPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var fileTextBoxControl = d as FileTextBoxWithButtonControlWPF;
			if (fileTextBoxControl == null)
			{
				return;
			}

			var newFilePath = e.NewValue as FilePath;
			fileTextBoxControl.SetFilePath(newFilePath);
		}


		/// <summary>
		/// Null becomes a new FilePath, so the inner control never receives null by this route.
		/// </summary>
		private void SetFilePath(FilePath filePath)
		{
			FilePath = filePath ?? new FilePath();
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new FilePath FilePath
		{
			get => FileTextBoxControl.FilePath;
			set => FileTextBoxControl.FilePath = value;
		}

		public bool AllowFileEdit
		{
			get => FileTextBoxControl.AllowFileEdit;
			set => FileTextBoxControl.AllowFileEdit = value;
		}

		public virtual bool IsDirectory
		{
			get => FileTextBoxControl.IsDirectory;
			set => FileTextBoxControl.IsDirectory = value;
		}

		public FileUsage FileUsage
		{
			get => FileTextBoxControl.FileUsage;
			set => FileTextBoxControl.FileUsage = value;
		}

		public FileType[] FileTypes
		{
			get => FileTextBoxControl.FileTypes;
			set => FileTextBoxControl.FileTypes = value;
		}

		public FileType PriorityFileType
		{
			get => FileTextBoxControl.PriorityFileType;
			set => FileTextBoxControl.PriorityFileType = value;
		}

		public string FilePathLabelText
		{
			get => FileTextBoxControl.FilePathLabelText;
			set => FileTextBoxControl.FilePathLabelText = value;
		}

		public string DirectoryDefaultTag
		{
			get => FileTextBoxControl.DirectoryDefaultTag;
			set => FileTextBoxControl.DirectoryDefaultTag = value;
		}

		public bool SuspendFocusBasedNotification
		{
			get => FileTextBoxControl.SuspendFocusBasedNotification;
			set => FileTextBoxControl.SuspendFocusBasedNotification = value;
		}

		public void Clean()
		{
		}

		/// <summary>
		/// Re-raises the inner control's event with this control as sender.
		/// </summary>
		private void fileTextBoxControl_FilePathChanged(object sender, EventArgs e)
		{
			RaiseFilePathChanged();
		}

		/// <summary>
		/// Raises the FilePathChanged event.
		/// </summary>
		public void RaiseFilePathChanged()
		{
			FilePathChanged?.Invoke(this, EventArgs.Empty);
		}
		public event EventHandler<EventArgs> FilePathChanged;

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
		}
	}
}
