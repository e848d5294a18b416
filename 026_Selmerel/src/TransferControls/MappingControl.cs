/*
 * Hosts three tabs (map properties, entity mapping and field mapping) and hands each child control
 * the same Map in RefreshControls. Child change events only set pending flags. The actual
 * refreshes wait until the user opens the affected tab, and the entity selection is carried
 * between the entity and field tabs on each switch.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    public class MappingControl : MappingControlBase
    {
        /// <summary>
        /// Set when the config control reports a change, and cleared once the entity tab has been
        /// given the Map again.
        /// </summary>
        private bool RefreshEntityPending;
        /// <summary>
        /// Set by config or entity changes, and cleared after the data mapping tab refreshes its
        /// controls.
        /// </summary>
        private bool RefreshFieldsPending;

        public MappingControl()
        {
            InitializeComponent();
            tabControl1.SelectedIndexChanged += TabControl1_SelectedIndexChanged;
            mappingConfigControl1.OnChanged += MappingConfigControl1_OnSourceChanged;
            mappingEntityControl1.OnChanged += MappingEntityControl1_OnChanged;
        }

        private void MappingEntityControl1_OnChanged()
        {
            RefreshFieldsPending = true;
        }

        private void MappingConfigControl1_OnSourceChanged()
        {
            // A config change can affect both entities and fields, so both tabs are marked. For
            // example, editing the source file path sets both flags; opening Entities clears only
            // the first, and the second stays set until Data Mapping is opened.
            RefreshEntityPending = true;
            RefreshFieldsPending = true;
            
        }

        private void TabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
        {

            var tabPage = (sender as TabControl).SelectedTab;
            if (tabPage.Name == nameof(tabPageDataMapping))
            {
                // Choosing a different entity on the entities tab forces a field refresh even when
                // nothing else has changed.
                if (mappingFieldsControl1.EntitySelected != mappingEntityControl1.EntitySelected)
                {
                    mappingFieldsControl1.EntitySelected = mappingEntityControl1.EntitySelected;
                    RefreshFieldsPending = true;
                }

                if (RefreshFieldsPending)
                {   
                    mappingFieldsControl1.RefreshMappingControls();
                    RefreshFieldsPending = false;
                }
            }

            if (tabPage.Name == nameof(tabPageEntities))
            {
                // The selection is copied back unconditionally, so the entities tab shows
                // whichever entity the fields tab last held.
                mappingEntityControl1.EntitySelected = mappingFieldsControl1.EntitySelected;
                if (RefreshEntityPending)
                {   
                    // Reassigning the same Map is the only refresh this control triggers for the
                    // entity tab.
                    mappingEntityControl1.Map = Map;
                    RefreshEntityPending = false;
                }
            }
        }

        protected override void RefreshControls()
        {
            mappingConfigControl1.Map = Map;
            mappingEntityControl1.Map = Map;
            mappingFieldsControl1.Map = Map;
        }
        protected override void LocalizeStrings()
        {
        	base.LocalizeStrings();
        	tabPageDataMapping.Text = Localizable.Controls.TabPageDataMapping;
        	tabPageEntities.Text = Localizable.Controls.TabpageEntityMapping;
            tabPage1.Text = Localizable.Controls.TabpageMapProperties;
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            tabControl1 = new System.Windows.Forms.TabControl();
            tabPage1 = new System.Windows.Forms.TabPage();
            panelConfig = new System.Windows.Forms.Panel();
            mappingConfigControl1 = new MappingConfigControl();
            tabPageEntities = new System.Windows.Forms.TabPage();
            mappingEntityControl1 = new MappingEntityControl();
            tabPageDataMapping = new System.Windows.Forms.TabPage();
            mappingFieldsControl1 = new MappingFieldsControl();
            tabControl1.SuspendLayout();
            tabPage1.SuspendLayout();
            panelConfig.SuspendLayout();
            tabPageEntities.SuspendLayout();
            tabPageDataMapping.SuspendLayout();
            SuspendLayout();
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tabPage1);
            tabControl1.Controls.Add(tabPageEntities);
            tabControl1.Controls.Add(tabPageDataMapping);
            tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            tabControl1.Location = new System.Drawing.Point(0, 0);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new System.Drawing.Size(763, 441);
            tabControl1.TabIndex = 1;
            // 
            // tabPage1
            // 
            tabPage1.BackColor = System.Drawing.SystemColors.Window;
            tabPage1.Controls.Add(panelConfig);
            tabPage1.Location = new System.Drawing.Point(4, 22);
            tabPage1.Name = "tabPage1";
            tabPage1.Size = new System.Drawing.Size(755, 415);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "Map Properties";
            // 
            // panelConfig
            // 
            panelConfig.BackColor = System.Drawing.SystemColors.Window;
            panelConfig.Controls.Add(mappingConfigControl1);
            panelConfig.Dock = System.Windows.Forms.DockStyle.Fill;
            panelConfig.Location = new System.Drawing.Point(0, 0);
            panelConfig.Name = "panelConfig";
            panelConfig.Size = new System.Drawing.Size(755, 415);
            panelConfig.TabIndex = 1;
            // 
            // mappingConfigControl1
            // 
            mappingConfigControl1.AllowSkinning = true;
            mappingConfigControl1.BackColor = System.Drawing.SystemColors.Window;
            mappingConfigControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            mappingConfigControl1.Location = new System.Drawing.Point(0, 0);
            mappingConfigControl1.Map = null;
            mappingConfigControl1.Name = "mappingConfigControl1";
            mappingConfigControl1.Size = new System.Drawing.Size(755, 415);
            mappingConfigControl1.TabIndex = 1;
            // 
            // tabPageEntities
            // 
            tabPageEntities.BackColor = System.Drawing.SystemColors.Window;
            tabPageEntities.Controls.Add(mappingEntityControl1);
            tabPageEntities.Location = new System.Drawing.Point(4, 22);
            tabPageEntities.Name = "tabPageEntities";
            tabPageEntities.Size = new System.Drawing.Size(755, 415);
            tabPageEntities.TabIndex = 1;
            tabPageEntities.Text = "Entity Mapping";
            // 
            // mappingEntityControl1
            // 
            mappingEntityControl1.AllowSkinning = true;
            mappingEntityControl1.BackColor = System.Drawing.SystemColors.Window;
            mappingEntityControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            mappingEntityControl1.EntitySelected = null;
            mappingEntityControl1.Location = new System.Drawing.Point(0, 0);
            mappingEntityControl1.Map = null;
            mappingEntityControl1.Name = "mappingEntityControl1";
            mappingEntityControl1.Size = new System.Drawing.Size(755, 415);
            mappingEntityControl1.TabIndex = 0;
            // 
            // tabPageDataMapping
            // 
            tabPageDataMapping.BackColor = System.Drawing.SystemColors.Window;
            tabPageDataMapping.Controls.Add(mappingFieldsControl1);
            tabPageDataMapping.Location = new System.Drawing.Point(4, 22);
            tabPageDataMapping.Name = "tabPageDataMapping";
            tabPageDataMapping.Size = new System.Drawing.Size(755, 415);
            tabPageDataMapping.TabIndex = 2;
            tabPageDataMapping.Text = "Data Mapping";
            // 
            // mappingFieldsControl1
            // 
            mappingFieldsControl1.AllowSkinning = true;
            mappingFieldsControl1.BackColor = System.Drawing.SystemColors.Window;
            mappingFieldsControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            mappingFieldsControl1.Entity = null;
            mappingFieldsControl1.EntitySelected = "";
            mappingFieldsControl1.Location = new System.Drawing.Point(0, 0);
            mappingFieldsControl1.Map = null;
            mappingFieldsControl1.Name = "mappingFieldsControl1";
            mappingFieldsControl1.Size = new System.Drawing.Size(755, 415);
            mappingFieldsControl1.TabIndex = 0;
            // 
            // MappingControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tabControl1);
            Name = "MappingControl";
            Size = new System.Drawing.Size(763, 441);
            tabControl1.ResumeLayout(false);
            tabPage1.ResumeLayout(false);
            panelConfig.ResumeLayout(false);
            tabPageEntities.ResumeLayout(false);
            tabPageDataMapping.ResumeLayout(false);
            ResumeLayout(false);
        }
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.Panel panelConfig;
        private MappingConfigControl mappingConfigControl1;
        private System.Windows.Forms.TabPage tabPageEntities;
        private System.Windows.Forms.TabPage tabPageDataMapping;
        private MappingEntityControl mappingEntityControl1;
        private MappingFieldsControl mappingFieldsControl1;
    }
}
