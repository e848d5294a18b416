/*
 * Shows an exception or an ErrorInfo as a tree of nested errors, with the details of the selected
 * node in a text box beside it. The static Show methods create a dialog and assign Exception
 * and/or ErrorInfo. Each setter rebuilds the tree under one reused root node, whose tag holds the
 * top message, and may then select the deepest node. Selecting any node renders its tag through
 * TreeViewException_SelectedItemChanged. The clipboard and email buttons act on the stored
 * exception or error info.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Support;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.ComponentModel;

namespace Selmerel.IDE
{
	public partial class FormShowExceptionDetailWPF : BaseWindowWpf
	{
	    /// <summary>
	    /// Root node of the tree, created once in AddDelegates and detached and refilled on every
	    /// rebuild.
	    /// </summary>
	    private TreeViewNode treeAllMessagesNode;
		private ErrorInfo _ErrorInfo;
		private Exception? _Exception;

		private FormShowExceptionDetailWPF()
		{
			InitializeComponent();
			// AddDelegates must run here because it creates treeAllMessagesNode, which the
			// property setters use during object initialization.
			AddDelegates();
			pictureBoxCopyToClipboard.ToolTip = Localizable.Strings.CopyToClipboard;
			pictureBoxSendEmail.ToolTip = Localizable.Strings.SendEmail;
			imageCopyToClipboard.Source = IconManager.GetIcon(Localizable.Images.CopyToClipBoard);
			imageSendEmail.Source = IconManager.GetIcon(Localizable.Images.PictureBoxSendEmail);
		}

	    private bool IsApiError => ErrorInfo != null && ErrorInfo.IsAPIException;

	    private bool IsApiException
	    {
	        get
	        {
	            if (Exception is CPException cpException)
	            {
	                return cpException.ErrorInfo?.IsAPIException ?? false;
	            }

	            return false;
	        }
	    }

		/// <summary>
		/// Static, so a value set by ShowErrorInfo stays in force for every later window, including
		/// those opened through ShowExceptionDetail, until it is set again.
		/// </summary>
		private static bool SelectApiErrorNode { get; set; }

	    private void bitmapButtonOK_Click(object? sender, EventArgs? e)
		{
			Close();
		}
        private void HandleTreeNodeSelected()
        {
            // Walks from the root through the first child at each level to the innermost error,
            // e.g. All Messages > Outer > Inner ends on Inner, then selects it and scrolls it into
            // view. Runs only for API errors, taken from ErrorInfo or from a CPException's
            // ErrorInfo.
            if (!IsApiError && !IsApiException) return;
            var current = treeAllMessagesNode;

            while (current.Items!.Count > 0)
            {
                current = current.Items[0] as TreeViewNode;
            }

            if (current != null)
            {
                current.IsSelected = true;
                current.BringIntoView();
            }

            treeViewException.SelectedNode = current;
        }

        private void pictureBoxCopyToClipBoard_Click(object? sender, EventArgs? e)
		{
			// The stored exception is preferred, error info is copied only when no exception was
			// given, and nothing happens when neither is set.
			if (_Exception != null)
			{
				CopytoClipBoard(this, _Exception);
				return;
			}

			if (_ErrorInfo != null)
			{
				CopytoClipBoard(this, _ErrorInfo);
				return;
			}
		}

		private void pictureBoxSendEmail_Click(object? sender, EventArgs? e)
		{
			SendEMail();
		}

		private void SendEMail()
		{
			try
			{
				// Only CPException is caught and shown; other exceptions propagate to the caller.
				new Support().EmailToSelmerel(_ErrorInfo!);
			}
			catch (CPException exception)
			{
				InfoBoxWPF.ShowError(exception);
			}
		}

		public static void CopytoClipBoard(Window? owner, string message)
		{
			try
			{
				// Any failure while clearing or setting the clipboard is shown as an error, and
				// the success message is skipped.
				Clipboard.Clear();
				Clipboard.SetData(DataFormats.Text, message);
				InfoBoxWPF.ShowMessage(owner, Localizable.Messages.TextCopiedSuccessfully.Text);
			}
			catch (Exception exception)
			{
				InfoBoxWPF.ShowError(exception);
			}
		}

		public static void CopytoClipBoard(Window? owner, ErrorInfo errorInfo)
		{
			CopytoClipBoard(owner, errorInfo.GetDetailDeep());
		}

		public static void CopytoClipBoard(Window? owner, Exception ex)
		{
			CopytoClipBoard(owner, ex.GetDetailsDeep());
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			buttonOk.Content = Localizable.Controls.FormShowExceptionDetail_bitmapButtonOK_Text;
			labelDetails.Text = Localizable.Controls.FormShowExceptionDetail_labelDetails_Text;
			labelTreeView.Text = Localizable.Controls.FormShowExceptionDetail_labelTreeView_Text;
			Title = Localizable.Controls.FormShowExceptionDetail_Text;
		}

		[Browsable(false)]
		private Exception? Exception
		{
			get => _Exception;
			set
			{
				pictureBoxSendEmail.Visibility = Visibility.Visible;
				_Exception = value;
				RefreshView();
				if (SelectApiErrorNode)
				{
					HandleTreeNodeSelected();
				}
			}
		}
        
		private ErrorInfo? ErrorInfo
		{
			get => _ErrorInfo;
			set
			{
				// A null value is stored but leaves the tree and the buttons unchanged.
				_ErrorInfo = value;
				if (_ErrorInfo != null)
				{
					pictureBoxSendEmail.Visibility = Visibility.Visible;
					RefreshViewWithErrorInfo();
				    if (SelectApiErrorNode)
				    {
				        HandleTreeNodeSelected();
				    }
				}
			}
		}

		private void RefreshViewWithErrorInfo()
		{
			ClearExistingTree();
			// The root is re-added before the design-mode and null checks, so the tree always
			// shows at least the root.
			this.treeViewException.Items.Add(this.treeAllMessagesNode);
			if (DesignerProperties.GetIsInDesignMode(this))
			{
				return;
			}

			if (_ErrorInfo == null)
			{
				return;
			}

			ErrorInfo errorInfo = _ErrorInfo;
            this.treeAllMessagesNode.Tag = errorInfo.Message;
			TreeViewNode? treeViewNode = null;
			// Each inner error info is nested under the previous node, giving one vertical chain:
			// two inner levels yield All Messages > Outer > Middle > Innermost.
			while (errorInfo != null)
			{
				var node = new TreeViewNode(errorInfo.ExceptionClassName) { Tag = errorInfo };
				if (treeViewNode != null)
				{
					treeViewNode.Items.Add(node);
				}
				else
				{
					this.treeAllMessagesNode.Items.Add(node);
				}

				treeViewNode = node;
				errorInfo = errorInfo.InnerErrorInfo!;
			}

            this.treeAllMessagesNode.ExpandAll();
            // Selecting the root raises SelectedItemChanged, which shows the top message;
            // HandleTreeNodeSelected may move the selection afterwards.
            this.treeAllMessagesNode.IsSelected = true;
		}

		private void ClearExistingTree()
		{
			this.treeViewException.Items.Clear();
			// The root's own children are cleared too, since the same root is reused for every
			// rebuild.
			this.treeAllMessagesNode.Items.Clear();
		}

		private void AddDelegates()
		{
			this.treeViewException.SelectedItemChanged += new System.Windows.RoutedPropertyChangedEventHandler<object>(this.TreeViewException_SelectedItemChanged);
            this.treeAllMessagesNode = new TreeViewNode(Localizable.Strings.AllMessages);
        }

		private void TreeViewException_SelectedItemChanged(object? sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
		{
			if (e.NewValue is TreeViewNode treeViewNode)
			{
				// Exceptions and error infos give their details, the root's string tag is shown as
				// is, and a null or other tag leaves the box empty.
				string text = treeViewNode.Tag switch
				{
					Exception exception => exception.GetDetails(),
					ErrorInfo errorInfo => errorInfo.GetDetails(),
					string str => str,
					_ => string.Empty,
				};
				richTextBoxDetails.Document.Blocks.Clear();
				richTextBoxDetails.Document.Blocks.Add(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(text)));
			}
		}

		private void RefreshView()
		{
			ClearExistingTree();
			treeViewException.Items.Add(treeAllMessagesNode);

			if (DesignerProperties.GetIsInDesignMode(this))
			{
				return;
			}

			if (_Exception == null)
			{
				return;
			}

            treeAllMessagesNode.Tag = _Exception.Message;
			// An AggregateException adds one top-level branch per inner exception and no node of
			// its own; any other exception forms a single branch.
			foreach (Exception exception in GetExceptionsList(_Exception))
			{
				AddExceptionNode(exception, treeAllMessagesNode);
			}

            treeAllMessagesNode.ExpandAll();
            treeViewException.SelectedNode = treeAllMessagesNode;
        }

		private List<Exception> GetExceptionsList(Exception ex)
		{
			var exceptionList = new List<Exception>();
			if (ex is AggregateException aggregateException)
			{
				exceptionList.AddRange(aggregateException.InnerExceptions);
			}
			else
			{
				exceptionList.Add(ex);
			}

			return exceptionList;
		}

		private void AddExceptionNode(Exception ex, TreeViewNode root)
		{
			// Nodes are labeled with the full type name, and each InnerException is nested
			// recursively below its outer exception, so an outer with one inner gives Outer >
			// Inner.
			var node = new TreeViewNode(ex.GetType().FullName) { Tag = ex };
			if (ex.InnerException != null)
			{
				AddExceptionNode(ex.InnerException, node);
			}

			root.Items!.Add(node);
		}

		public static void ShowExceptionDetail(Exception ex)
		{
			ShowExceptionDetail(null, ex);
		}

		public static void ShowExceptionDetail(Window? owner, Exception ex)
		{
			new FormShowExceptionDetailWPF()
			{
				// Initializers run in order, so the exception tree is built first and then
				// replaced by the error-info tree, because ErrorInfo gets a non-null value from
				// either side of the expression.
				WindowStartupLocation = WindowStartupLocation.CenterScreen,
				Exception = ex,
				ErrorInfo = (ex as CPException)?.ErrorInfo ?? new ErrorInfo(ex)
			}.ShowDialog();
		}

		public static void ShowErrorInfo(ErrorInfo errorInfo,bool selectApiErrorNode=false, Window? owner = null)
		{
		    // The flag is stored before the window is created so the ErrorInfo setter sees it.
		    SelectApiErrorNode = selectApiErrorNode;
			ShowErrorInfo(null, errorInfo);
		}

		public static void ShowErrorInfo(Window? owner, ErrorInfo errorInfo)
		{
			new FormShowExceptionDetailWPF()
			{
				WindowStartupLocation = WindowStartupLocation.CenterScreen,
				ErrorInfo = errorInfo
			}.ShowDialog();
		}
	}
}
