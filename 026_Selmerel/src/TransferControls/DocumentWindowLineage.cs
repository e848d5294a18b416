/*
 * Document window that shows a read-only lineage diagram for one item path. ShowLineage fetches
 * the lineage graph and either reuses an open lineage window or creates one through the IDE
 * manager. It then sets the graph, the filter and the item path, in that order. Setting the graph
 * goes through CurrentInstance into the view's document. When the document raises a path change,
 * the window title is updated. The window never reports itself dirty or savable.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public class DocumentWindowLineage : DocumentWindowDiagram
	{
		#region Members
		private System.ComponentModel.IContainer components;
		protected 	DiagramViewLineage		diagramLineage;
		private LineageFilter _LineageFilter;

		#endregion

		#region Constructors

		public DocumentWindowLineage()
		{
			// This call is required by the Win Form Designer.
			InitializeComponent();
			
			this.Image = IconManager.GetImage( Localizable.Images.Lineage16 );
			this.MruTag = "Lineage";

			if(!this.DesignMode)
			{		
				BuildToolbar(this.diagramLineage);
			}
			// This must follow InitializeComponent, which is where diagramLineage is created.
			this.diagramLineage.LineageDocument.ItemPathChanged += 
				new EventHandler<EventArgs>(LineageDocument_ItemPathChanged);
		}

		#endregion

		#region Properties

		public override DiagramViewBase DiagramView
		{
			get { return this.diagramLineage; }
		}
        
		public LineageGraph LineageGraph
		{
			get { return this.CurrentInstance as LineageGraph; }
			set { this.CurrentInstance = value; }
		}

		/// <summary>
		/// Both properties are fixed to false, so the window never reports unsaved changes.
		/// </summary>
		public override bool IsDirty
		{
			get { return false; }
		}

		public override bool CanSave
		{
			get { return false; }
		}

		public LineageFilter LineageFilter
		{
			get{ return _LineageFilter; }
			set{ _LineageFilter = value; }
		}

		
		public string ItemPath
		{
			get { return this.diagramLineage.LineageDocument.ItemPath; }
			set { this.diagramLineage.LineageDocument.ItemPath = value; }
		}

		private void LineageDocument_ItemPathChanged(object sender, EventArgs e)
		{
			this.SetTitle(this.diagramLineage.LineageDocument.ItemPath);
		}

		#endregion

		#region Methods

		protected override void ResetDirty(IPersistable value)
		{
		}

		protected override void OnCurrentInstanceChanged() 
		{
			try
			{
				// A CurrentInstance that is not a LineageGraph throws here, and the error is shown
				// in a box instead of propagating. A null instance casts without throwing.
				this.diagramLineage.LineageDocument.Graph = (LineageGraph) this.CurrentInstance;
			}
			catch(Exception ex)
			{
				InfoBox.ShowError(this, ex);
			}
		}

		protected override DiagramToolbarBuilder GetToolbarBuilder(IIdeManager ideManager)
		{
			return new LineageToolbarBuilder();
		}

		private void SetTitle(string value) 
		{
			// The window text and the title bar text both come from the localized format string,
			// with the item path as its first argument.
			base.TitleBarText = this.Text = string.Format(Localizable.Strings.LineageForP0, value);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		private void InitializeComponent() 
		{
			this.diagramLineage = new DiagramViewLineage();
			this.SuspendLayout();
			// 
			// toolBarDiagram
			// 
			this.toolBarDiagram.Size = new System.Drawing.Size(838, 23);
			// 
			// diagramViewLinage
			// 
			this.diagramLineage.ArrowMoveLarge = 10;
			this.diagramLineage.ArrowMoveSmall = 1;
			this.diagramLineage.BackColor = System.Drawing.Color.SeaShell;
			this.diagramLineage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.diagramLineage.HoverDelay = 300;
			this.diagramLineage.IsFrozen = false;
			this.diagramLineage.Location = new System.Drawing.Point(0, 23);
			this.diagramLineage.Name = "diagramViewLinage";
			this.diagramLineage.Size = new System.Drawing.Size(838, 680);
			this.diagramLineage.TabIndex = 3;
			// 
			// DocumentWindowLinage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.diagramLineage);
			this.Name = "DocumentWindowLineage";
			this.Size = new System.Drawing.Size(838, 703);
			this.Controls.SetChildIndex(this.toolBarDiagram, 0);
			this.Controls.SetChildIndex(this.diagramLineage, 0);
			this.ResumeLayout(false);

		}


		#endregion

		#region Static Methods
		
		public static void ShowLineage(string itemPath)
		{
			string item = itemPath;
			LineageGraph graph;

			try
			{
				// A TransferException is reported and ends the call. For NotReadyException, the
				// lineage builder window is also activated.
				graph = LineageManager.Instance.GetGraph();
			}
			catch(TransferException ex)
			{
				InfoBox.ShowError(ex);
				if(ex is NotReadyException)
					IdeManager.Instance.ActivateDockableWindow("LineageBuilder", false);
				return;
			}

			// An already open lineage window is reused rather than opening another one.
			DocumentWindowLineage wnd = GetOpenLineageWindow();

			if(wnd != null)
				wnd.Activate(true);

			else
            wnd = (DocumentWindowLineage) IdeManager.Instance.CreateDocument(typeof(DocumentWindowLineage).Name, true);
			
            wnd.IdeManager = IdeManager.Instance;
			// The graph is assigned before ItemPath, so the document already has its graph when
			// the path arrives.
			wnd.LineageGraph = graph;
			// Each call replaces any earlier filter with a new one that consolidates data sources.
			wnd.LineageFilter = new LineageFilter() { ConsolidateDataSourecs = true };
			wnd.ItemPath = item;
		}

		
		private static DocumentWindowLineage GetOpenLineageWindow()
		{
			// Returns the first DocumentWindowLineage among the dock manager's document windows,
			// or null when none is open.
			foreach(DocumentWindowBase item in IdeManager.Instance.DockManager.DocumentWindows)
			{
				if(item is DocumentWindowLineage) 
					return item as DocumentWindowLineage;
			}

			return null;
		}

		#endregion
		#endregion
	}
}
