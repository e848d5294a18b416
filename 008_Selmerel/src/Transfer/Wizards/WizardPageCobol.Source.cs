/*
 * Shows a COBOL source layout as a tree on the left and, for the selected node, an attribute
 * editor on the right. When the setting changes, user attributes from the reader options are
 * applied to the layout's top meta, and the tree gets an interpreter context in which the source
 * meta is declared as "Source". Moving forward or back asks the layout to update its redefines,
 * once the base page allows the move.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Cobol;
using Selmerel.WindowsControls;
using static Selmerel.WindowsControls.ObjectTree;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties( ImageName = "TreeLayoutPage", Title = "Cobol Source Layout", Tooltip = "Cobol Source Layout Tree" )]
	public partial class WizardPageLayoutCobolSource : WizardPageLayout, ISourceLayoutPage
	{
		/// <summary>
		/// Host for the attribute editor inside the right split panel; the SizeChanged handler
		/// sizes it.
		/// </summary>
		Panel	scrollable	= new Panel();
		/// <summary>
		/// Flag for the single re-entry in treeView_AfterSelect; it is true between selections.
		/// </summary>
		bool	selected	= true;

		public WizardPageLayoutCobolSource()
		{
			InitializeComponent();

			treeView.AfterSelect += new TreeViewEventHandler( treeView_AfterSelect );

			splitContainer1.Panel2MinSize	= 450;
			scrollable.AutoScroll			= false;
		}

		public override bool CanMoveNext
		{
			get
			{
				if ( !base.CanMoveNext )
					return false;

				// Runs only after the base checks pass, so a blocked move leaves the redefines as
				// they were.
				UpdateRedefines();

				return true;
			}
		}

		public override bool CanMoveBack
		{
			get
			{
				if ( !base.CanMoveBack )
					return false;

				UpdateRedefines();

				return true;
			}
		}

		void UpdateRedefines()
		{
			( Setting.Source as CobolLayout ).UpdateRedefines();
		}


		private void treeView_AfterSelect( object sender, TreeViewEventArgs e )
		{
			// Removes the host panel from the previous selection before it is added again below.
			splitContainer1.Panel2.Controls.Clear();

			CobolMetaBase cbase = null;


			if ( e.Node is Selmerel.WindowsControls.ObjectTree.ObjectNode )
			{
				// Both node kinds carry a meta object, which is cast to CobolMetaBase.
				cbase = ( CobolMetaBase )( ( ObjectNode )e.Node ).Meta;
			}


			if ( e.Node is Selmerel.WindowsControls.ObjectTree.ElementNode )
			{
				cbase = ( CobolMetaBase )( ( ElementNode )e.Node ).Meta;
			}

			if ( cbase != null )
			{
				// The path is rebuilt from its stored string and validated against the source meta
				// before the editor is bound to the element.
				cbase.UserAttributes.Path = new ObjectPath( cbase.UserAttributes.PathStr );
				cbase.UserAttributes.Path.Validate( Setting.Source.Meta );

				cobolUserAttributes.CobolMetaBase = cbase;

				cobolUserAttributes.Width	= splitContainer1.Panel2.Width -20;
				cobolUserAttributes.Dock	= DockStyle.None;

				scrollable.Controls.Add( cobolUserAttributes );
				splitContainer1.Panel2.Controls.Add( scrollable );

				// Trace: selected is true, so it is set to false and the handler runs again with a
				// null sender; that second pass sets it back to true. Each selection therefore
				// runs this body twice.
				if ( selected )
				{
					selected = false;
					treeView_AfterSelect( null, e );
				}
				else
				{
					selected = true;
				}
			}
		}

		protected override void OnSettingChanged()
		{
			base.OnSettingChanged();

			var source = Setting.Source as CobolLayout;
			// Stored user attributes are applied before the tree is given its context.
			source.ReaderOptions.UserAttributes.ApplyAttributes( source.TopMeta );

			var interpreter = new NetInterpreter();
			interpreter.Declare( "Source", source.SourceMeta );
			treeView.NetContext = interpreter.Context;

			if ( treeView.TopNode != null )
			{
				treeView.TopNode.Expand();
			}
		}

		public override List<BarCommandLink> GetPageCommands()
		{
			return new List<BarCommandLink>();
		}

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            treeView.PathSeparator = Localizable.Controls.WizardPageLayoutCobolSource_treeView_PathSeparator;
        }

		private void WizardPageLayoutCobolSource_SizeChanged( object sender, EventArgs e )
		{
			// The host panel fills the width that the tree panel leaves.
			scrollable.Width	= this.Width - splitContainer1.Panel1.Width;
			scrollable.Height	= this.Height;
		}
	}
}
