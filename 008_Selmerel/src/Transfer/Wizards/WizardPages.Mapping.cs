/*
 * Hosts the map editor for a transfer setting and keeps its view state between uses. The current
 * editor's layout string and the choice between grid and visual mapping are written both into the
 * setting's custom properties and into DefaultManager defaults, then read back when the setting or
 * the active editor changes. There are two layout slots, one for LineMapEditorControl and one for
 * any other editor, and the editor current at each save or restore picks the slot. The constructor
 * wires three editor events so the outgoing editor's layout is saved before a switch and the
 * incoming one is restored after it; leaving the page saves first, then cleans the editor.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using Selmerel.IDE;
using System.Collections.Generic;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage",
        Title = "Map",
        Tooltip = "Select and modify the maps for the destination fields.")]
	public class WizardPageMapping : WizardPageBase
    {
        private IContainer components;
        /// <summary>
        /// The first three constants are DefaultManager keys; the last two are custom property
        /// names stored on Setting.
        /// </summary>
        private const string _MapLayoutDefaultTag = "MapLineLayoutTag";
        private const string _MapGridLayoutDefaultTag = "MapGridLayoutTag";
        private const string _MapShowGridDefaultTag = "MapShowGrid";
        private const string _LayoutCustomPropertyName = "MapEditorControlLayout";
        private const string _GridLayoutCustomPropertyName = "GridMapEditorControlLayout";

        protected MapEditorContainer EditorControl;
        /// <summary>
        /// Set true after the first Bounds layout pass reapplies the grid layout; nothing resets
        /// it, so that reapply happens at most once per page instance.
        /// </summary>
        private bool _CompensatedForOnLayout;

        public WizardPageMapping()
        {
            InitializeComponent();
            EditorControl.EditingControlChanging += EditorControl_EditingControlChanging;
            EditorControl.EditingControlChanged += EditorControl_EditingControlChanged;
            EditorControl.UserChangedView += EditorControl_UserChangedView;
        }

        /// <summary>
        /// Layout is saved before the base check, so it is kept even when the move is refused; the
        /// editor is force-cleaned only when the move is allowed. CanMoveBack follows the same
        /// order.
        /// </summary>
        public override bool CanMoveNext
		{
			get
			{
				SaveLayout();
				bool retval = base.CanMoveNext;
                if (retval)
                    EditorControl.Clean(true);   // forceClean = true
                return retval;
            }
        }

        public override bool CanMoveBack
        {
            get
            {
                SaveLayout();
                bool retval = base.CanMoveBack;
                if (retval)
                    EditorControl.Clean(true);   // forceClean = true
                return retval;
            }
        }

        private void EditorControl_UserChangedView(object sender, EventArgs e)
        {
            SaveLayout();
        }

        /// <summary>
        /// Fires before the editor is swapped, so the outgoing editor's layout goes into its own
        /// slot.
        /// </summary>
        private void EditorControl_EditingControlChanging(object sender, EventArgs e)
        {
            SaveLayout();
        }

        /// <summary>
        /// After the swap the slot matching the new editor is restored, and the resulting
        /// grid-or-visual choice is stored as the default.
        /// </summary>
        private void EditorControl_EditingControlChanged(object sender, EventArgs e)
        {
            RestoreLayout();
            SaveMappingViewDefault();
        }

        public override void Clean()
        {
            EditorControl.Clean(true); // forceClean = true
            base.Clean();
        }

        /// <summary>
        /// Returns early, saving nothing, when there is no editor or view manager. An empty layout
        /// string keeps the previously stored layout but still records the view default.
        /// </summary>
        private void SaveLayout()
        {
            if (EditorControl.CurrentMapEditorControl == null)
                return;

            if (EditorControl.MapViewManager == null)
                return;

            string customPropertyValue = EditorControl.GetMapperLayout();
            if (!string.IsNullOrEmpty(customPropertyValue))
            {
                if (EditorControl.CurrentMapEditorControl is LineMapEditorControl)
                {
                    Setting.CustomProperties[_LayoutCustomPropertyName] = new CustomProperty(_LayoutCustomPropertyName, customPropertyValue);
                    DefaultManager.SetDefault(_MapLayoutDefaultTag, customPropertyValue);
                }
                else
                {
                    Setting.CustomProperties[_GridLayoutCustomPropertyName] = new CustomProperty(_GridLayoutCustomPropertyName, customPropertyValue);
                    DefaultManager.SetDefault(_MapGridLayoutDefaultTag, customPropertyValue);
                }
            }

            // Save the view defaults... MapGrid or VisualMap
            SaveMappingViewDefault();
        }

        /// <summary>
        /// The editor gets the setting first; the view default is restored before the layout, and
        /// RestoreLayout picks its slot from whichever editor is current at that point.
        /// </summary>
        protected override void OnSettingChanged()
        {
            EditorControl.Setting = Setting;

            RestoreMappingViewDefault();
            RestoreLayout();

            base.OnSettingChanged();
        }

        /// <summary>
        /// Acts only while visible and with a non-line editor current: the first layout pass whose
        /// AffectedProperty is "Bounds" reapplies the stored grid layout once the page has its
        /// size.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            // All this to address Jira2418
            if (!Visible || _CompensatedForOnLayout || (EditorControl.CurrentMapEditorControl is LineMapEditorControl))
                return;

            if (string.Equals(e.AffectedProperty, "Bounds"))
            {
                RestoreLayout();
                _CompensatedForOnLayout = true;
            }
        }

        /// <summary>
        /// A TreeMapper always opens in visual mapping. Otherwise the stored value means grid shown
        /// and is inverted: "True" gives ShowVisualMapping false. A missing or unparsable value
        /// leaves the current view untouched.
        /// </summary>
        private void RestoreMappingViewDefault()
        {
            if (Setting.Mapper is TreeMapper)
            {
                EditorControl.ShowVisualMapping = true;   // Show VisualMapping by default
            }
            else
            {
                string lastViewPref = DefaultManager.GetDefault(_MapShowGridDefaultTag);
                bool showLinesTheLastTimeBoolean = false;
                
                if (!string.IsNullOrEmpty(lastViewPref) &&
                    bool.TryParse(lastViewPref, out showLinesTheLastTimeBoolean))
                {
                    EditorControl.ShowVisualMapping = !showLinesTheLastTimeBoolean;
                }
            }
        }
        // Save the preferences for lines or grid
        private void SaveMappingViewDefault()
        {
            // Stored as the inverse of ShowVisualMapping, e.g. the visual view being shown writes
            // "False".
            bool showGridMapping = !EditorControl.ShowVisualMapping;
            DefaultManager.SetDefault(_MapShowGridDefaultTag, showGridMapping.ToString());
        }

        /// <summary>
        /// The line layout falls back to the DefaultManager default when the setting has none or an
        /// empty one. The grid layout comes only from the setting, and an empty string is passed
        /// when it is absent. A null Setting is tolerated.
        /// </summary>
        private void RestoreLayout()
        {
            // restore by check of layout custom property exist or not
            string customPropertyValue = string.Empty;

            if (Setting != null && Setting.CustomProperties.Contains(_LayoutCustomPropertyName))
            {
                customPropertyValue = Setting.CustomProperties[_LayoutCustomPropertyName].Value;
            }

            if (string.IsNullOrEmpty(customPropertyValue))
            {
                customPropertyValue = DefaultManager.GetDefault(_MapLayoutDefaultTag);
            }

            string customPropertyValueGridLayout = string.Empty;

            if (Setting != null && Setting.CustomProperties.Contains(_GridLayoutCustomPropertyName))
            {
                customPropertyValueGridLayout = Setting.CustomProperties[_GridLayoutCustomPropertyName].Value;
            }

            if (EditorControl.CurrentMapEditorControl is LineMapEditorControl)
            {
                EditorControl.RestoreMapperLayout(customPropertyValue);
            }
            else
            {
                EditorControl.RestoreMapperLayout(customPropertyValueGridLayout);
            }
        }

        /// <summary>
        /// Links are added in toolbar order. The grid view command is created directly rather than
        /// linked by type so its Container can be set to the editor. The query preview command is
        /// added only when the source is a QueryLayout.
        /// </summary>
        public override List<BarCommandLink> GetPageCommands()
        {         
            List<BarCommandLink> links = new List<BarCommandLink>();
            MappingToolbarBuilder builder = new MappingToolbarBuilder(EditorControl.MapViewManager);
            links.Add(builder.MakeLink(typeof(CommandToggleLines)));

            links.Add(builder.MakeLink(typeof(CommandAutoMap)));
            links.Add(builder.MakeLink(typeof(CommandAutoMapSequential)));
            links.Add(builder.MakeLink(typeof(CommandClearAllMaps)));

            CommandShowGridMapping gridViewCommand = (CommandShowGridMapping)builder.CreateCommand(typeof(CommandShowGridMapping));
            gridViewCommand.Container = EditorControl;
            links.Add(ToolBarBuilderBase.MakeLink(gridViewCommand));

            links.Add(builder.MakeLink(typeof (CommandToggleGridOrientation)));
            

            if (Setting.Source is QueryLayout)
            {
                links.Add(CreateDataModelQueryPreviewCommand(typeof(QueryPreviewCommandShow)));
            }

            links.Add(builder.MakeLink(typeof(CommandShowMapProperties), true));
            links.Add(builder.MakeLink(typeof(MapperCommandMakeOneToMany)));
            links.Add(builder.MakeLink(typeof(MapperCommandMakeManyToOne)));
            links.Add(builder.MakeLink(typeof(MapperCommandMakeOneToOne)));
            links.Add(builder.MakeLink(typeof(MapperCommandMakeAggregate)));
            return links;
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.EditorControl = new Selmerel.TransferControls.MapEditorContainer();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.EditorControl.BackColor = System.Drawing.SystemColors.Window;
            this.EditorControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EditorControl.Location = new System.Drawing.Point(0, 0);
            this.EditorControl.Name = "panel1";
            this.EditorControl.Size = new System.Drawing.Size(799, 476);
            this.EditorControl.TabIndex = 0;
            // 
            // WizardPageMapping
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.EditorControl);
            this.Name = "WizardPageMapping";
            this.Size = new System.Drawing.Size(799, 476);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
