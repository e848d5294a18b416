/*
 * Connects a parameters grid to a config file. SetConfig turns the ConfigFile into a SharedAction
 * and gives its ItemData to the grid for editing. SaveConfig first commits any cell still being
 * edited, then builds a new ConfigFile from that SharedAction and saves it to the given path.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public partial class ParametersGridControlWPF
    {
        private ConfigFile _ConfigFile;
        private string _ConfigPath;
        private SharedAction _SharedAction;

        public ParametersGridControlWPF()
        {
            InitializeComponent();
        }

        public void SetConfig(ConfigFile configFile)
        {
            _ConfigFile = null;
            _ConfigFile = configFile;
            _SharedAction = _ConfigFile.ToSharedAction();
            parametersGrid.CurrentInstance = _SharedAction.ItemData;
        }

        public void SaveConfig(string path)
        {
            // Commits first, so that a cell still in edit mode reaches the item data before the
            // config is rebuilt from it.
            parametersGrid.Commit();
            UpdateConfig(path);
        }
        

        private void UpdateConfig(string path)
        {
            // Saves nothing if SetConfig has not been called yet.
            if (_SharedAction == null) return;

            _ConfigPath = path;
            _ConfigFile = ConfigFile.GetConfigFile(_SharedAction);
            _ConfigFile.Save(_ConfigPath);
        }
    }
}
