/*
 * Edits the global master prompt template that is stored as XML on a GeneralConfigurations
 * instance. RefreshView deserializes the XML, falling back to an empty template, and hands it to
 * the template editor wrapped in a MasterPromptContainer. Edits are written back as XML 300 ms
 * after typing stops, or as soon as the editor loses keyboard focus. Unloading or disposing the
 * control stops any pending timer.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Selmerel.ServerManager.Controls
{
    public partial class GlobalMasterPromptEditorControl : BaseUserControlWPF, IDisposable
    {
        private readonly DispatcherTimer _debounceTimer;
        /// <summary>
        /// This flag is set only while RefreshView runs, so text changes raised while the editor
        /// reloads do not schedule or trigger a save.
        /// </summary>
        private bool _modifiedByRefresh;
        private bool _disposed;
        private AiTemplate _currentTemplate;

        /// <summary>
        /// This is null when CurrentInstance is not a GeneralConfigurations. In that case refresh
        /// starts from an empty template and saves are skipped.
        /// </summary>
        private GeneralConfigurations GeneralConfigurations => CurrentInstance as GeneralConfigurations;

        public GlobalMasterPromptEditorControl()
        {
            InitializeComponent();

            _debounceTimer = new DispatcherTimer();
            _debounceTimer.Interval = TimeSpan.FromMilliseconds(300);
            _debounceTimer.Tick += DebounceTimer_Tick;

            GlobalMasterPromptTemplateEditor.TextChanged += GlobalMasterPromptTemplateEditor_TextChanged;
            GlobalMasterPromptTemplateEditor.LostKeyboardFocus += GlobalMasterPromptTemplateEditor_LostKeyboardFocus;
            Unloaded += GlobalMasterPromptEditorControl_Unloaded;
        }

        private void DebounceTimer_Tick(object sender, EventArgs e)
        {
            _debounceTimer.Stop();
            SaveTemplateToSettings();
        }

        private void GlobalMasterPromptTemplateEditor_TextChanged(object sender, EventArgs e)
        {
            if (_modifiedByRefresh)
            {
                return;
            }

            // Restarting the timer on every change makes the save run 300 ms after the last
            // keystroke. For example, edits at 0, 200 and 400 ms produce one save at about 700 ms.
            _debounceTimer.Stop();
            _debounceTimer.Start();
        }

        private void GlobalMasterPromptTemplateEditor_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // This saves at once without stopping the timer, so a pending tick may save the same
            // content again.
            SaveTemplateToSettings();
        }

        private void GlobalMasterPromptEditorControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // A pending tick is dropped here, so recent typing is kept only if a focus-loss save
            // already wrote it.
            _debounceTimer.Stop();
        }

        protected override void RefreshView()
        {
            _modifiedByRefresh = true;

            _currentTemplate = TryDeserializeTemplate(GeneralConfigurations?.GlobalMasterPromptTemplate);

            var container = new MasterPromptContainer
            {
                Template = _currentTemplate
            };

            GlobalMasterPromptTemplateEditor.CurrentInstance = container;
            GlobalMasterPromptTemplateEditor.IsReadOnlyMode = false;
            GlobalMasterPromptTemplateEditor.HasContainerGroupBox = false;

            _modifiedByRefresh = false;
        }

        private AiTemplate TryDeserializeTemplate(string xml)
        {
            try
            {
                // Empty XML, a null result or any exception all give an empty template, so the
                // editor always has a template to show.
                if (string.IsNullOrWhiteSpace(xml))
                {
                    return new AiTemplate();
                }

                return XmlConverter.XmlToClassObject<AiTemplate>(xml) ?? new AiTemplate();
            }
            catch
            {
                return new AiTemplate();
            }
        }

        private void SaveTemplateToSettings()
        {
            if (_modifiedByRefresh || GeneralConfigurations == null)
            {
                return;
            }

            if (GlobalMasterPromptTemplateEditor.CurrentInstance is MasterPromptContainer container)
            {
                // A null template on the container is saved as an empty template, so the setting
                // is still written.
                GeneralConfigurations.GlobalMasterPromptTemplate = XmlConverter.GetXml(container.Template ?? new AiTemplate());
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed && disposing)
            {
                _debounceTimer?.Stop();
                _disposed = true;
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
        }
    }
}
