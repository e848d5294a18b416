/*
 * Shows and edits the topic, description and per-field descriptions of a layout that supports data
 * context, and can fill them from a server call. Setting ItemData runs BuildContext, then hands
 * the item to the layout editor, then copies topic and description into the text boxes.
 * BuildContext starts GenerateContext, which profiles the dataflow action's columns and awaits the
 * server. It then shows a modal progress dialog whose cancel result sets the shared token, and
 * GenerateContext closes that dialog through _ShowProgress when it finishes. The text boxes write
 * back into the layout as the user types, except while RefreshView is filling them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using Selmerel.BaseControls.Progress;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.Core.CommonAIModels;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using Selmerel.Transfer.Dataflow;
using Binding = System.Windows.Data.Binding;
using static Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor
{
    public partial class DataContextFormWPF : Selmerel.BaseControls.OKCancelDialogFormWPF
    {
        #region Private Fields
        private IHasLayout _ItemData;
        private Boolean _IsModifiedByRefresh = false;
        private FormShowProgressTextWPF _ShowProgress;
        /// <summary>
        /// True from the start of GenerateContext until its finally block; ShowProgress reads it to
        /// decide whether a dialog is still needed.
        /// </summary>
        private bool _IsGeneratingContext;
        /// <summary>
        /// Set only for the length of a Regenerate click, so BuildContext runs even when the layout
        /// already has context.
        /// </summary>
        private bool _isRegeneratingContext;
        /// <summary>
        /// Passed with _actionName to QuickProfileGenerator to choose which document and action are
        /// profiled.
        /// </summary>
        private readonly DataflowDocument _document;
        private readonly string _actionName;
        private readonly string[] ProfilingColumns =
        {
            Strings.MinimumValue,
            Strings.MaximumValue,
            Strings.NullCount,
            Strings.Variance,
            Strings.StandardDeviation,
            Strings.DistinctCount,
            Strings.DuplicatesCount
        };
        #endregion

        #region Constructors and Load/Unload Event Handlers
        /// <summary>
        /// The layout editor is configured here, but the text box and button handlers are attached
        /// only once the window loads.
        /// </summary>
        public DataContextFormWPF(DataflowDocument document, string actionName)
        {
            InitializeComponent();

            _document = document;
            _actionName = actionName;

            InitializeLayoutEditorControl();
            this.Loaded += DataContextFormWPF_Loaded;
            this.Unloaded += DataContextFormWPF_Unloaded;
        }

        /// <summary>
        /// Detaches exactly the handlers that the Loaded handler attached.
        /// </summary>
        private void DataContextFormWPF_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            textBoxDescription.TextChanged -= TextBoxDescription_TextChanged;
            textBoxTopic.TextChanged -= TextBoxTopic_TextChanged;
            buttonRegenerate.Click -= ButtonRegenerate_Click;
        }

        /// <summary>
        /// Handlers are attached on Loaded and detached on Unloaded as a pair, so a window loaded
        /// again gets no duplicate subscriptions and an unloaded one stops writing into the layout.
        /// </summary>
        private void DataContextFormWPF_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            textBoxDescription.TextChanged += TextBoxDescription_TextChanged;
            textBoxTopic.TextChanged += TextBoxTopic_TextChanged;
            buttonRegenerate.Click += ButtonRegenerate_Click;
        }


        private void InitializeLayoutEditorControl()
        {
            this.layoutEditorControl.AllowSkinning = true;
            this.layoutEditorControl.AllowUserToAddRows = true;
            this.layoutEditorControl.AllowUserToDeleteRows = true;
            this.layoutEditorControl.ApplyControlFormatting = false;
            this.layoutEditorControl.Commands = null;
            // Puts the editor in data context mode; its ItemData stays null until the ItemData
            // property of this form is set.
            this.layoutEditorControl.DataContextMode = true;
            this.layoutEditorControl.DesignerContext = null;
            this.layoutEditorControl.EnableSampleAndDefaultLayoutCommand = true;
            this.layoutEditorControl.GroupboxHeading = "Object Layout";
            this.layoutEditorControl.IsOutputLayout = false;
            this.layoutEditorControl.IsOverrideInheritedParameterColumnPresent = false;
            this.layoutEditorControl.IsReadOnlyMode = false;
            this.layoutEditorControl.IsResponseHeader = false;
            this.layoutEditorControl.IsRestInput = false;
            this.layoutEditorControl.ItemData = null;
            this.layoutEditorControl.Name = "layoutEditorControl1";
            this.layoutEditorControl.SetFieldLengthType = false;
            this.layoutEditorControl.ShowContextMenu = true;
            this.layoutEditorControl.ShowTreeVisibilityCommand = false;
            this.layoutEditorControl.SkipSort = false;
            this.layoutEditorControl.TabIndex = 1;
            this.layoutEditorControl.Title = null;
            this.layoutEditorControl.TreeHeading = "";
            this.layoutEditorControl.TreeVisible = false;
        }
        #endregion

        #region Public Properties
        public IHasLayout ItemData
        {
            get => _ItemData;
            // A null value is ignored and the previous item stays; any non-null value, even the
            // same item again, triggers a full refresh that may generate context.
            set
            {
                if (value is null)
                {
                    return;
                }

                _ItemData = value;
                RefreshControls();
            }
        }

        /// <summary>
        /// A direct cast: for an item whose layout does not implement ISupportsDataContext, reading
        /// this property throws InvalidCastException.
        /// </summary>
        private ISupportsDataContext DataContextLayout => (ISupportsDataContext)ItemData.Layout;
        #endregion

        #region Protected and Private Methods
        protected virtual void RefreshView()
        {
            // This will prevent the TextChanged event from updating the layout value
            this._IsModifiedByRefresh = true;
            this.textBoxTopic.Text = DataContextLayout.Topic;
            this.textBoxDescription.Text = DataContextLayout.Description;
            this._IsModifiedByRefresh = false;
        }

        private void BuildContext()
        {
            // Generation is skipped when the layout already has context, unless the Regenerate
            // button set _isRegeneratingContext.
            if (DataContextLayout.HasContext && !_isRegeneratingContext)
            {
                return;
            }

            // The token is disposed when BuildContext returns, which is after the modal dialog in
            // ShowProgress has closed.
            using var token = new CancellationTokenSource();

            // GenerateContext runs synchronously up to its first incomplete await, so when
            // ShowProgress runs, _IsGeneratingContext tells whether the server call is still
            // pending; ShowProgress then blocks on the modal dialog.
            GenerateContext(token);
            ShowProgress(token);
        }

        private async void GenerateContext(CancellationTokenSource token)
        {
            // Returns quietly when there is no item or its layout lacks data context support.
            if (ItemData?.Layout is not ISupportsDataContext dataContextLayout)
            {
                return;
            }

            try
            {
                _IsGeneratingContext = true;

                var quickProfile = new QuickProfileGenerator(_document, _actionName);
                var quickProfileResult = quickProfile.GetValues(GetProfilingColumns());

                // The whole profile result is sent as one string in a single-item list.
                var values = new List<string> { quickProfileResult.ToString() };

                var result = await JaldaLinContext.Client.Servers.CurrentAsync.BuildLayoutContext(values);

                // On a null result the dialog is closed only when not cancelled, since a cancel
                // means the dialog already returned false and closed.
                if (result is null || token.IsCancellationRequested)
                {
                    if (!token.IsCancellationRequested)
                    {
                        _ShowProgress?.SetDone();
                    }
                    return;
                }

                // Topic and description are stored before the fields check, so a result without
                // fields still updates them but leaves HasContext unset, letting a later load
                // generate again.
                dataContextLayout.Topic = result.topic ?? string.Empty;
                dataContextLayout.Description = result.description ?? string.Empty;

                if (result.fields == null)
                {
                    _ShowProgress?.SetDone();
                    return;
                }

                foreach (var field in result.fields)
                {
                    // intentional: we want to create fields if they don't exist: CLD-1719
                    ItemData.Layout.Fields[field.field_name, true].Description = field.field_description;
                }

                // Set only after every returned field description is stored; BuildContext uses it
                // to skip generation next time.
                DataContextLayout.HasContext = true;
                _ShowProgress?.SetDone();
            }
            catch (Exception exception)
            {
                // Errors after a cancel are dropped without a message because the user already
                // dismissed the dialog.
                if (token.IsCancellationRequested)
                {
                    return;
                }

                _ShowProgress?.SetDone();
                InfoBoxWPF.ShowError(exception);
            }
            finally
            {
                // Cleared on every path, early returns included, so a later ShowProgress call sees
                // no pending run.
                _IsGeneratingContext = false;
            }
        }

        /// <summary>
        /// Splits the comma list, trimming and lowercasing each entry: " Min, Max ,NullCount" gives
        /// ["min", "max", "nullcount"]; an empty box gives only the lowercased data type label.
        /// </summary>
        private string[] GetProfilingColumns()
        {
            if (string.IsNullOrEmpty(textBoxProfilingColumns.Text))
                return new[] { Strings.DataType.ToLower() };
            var profilingColumns = new List<string>();
            foreach (var col in textBoxProfilingColumns.Text.Split(','))
                profilingColumns.Add(col.Trim().ToLower());

            return profilingColumns.ToArray();
        }

        private void ShowProgress(CancellationTokenSource token)
        {
            // A new progress window is created on each call and stored in _ShowProgress so
            // GenerateContext can close it.
            _ShowProgress = new FormShowProgressTextWPF(null);
            _ShowProgress.SetLoadingText("Generating Data Context...");
            // If generation ended before this point, no dialog is shown at all.
            if (_IsGeneratingContext)
            {
                bool? result = _ShowProgress.ShowDialog();
                // Only an explicit false result cancels the token; true or null leaves any running
                // call alone.
                if (result == false)
                {
                    token.Cancel();
                }
            }
        }

        private void RefreshControls()
        {
            void BuildLayout() { this.layoutEditorControl.ItemData = this.ItemData; }

            // Context is built first so the layout editor and text boxes receive the generated
            // topic, description and fields.
            BuildContext();
            BuildLayout();
            RefreshView();
        }
        #endregion

        #region Controls Event Handling
        private void ButtonRegenerate_Click(Object sender, EventArgs e)
        {
            // Resetting the flag right after BuildContext is enough, because it is read only by
            // the HasContext check at the start of BuildContext.
            _isRegeneratingContext = true;
            BuildContext();
            _isRegeneratingContext = false;
            // Reassigns the same item so the layout editor shows newly created or described
            // fields.
            this.layoutEditorControl.ItemData = ItemData;
            RefreshView();
        }

        private void TextBoxDescription_TextChanged(Object sender, EventArgs e)
        {
            // We do not need to update the underlying value if the event was not caused by the user editing the textbox
            if (_IsModifiedByRefresh) return;
            this.DataContextLayout.Description = this.textBoxDescription.Text;
        }

        private void TextBoxTopic_TextChanged(Object sender, EventArgs e)
        {
            // We do not need to update the underlying value if the event was not caused by the user editing the textbox
            if (_IsModifiedByRefresh) return;
            this.DataContextLayout.Topic = this.textBoxTopic.Text;
        }
        #endregion
    }
}
