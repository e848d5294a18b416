/*
 * Base user control for editing a DataModelMap. Assigning a non-null map stores it and then calls
 * the virtual Init and RefreshControls hooks, in that order, for subclasses to override. Helpers
 * read table lists from the map's target and source models and drop views.
 * BuildSourceEntityComboBox uses the source list to fill a combo box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using ComboBox = System.Windows.Forms.ComboBox;

namespace Selmerel.TransferControls
{
    public class MappingControlBase : BaseUserControl
    {
        public DataModelMap Map 
        {
            get => _Map; 
            set
            {
                // A null assignment is ignored, so the current map and the controls built from it
                // stay unchanged.
                if (value == null) return;
                _Map = value;
                // Init runs before RefreshControls so a subclass can set up its controls before
                // they are filled with data.
                Init();
                RefreshControls();
            }
        }
        protected bool _Refresh;
        private DataModelMap _Map;
        private IContainer components;

        /// <summary>
        /// Returns joined table info
        /// </summary>
        /// <returns></returns>
        protected List<TableInfo> GetTableInfos()
        {
            if (Map == null) return new List<TableInfo>();

            // This reads the target side of the map. Views are removed, so only non-view tables
            // are returned.
            return RemoveViewsFromActions(Map.TargetDataModel.TableInfos);
        }

        public List<TableInfo> GetSourceActions()
        {
            // Any exception while reading the source model gives an empty list instead of being
            // thrown to the caller.
            try
            {
                if (Map == null) return new List<TableInfo>();

                return RemoveViewsFromActions(Map.SourceDataModel.TableInfos);
            }
            catch (Exception)
            {
                return new List<TableInfo>();
            }
        }

        private List<TableInfo> RemoveViewsFromActions(IEnumerable<TableInfo> tableInfos)
        {
            return tableInfos.Where(table => table.TableType != TableObjectTypes.View).ToList();
        }

        protected MappingControlBase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Used to initialize controls
        /// </summary>
        protected virtual void Init()
        {

        }

        /// <summary>
        /// Used to refresh data on the control
        /// </summary>
        protected virtual void RefreshControls()
        {
        }

        /// <summary>
        /// Builds the source entity combo box.
        /// </summary>
        /// <param name="comboBoxEntity"></param>
        protected void BuildSourceEntityComboBox(ComboBox comboBoxEntity)
        {
            comboBoxEntity.Items.Clear();

            // The placeholder sits at index 0, so the source table at position i appears at item
            // index i + 1.
            comboBoxEntity.Items.Add(Localizable.Strings.SelectAnEntity);

            var actions = GetSourceActions();

            foreach (var table in actions)
            {
                comboBoxEntity.Items.Add(table.Name);
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit dispose, not during finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
