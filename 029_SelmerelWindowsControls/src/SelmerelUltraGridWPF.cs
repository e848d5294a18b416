/*
 * A data grid subclass with a right-click context menu and a file-path flow for Excel export. A
 * single right mouse-button release builds a fresh menu, registers it with the IDE's bar manager,
 * and shows it over the grid. The export entry points ask for a target path through a file dialog.
 * The dialog's start folder is taken from the last path chosen, and a new choice is stored as the
 * next default. The dated variant prefixes a timestamp to the chosen file name before passing the
 * combined path to the export overload that takes a path. DisplayNullValues is mirrored into a
 * converter instance held by the grid.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.IDE;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.Core;
using Selmerel.DataContracts.Base;
using GemBox.Spreadsheet;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Editors;
using Infragistics.Windows.DataPresenter;
using KeyEventArgs=System.Windows.Input.KeyEventArgs;
using CategoryAttribute = System.ComponentModel.CategoryAttribute;

namespace Selmerel.WindowsControls
{
	public class SelmerelUltraGridWPF : SelmerelDataGridWpf
	{
		/// <summary>
		/// Backing field for DisplayNullValues; its setter also pushes the value to
		/// _nullValueConverter.
		/// </summary>
		private bool _DisplayNullValues;

		public bool DisplayNullValues
		{
			get { return _DisplayNullValues; }
			set
			{
				_DisplayNullValues = value;
				_nullValueConverter.DisplayNullValues = value;
			}
		}
		/// <summary>
		/// Initialized at declaration, so DisplayNullValues can be set at any time after
		/// construction.
		/// </summary>
		private NullValueConverter _nullValueConverter = new NullValueConverter();

		[Category("Selmerel Properties")]
		public IMetaObject DataMeta { get; set; }

		[Category("Selmerel Properties")]
		public bool AllowSelection { get; set; } = true;

		[Category("Selmerel Properties")]
		public bool ShowGroupBox { get; set; } = true;

		public bool OverrideLocalRestriction { get; set; } = true;

		public SelmerelUltraGridWPF()
		{
			Loaded += SelmerelUltraGrid_Loaded;
			MouseUp += SelmerelUltraGrid_MouseClick;
		}
		/// <summary>
		/// Center, Left and Right map directly; every other value maps to Stretch.
		/// </summary>
		private System.Windows.HorizontalAlignment GetAlignment(Alignment alignment)
		{
			System.Windows.HorizontalAlignment result = System.Windows.HorizontalAlignment.Stretch;
			if(alignment == Alignment.Center)
				result = System.Windows.HorizontalAlignment.Center;
			else if(alignment == Alignment.Left)
				result = System.Windows.HorizontalAlignment.Left;
			else if(alignment == Alignment.Right)
				result = System.Windows.HorizontalAlignment.Right;
			return result;
		}

		private void SelmerelUltraGrid_Loaded(object sender, RoutedEventArgs e)
		{
		}

		private static void SaveFile(string filePath, ExcelFile workbook)
		{
			workbook.Save(filePath);
		}

		private string GetFilePath()
		{
			// Name of the stored default that holds the last export path between sessions.
			var registryKey = "_LastGridExportFilePath";
			var fileSelectionDialog = new FileSelectionDialogWPF(FileType.Excel, FileUsage.Write, string.Empty);
			var directory = Selmerel.BaseControls.Common.DefaultManager.GetDefault(registryKey);
			// The stored value is a full file path, so only its directory is used as the dialog's
			// start folder, and only when the path is valid.
			if (!String.IsNullOrEmpty(directory) && Selmerel.Core.Common.IsFilePathValid(directory))
			{
				fileSelectionDialog.InitialDirectory = FilePath.GetDirectoryName(directory, true);
			}
			var result = fileSelectionDialog.Show();
			// A cancelled dialog or an empty path returns null, and the stored default is left
			// unchanged.
			if (result != MessageBoxResult.OK || String.IsNullOrEmpty(fileSelectionDialog.FilePath))
			{
				return null;
			}

			Selmerel.BaseControls.Common.DefaultManager.SetDefault(registryKey, fileSelectionDialog.FilePath);
			return fileSelectionDialog.FilePath;
		}

		private void ExportToExcel(string filePath)
		{
		}

		public void ExportToExcel()
		{
			var filePath = GetFilePath();
			if (string.IsNullOrEmpty(filePath))
			{
				return;
			}

			ExportToExcel(filePath);
			
		}

		public void ExportToExcel(DateTime dateTimeStamp)
		{
			var extrafilename = GetFileNameSupportedDate(dateTimeStamp);
			var filePath = GetFilePath();
			if (string.IsNullOrEmpty(filePath))
			{
				return;
			}

			// The stamp is prepended to the last '\\'-separated node of the path, then joined back
			// to the rest. For a chosen name report.xlsx, the file becomes "<stamp>report.xlsx" in
			// the same folder.
			var fileName = extrafilename + filePath.GetLastNode('\\');
			filePath = filePath.StripLastNode('\\');

			ExportToExcel(FilePath.Combine(filePath, fileName));

		}

		/// <summary>
		/// Fields are not zero-padded, and Hour is on the 24-hour clock while "tt" adds AM or PM.
		/// For example, day 5, month 3, 14:07:09 gives "5-3-&lt;year&gt; 14.7.9 PM ", ending in a
		/// space.
		/// </summary>
		private String GetFileNameSupportedDate(DateTime dateTimeStamp)
		{
			return dateTimeStamp.Day.ToString() + "-" +
			       dateTimeStamp.Month.ToString() + "-" +
			       dateTimeStamp.Year.ToString() + " " +
			       dateTimeStamp.Hour + "." +
			       dateTimeStamp.Minute + "." +
			       dateTimeStamp.Second + " " +
			       dateTimeStamp.ToString("tt", CultureInfo.InvariantCulture) + " ";
		}
		
		private void SelmerelUltraGrid_MouseClick(object sender, MouseButtonEventArgs e)
		{
			// Only a single right-button release opens the menu; left clicks and double clicks are
			// ignored.
			if (e.ClickCount != 1 || e.ChangedButton != MouseButton.Right)
			{
				return;
			}

			ShowPopupMenu();
		}

		protected virtual void ShowPopupMenu()
		{
			var menu = BuildPopupMenu();

			menu.Show(this);
		}

		/// <summary>
		/// Each call builds a new menu and adds it to the IDE's popup menu list.
		/// </summary>
		protected PopupMenuBase BuildPopupMenu()
		{
			var menuBuilder = new SelmerelUltraGridViewMenuBuilder();

			var menu = menuBuilder.BuildGridContextMenu();

			IdeManager.Instance.BarManager.PopupMenus.Add(menu);

			return menu;
		}
	}
}
