/*
 * Dialog that shows a path rebuilt from tokens and exposes, as UpdatedFilePath, the UNC form of
 * the replacement path the user enters; it stays null until the replacement box changes.
 */
using Selmerel.Localization;
using System.Collections.Generic;
using System.Windows;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for formGetAlternateDataPath.xaml
    /// </summary>
    public partial class FormGetAlternateDataPath
    {
        private string _currentFilePath;

        public FormGetAlternateDataPath(List<string> filePathTokens)
        {
            InitializeComponent();

            // Tokens ["data","in","a.csv"] show as data/in/a.csv.
            _currentFilePath = string.Join('/', filePathTokens);
            TxtReplacementPath.FilePathChanged += (_, _) =>
            {
                UpdatedFilePath = TxtReplacementPath.FilePath.UncPath;
            };

            TxtCurrentPath.Text = _currentFilePath;
        }

        public string UpdatedFilePath { get; set; }
    }
}
