/*
 * An editor for an agent-call job that exposes the job's context-sharing settings as bindable
 * properties. Each setting reads from and writes to the Action cast to AiFlowItemDataAgentCall.
 * When the Action is another type or null, the getters return fixed defaults and the setters do
 * nothing. RefreshView points the file picker at the designer context, makes the control its own
 * DataContext and raises PropertyChanged for every setting, so bindings reread their values from
 * the current Action. Only the expander state is kept in the control itself.
 */
using Selmerel.BaseControls;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.Controls
{
    public partial class EditorControlAgentCallWPF : StartJobControlBaseWPF, INotifyPropertyChanged
    {
        /// <summary>
        /// This is evaluated again on every access, so the properties follow whatever Action
        /// currently holds.
        /// </summary>
        private AiFlowItemDataAgentCall _currentInstance => Action as AiFlowItemDataAgentCall;

        public EditorControlAgentCallWPF() : base()
        {
            InitializeComponent();
            // The file picker is limited to agent memory and shared memory file types, with
            // OverrideLocalRestriction enabled.
            filePathWithButtonFileLocation.Height = 100;
            filePathWithButtonFileLocation.FileTypes =
                new[]
                {
                    Core.FileType.AgentMemory,
                    Core.FileType.SharedMemory
                };
            filePathWithButtonFileLocation.OverrideLocalRestriction = true;

            // The marker is hidden here and again on every refresh; the null check lets this run
            // when no marker element exists.
            if (parameterSupportMarker != null)
            {
                parameterSupportMarker.Visibility = Visibility.Hidden;
            }
        }

        protected override void RefreshView()
        {
            base.RefreshView();
            filePathWithButtonFileLocation.FileContextProvider = DesignerContext;
            // Binding to the control itself routes the XAML bindings through the wrapper
            // properties below, not to the Action directly.
            DataContext = this;

            if (parameterSupportMarker != null)
            {
                parameterSupportMarker.Visibility = Visibility.Hidden;
            }

            // Notify all properties to refresh the UI
            OnPropertyChanged(nameof(IsContextSharingExpanded));
            OnPropertyChanged(nameof(ShareContext));
            OnPropertyChanged(nameof(ContextTokenLimit));
            OnPropertyChanged(nameof(ContextExpirationHours));
            OnPropertyChanged(nameof(SharedContextMessageCount));
            OnPropertyChanged(nameof(AdditionalContextGuidelines));
            OnPropertyChanged(nameof(IncludeToolCallsInSharedMemoryCreation));
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBoxJobInfo.Header = "Agent Call Job Info";
        }
        
        /// <summary>
        /// This is UI-only state for the context-sharing section. It starts expanded and is not
        /// stored on the Action.
        /// </summary>
        private bool _isContextSharingExpanded = true;

        public bool IsContextSharingExpanded
        {
            get => _isContextSharingExpanded;
            set
            {
                if (_isContextSharingExpanded != value)
                {
                    _isContextSharingExpanded = value;
                    OnPropertyChanged(nameof(IsContextSharingExpanded));
                }
            }
        }

        public bool ShareContext
        {
            get => _currentInstance?.ShareContext ?? false;
            set
            {
                // The value is written and announced only when an agent-call Action exists and the
                // value actually changes, which avoids redundant notifications.
                if (_currentInstance != null && _currentInstance.ShareContext != value)
                {
                    _currentInstance.ShareContext = value;
                    OnPropertyChanged(nameof(ShareContext));
                }
            }
        }

        public int ContextTokenLimit
        {
            // With no agent-call Action the editor shows 1000 tokens. The setter then ignores
            // writes, so 1000 comes back once the bindings reread.
            get => _currentInstance?.ContextTokenLimit ?? 1000;
            set
            {
                if (_currentInstance != null && _currentInstance.ContextTokenLimit != value)
                {
                    _currentInstance.ContextTokenLimit = value;
                    OnPropertyChanged(nameof(ContextTokenLimit));
                }
            }
        }

        public int ContextExpirationHours
        {
            // Without an Action, the defaults are 2 hours here, 50 messages, empty guidelines and
            // tool calls included.
            get => _currentInstance?.ContextExpirationHours ?? 2;
            set
            {
                if (_currentInstance != null && _currentInstance.ContextExpirationHours != value)
                {
                    _currentInstance.ContextExpirationHours = value;
                    OnPropertyChanged(nameof(ContextExpirationHours));
                }
            }
        }

        public int SharedContextMessageCount
        {
            get => _currentInstance?.SharedContextMessageCount ?? 50;
            set
            {
                if (_currentInstance != null && _currentInstance.SharedContextMessageCount != value)
                {
                    _currentInstance.SharedContextMessageCount = value;
                    OnPropertyChanged(nameof(SharedContextMessageCount));
                }
            }
        }

        public string AdditionalContextGuidelines
        {
            get => _currentInstance?.AdditionalContextGuidelines ?? string.Empty;
            set
            {
                if (_currentInstance != null && _currentInstance.AdditionalContextGuidelines != value)
                {
                    _currentInstance.AdditionalContextGuidelines = value;
                    OnPropertyChanged(nameof(AdditionalContextGuidelines));
                }
            }
        }

        public bool IncludeToolCallsInSharedMemoryCreation
        {
            get => _currentInstance?.IncludeToolCallsInSharedMemoryCreation ?? true;
            set
            {
                if (_currentInstance != null && _currentInstance.IncludeToolCallsInSharedMemoryCreation != value)
                {
                    _currentInstance.IncludeToolCallsInSharedMemoryCreation = value;
                    OnPropertyChanged(nameof(IncludeToolCallsInSharedMemoryCreation));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the name when this is called from inside a property;
        /// RefreshView passes the names explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
