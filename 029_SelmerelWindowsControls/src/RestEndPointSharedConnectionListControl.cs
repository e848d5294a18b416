/*
 * Shows a drop-down of shared REST endpoint connection names and reports the chosen one through
 * the OnRestConnectionChanged callback. The list is filled from the project's shared connections
 * at construction and refilled from the document's RestEndpointConnections keys when
 * DesignerContext is set. RestSharedConnection holds the wanted name, and SetSharedConnectionValue
 * selects it if listed or otherwise clears it and reports an empty name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.WindowsControls
{
    public partial class RestEndPointSharedConnectionListControl : BaseUserControl
    {
        public delegate void ApiConnectionChanged(string apiName);

        private Selmerel.Transfer.DesignerContext _DesignerContext;
        public DesignerContext DesignerContext
        {
            get => _DesignerContext;
            set
            {
                _DesignerContext = value;
                if (_DesignerContext != null)
                {
                    var connections = _DesignerContext?.DocumentContext?.RestEndpointConnections;
                    FillApiConnectionsList(connections?.Select(c => c.Key) ?? Enumerable.Empty<string>());
                }
                // Runs even for a null context, matching the stored name against whatever list is
                // loaded.
                SetSharedConnectionValue();
            }
        }
        public ApiConnectionChanged OnRestConnectionChanged;
        private string _RestEndPointSharedConnection;
        public string RestSharedConnection
        {
            get => _RestEndPointSharedConnection;
            set
            {
                _RestEndPointSharedConnection = value;
                SetSharedConnectionValue();
            }
        }
        private void SetSharedConnectionValue()
        {
            if (!string.IsNullOrEmpty(_RestEndPointSharedConnection))
            {
                var index = comboBoxSharedRestEndPointConnection.Items?.IndexOf(_RestEndPointSharedConnection);
                if (index != null && index > -1)
                {
                    // Selecting raises SelectedIndexChanged, which stores the item and notifies
                    // listeners.
                    comboBoxSharedRestEndPointConnection.SelectedIndex = (int)index;
                    return;
                }
                // A name missing from the list is dropped and listeners receive an empty string;
                // an already-empty name does nothing.
                _RestEndPointSharedConnection = string.Empty;
                OnRestConnectionChanged?.Invoke(_RestEndPointSharedConnection);
            }
        }

        public RestEndPointSharedConnectionListControl()
        {
            InitializeComponent();
            FillApiConnectionsList();
            comboBoxSharedRestEndPointConnection.SelectedIndexChanged += ComboBoxSharedApiConnection_SelectedIndexChanged;
        }

        private void ComboBoxSharedApiConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is null when nothing is selected, so listeners can receive null here.
            _RestEndPointSharedConnection = comboBoxSharedRestEndPointConnection.SelectedItem as string;
            OnRestConnectionChanged?.Invoke(_RestEndPointSharedConnection);
        }

        private void FillApiConnectionsList()
        {
            if(DesignMode) return;
            var fileNames = JaldaLinContext.ProjectController.GetAllSharedEndPointConnections();
            FillApiConnectionsList(fileNames.Select(c=>c.Path));
        }
        private void FillApiConnectionsList(IEnumerable<string> connections)
        {
            if (DesignMode) return;
            // Saved and restored around Items.Clear so a selection change raised while emptying
            // the list cannot overwrite it; reselecting is left to SetSharedConnectionValue.
            var storedConnection = _RestEndPointSharedConnection;
            comboBoxSharedRestEndPointConnection.Items.Clear();
            _RestEndPointSharedConnection = storedConnection;
            foreach (var fileName in connections)
            {
                // Items are names without extension, so RestSharedConnection must use that form to
                // be found.
                comboBoxSharedRestEndPointConnection.Items.Add(FilePath.GetFileNameWithoutExtension(fileName));
            }
        }
    }
}
