/*
 * Lets the user edit an embedding connection's access token and model, writing each edit straight
 * into the VectorEmbeddingInfo assigned through EmbeddingInfo. Assigning that property loads the
 * token and shows the stored model as the only list item, under the _Refreshing flag so the change
 * handlers ignore these updates. Opening the model drop-down tests the connection, fetches the
 * model list on a worker thread and restores the earlier selection. Picking a model asks the
 * server for its vector dimension. The handlers read EmbeddingInfo without a null check, so it
 * must be set before the user interacts.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace Selmerel.BaseControls
{
    public partial class OpenAiConnectionControl : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// True while code refills the controls, so the change handlers skip events the code raised
        /// itself.
        /// </summary>
        private bool _Refreshing;
        private VectorEmbeddingInfo _EmbeddingInfo;
        public VectorEmbeddingInfo EmbeddingInfo
        {
            get => _EmbeddingInfo;
            set
            { 
                // A null assignment is ignored, leaving the previous info object and view in
                // place.
                if (value == null)
                    return;
                _EmbeddingInfo = value;
                RefreshView();
            }
        }

        private ITransferServerProxy _Server = JaldaLinContext.Client.Servers.Current;

        public OpenAiConnectionControl()
        {
            InitializeComponent();
            textBoxToken.PasswordChanged += TextBoxToken_TextChanged;
            comboBoxModels.DropDownOpened += ComboBoxModels_DropDown;
            comboBoxModels.SelectionChanged += ComboBoxModels_SelectedIndexChanged;
            buttonTestConnection.Click += ButtonTestConnection_Click;
        }

        public bool DisplayModernUi { set { } }

        private void ComboBoxModels_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips changes made while the list is cleared and refilled, and the empty item left
            // after a failed load.
            if (_Refreshing || string.IsNullOrEmpty(comboBoxModels.SelectedItem?.ToString()))
                return;
            
            EmbeddingInfo.EmbeddingModelName = comboBoxModels.SelectedItem.ToString();

            // Runs after the name is stored, so the server call gets an EmbeddingInfo that already
            // holds the new model name.
            EmbeddingInfo.EmbeddingModelDimension = GetModelDimension();

            labelModelDimensionValue.Content = EmbeddingInfo.EmbeddingModelDimension.ToString() ?? "";
        }

        private async void ComboBoxModels_DropDown(object sender, EventArgs e)
        {
            try
            {
                await GetAndPopulateModels();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private async Task GetAndPopulateModels()
        {
            // Stays true until the finally block, so clearing the list and reselecting the earlier
            // item do not re-enter the selection handler.
            _Refreshing = true;
            // Captured before clearing so the same model can be reselected if the server still
            // lists it.
            var selectedItem = comboBoxModels.SelectedItem?.ToString();
            comboBoxModels.Items.Clear();
            comboBoxModels.Items.Add(Localizable.Controls.LoadingText);
            try
            {
                TestConnection();
                // GetModels runs on a thread-pool thread, and the await resumes on the UI thread
                // before the combo box is filled.
                PopulateModelsComboBox((await Task.Run(GetModels)).ToArray());
                SetSelectedComboBoxItem(selectedItem);
            }
            catch(Exception ex)
            {
                // On any failure, the stored model name is cleared and the list holds one empty
                // item, so no earlier model stays selected.
                EmbeddingInfo.EmbeddingModelName = string.Empty;
                InfoBoxWPF.ShowError(ex);
                comboBoxModels.Items.Clear();
                comboBoxModels.Items.Add("");
                this.comboBoxModels.Focus();
            }
            finally
            {
                _Refreshing = false;
            }
            
        }

        private List<string> GetModels()
        {
            return _Server.GetEmbeddings(EmbeddingInfo);
        }

        private void PopulateModelsComboBox(string[] modelNames)
        {
            comboBoxModels.Items.Clear();

            // An empty result is thrown as an error, so the caller's catch block shows the message
            // and resets the list.
            if(!modelNames.Any())
            {
                throw new TransferException(Localizable.Messages.NoEmbeddingModelsFound.Text);
            }
            
            foreach (var modelName in modelNames)
            {
                comboBoxModels.Items.Add(modelName);
            }
        }

        private void SetSelectedComboBoxItem(string selectedItem)
        {
            // If the earlier model is no longer listed, or nothing was selected, only the
            // dimension is reset to 0. The model name stored on the info is kept.
            if (comboBoxModels.Items.Contains(selectedItem))
            {
                comboBoxModels.SelectedItem = selectedItem;
            }
            else
            {
                labelModelDimensionValue.Content = "0";
                EmbeddingInfo.EmbeddingModelDimension = 0;
            }
        }

        private int GetModelDimension()
        {
            try
            {
                // Any server error is shown to the user and reported as dimension 0 instead of
                // being rethrown.
                return _Server.GetModelDimension(EmbeddingInfo);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
                return 0;
            }
        }

        private void TextBoxToken_TextChanged(object sender, EventArgs e)
        {
            // Clearing the password box leaves the stored token as it was.
            if (_Refreshing || string.IsNullOrEmpty(textBoxToken.Password))
                return;

            EmbeddingInfo.EmbeddingAuthentication.AccessToken = textBoxToken.Password;
        }

        private void RefreshView()
        {
            _Refreshing = true;
            textBoxToken.Password = EmbeddingInfo.EmbeddingAuthentication.AccessToken;

            comboBoxModels.Items.Clear();
            if (!string.IsNullOrEmpty(EmbeddingInfo.EmbeddingModelName))
            {
                comboBoxModels.Items.Add(EmbeddingInfo.EmbeddingModelName);
                comboBoxModels.SelectedItem = EmbeddingInfo.EmbeddingModelName;
                labelModelDimensionValue.Content = $"{EmbeddingInfo.EmbeddingModelDimension} dimension";
            }
            _Refreshing = false;
        }

        private void ButtonTestConnection_Click(object sender, EventArgs e)
        {
            if (!VerifyCredentials())
                return;

            // The dialog receives this same info object, so it tests the values currently stored
            // there. Its database check is turned off.
            var vectorTester = new DataSourceTesterFormWPF(
                new VectorDbConnectionTesterWPF() { VectorEmbeddingInfo = EmbeddingInfo, IsEmbedding = true }
            )
            {
                CheckForDatabase = false
            };

            vectorTester.ShowDialog();
        }

        public bool TestConnection()
        {
            return _Server.TestEmbeddingConnection(EmbeddingInfo);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            labelModels.Content = Localizable.Controls.EmbeddingModels;
            labelToken.Content = Localizable.Controls.PineconeConnection_LabelApi;
        }

        public bool VerifyCredentials()
        {
            if(string.IsNullOrEmpty(textBoxToken.Password))
            {
                InfoBoxWPF.Show(Localizable.Messages.APIKeyIsRequiredAndNotProvided.Text);
                return false;
            }

            return true;
        }
    }
}
