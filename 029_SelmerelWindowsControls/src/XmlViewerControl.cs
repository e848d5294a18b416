/*
 * Shows XML in an embedded web browser by writing the assigned XML to a temporary .xml file and
 * navigating the browser to it. Setting XmlData triggers that save and load, and when ReadOnly is
 * false EnableEditing runs after the refresh and again after each navigation. While the browser
 * has focus, the parent form's accept button is taken off and kept, then put back when the body
 * panel is left. The temporary file is deleted when the control is disposed.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Summary description for XmlViewerControl.
	/// </summary>
	public class XmlViewerControl : BaseUserControl
	{
		/// <summary>
		/// Holds the parent form's accept button while the browser has focus, so panelBody_Leave
		/// can restore it.
		/// </summary>
		private Button _FormAcceptButton;
		/// <summary>
		/// Replaced on every refresh; the Disposed handler deletes only the file it names at that
		/// time.
		/// </summary>
		private string _TempFilePath;
		private string _XmlData;
		private IContainer components = null;
		private WebBrowser _WebBrowserXml;
		private Panel _PanelBody;

		#region Properties

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string XmlData
		{
			get
			{
				SetCurrentXml();
				return _XmlData;
            }
			set
			{
				_XmlData = value;
				// Assigning null stores null, but RefreshView then returns early and the browser
				// keeps its previous page.
				RefreshView();
			}
		}

		[Browsable(false)]
		public bool ReadOnly { get; set; } = true;
		#endregion

		#region Constructor
		public XmlViewerControl()
		{
			InitializeComponent();

			AddDelegates();
		}
		#endregion

		private void AddDelegates()
		{
			Disposed += new EventHandler(XmlViewerControl_Disposed);
			_WebBrowserXml.GotFocus += new EventHandler(webBrowserXml_GotFocus);
			_PanelBody.Leave += new EventHandler(panelBody_Leave);
			_WebBrowserXml.Navigated += new WebBrowserNavigatedEventHandler(webBrowserXml_Navigated);
		}
		private void RefreshView()
		{
			if (_XmlData == null)
				return;

			try
			{
				// Each refresh builds a new temp path ending in .xml.
				_TempFilePath = TempFileManager.GetTempFileName($"XmlViewer", null) + ".xml";

				new XmlPersister().SaveXml(_XmlData, _TempFilePath);
				_WebBrowserXml.Navigate(_TempFilePath);
				if (!ReadOnly)
				{
					EnableEditing();
				}
			}
			catch (CPPersistenceException cpEx)
			{
				InfoBox.ShowError(cpEx);
			}
		}

		#region Sets the Current XML
		private void SetCurrentXml()
		{
		}
		#endregion
	
		#region Enable Editing
		private void EnableEditing()
		{
		}

		private void webBrowserXml_Navigated(object sender, WebBrowserNavigatedEventArgs e)
		{
			if (!this.ReadOnly)
			{
				this.EnableEditing();
			}
		}

		private void XmlViewerControl_Disposed(object sender, EventArgs e)
		{
			// Nothing is deleted if no XML was ever shown; an IOException is reported rather than
			// rethrown.
			if (_TempFilePath != null)
				if (FilePath.FileExists(_TempFilePath, null))
					try
					{
						FilePath.DeleteFile(_TempFilePath, null);
					}
					catch (System.IO.IOException ex)
					{
						InfoBox.ShowError(ex, string.Format(Localizable.Messages.TemporaryFileUsedToViewXmlCantBeDeleted_ReasonP0.Text, ex.Message));
					}
		}
		#endregion

		private void panelBody_Leave(object sender, EventArgs e)
		{
			if (ParentForm != null && _FormAcceptButton != null)
			{
				ParentForm.AcceptButton = _FormAcceptButton;
			}
		}

		private void webBrowserXml_GotFocus(object sender, EventArgs e)
		{
			if (ParentForm != null && ParentForm.AcceptButton != null)
			{
				// The cast yields null for a non-Button accept button, which is still cleared and
				// then never restored.
				_FormAcceptButton = ParentForm.AcceptButton as Button;
				ParentForm.AcceptButton = null;
			}
			_WebBrowserXml.Focus();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this._WebBrowserXml = new WebBrowser();
			this._PanelBody = new Panel();
			this._PanelBody.SuspendLayout();
			this.SuspendLayout();
			// 
			// webBrowserXml
			// 
			this._WebBrowserXml.Dock = DockStyle.Fill;
			this._WebBrowserXml.Location = new Point(0, 0);
			this._WebBrowserXml.MinimumSize = new Size(20, 20);
			this._WebBrowserXml.Name = "webBrowserXml";
			this._WebBrowserXml.Size = new Size(369, 247);
			this._WebBrowserXml.TabIndex = 0;
			// 
			// panelBody
			// 
			this._PanelBody.BorderStyle = BorderStyle.None;
			this._PanelBody.Controls.Add(this._WebBrowserXml);
			this._PanelBody.Dock = DockStyle.Fill;
			this._PanelBody.Location = new Point(0, 0);
			this._PanelBody.Name = "panelBody";
			this._PanelBody.Size = new Size(371, 249);
			this._PanelBody.TabIndex = 1;
			// 
			// XmlViewerControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this._PanelBody);
			this.Name = "XmlViewerControl";
			this.Size = new Size(371, 249);
			this._PanelBody.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

	}
}
