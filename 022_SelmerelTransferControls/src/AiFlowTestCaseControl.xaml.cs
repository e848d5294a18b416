/*
 * Shows the messages of one AI flow test case in a grid and edits the selected one in
 * testMessageControl. RefreshView rebuilds the Messages collection from the view model's model
 * list, and the grid's selection handler passes the picked row to the editor. The toolbar built by
 * CrudToolbarBuilder drives AddItem, RemoveItem and the move methods through ISupportsCrudEditor.
 * Adding and removing update both Messages and the model list, so the two keep the same entries in
 * the same order.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for AiFlowTestCaseControl.xaml
    /// </summary>
    public partial class AiFlowTestCaseControl : BaseUserControlWPF, ISupportsCrudEditor
    {
        /// <summary>
        /// Set while RefreshView clears and refills Messages, so selection changes raised by that
        /// rebuild do not push rows into the editor.
        /// </summary>
        private bool _modifiedByRefresh;
        /// <summary>
        /// Holds one wrapper per model message, in model order; the grid is bound to this
        /// collection in the constructor.
        /// </summary>
        public ObservableCollection<AiFlowTestMessageViewModel> Messages { get; } = new();
        public AiFlowTestCaseControl()
        {
            InitializeComponent();
            TestCaseGrid.ItemsSource = Messages;
            TestCaseGrid.SelectionChanged += TestCaseGrid_SelectionChanged;
            BuildToolbar();
        }
        
        private void BuildToolbar()
        {
            var builder = new CrudToolbarBuilder(this, Strings.TestMessage, Localizable.Images.SendChatTextIcon);
            builder.BuildRulesEditorToolbar(toolbar, this);
        }

        private void TestCaseGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_modifiedByRefresh)
            {
                return;
            }
            // A selection that is not a message view model, such as a cleared selection, leaves
            // the editor's current instance as it was.
            if (TestCaseGrid.SelectedItem is AiFlowTestMessageViewModel currentValidator)
            {
                testMessageControl.CurrentInstance = currentValidator;
            }
        }

        /// <summary>
        /// Casts the base CurrentInstance; it is null when nothing is loaded, which disables the
        /// whole control in RefreshView.
        /// </summary>
        private AiFlowTestCaseViewModel _currentInstance => (AiFlowTestCaseViewModel) CurrentInstance;
        
        protected override void RefreshView()
        {
            _modifiedByRefresh = true;
            base.RefreshView();

            DataContext = _currentInstance;
            IsEnabled = _currentInstance != null;
           
            Messages.Clear();         
            
                
            // A missing view model, model or message list leaves Messages empty, so the editor is
            // given null below.
            if (_currentInstance?.Model?.Messages != null)
            {
                foreach (var item in _currentInstance.Model.Messages)
                {
                    Messages.Add(new AiFlowTestMessageViewModel(item));
                }
            }       
            
            // Puts the first message in the editor after a rebuild, or null when there are none.
            testMessageControl.CurrentInstance = Messages?.FirstOrDefault();
            _modifiedByRefresh = false;
        }

        
        public bool CanMoveToPreviousItem
        {
            get
            {
                if (TestCaseGrid.Items.Count == 0)
                    return false;

                // SelectedIndex is -1 when nothing is selected, so this is false in that case too.
                return TestCaseGrid.SelectedIndex > 0;
            }
        }

        public bool CanDeleteItem => TestCaseGrid.SelectedItems.Count == 1;

        public bool CanMoveToNextItem
        {
            get
            {
                // This checks selected cells rather than the selected index, so with no cells
                // selected the toolbar cannot move forward.
                if (TestCaseGrid.SelectedCells.Count == 0)
                    return false;

                return TestCaseGrid.SelectedIndex < TestCaseGrid.Items.Count - 1;
            }
        }

        private void Instance_TimerTick(object sender, EventArgs e)
        {
            IdeManager.Instance.RefreshEnabledDisabled(toolbar.CommandLinks);
        }  


        public void AddItem()
        {
            var message = new AiFlowTestMessage();
            var newTest = new AiFlowTestMessageViewModel(message);

            Messages.Add(newTest);
            testMessageControl.CurrentInstance = newTest;
            // The new message is also appended to the model list, matching its place at the end of
            // Messages.
            _currentInstance?.Model?.Messages?.Add(message);
        }

        public void RemoveItem()
        {
            // Removal acts on the message shown in the editor, not on the grid selection.
            if (testMessageControl.CurrentInstance is not AiFlowTestMessageViewModel currentMessage)
            {
                return;
            }
            
            Messages.Remove(currentMessage);
            testMessageControl.CurrentInstance = null;
            _currentInstance?.Model?.Messages?.Remove(currentMessage.Model);
        }        

        public void MoveToPreviousItem()
        {
            // With no cells selected the start value 1 is decremented to 0, so the first row is
            // selected; otherwise the row above the current one is.
            var index = 1;

            if (TestCaseGrid.SelectedCells.Count > 0)
                index = TestCaseGrid.SelectedIndex;

            TestCaseGrid.SelectedIndex = --index;
        }

        public void MoveToNextItem()
        {
            // With no cells selected, -1 is incremented to 0 and the first row is selected;
            // otherwise the next row is.
            var index = -1;

            if (TestCaseGrid.SelectedCells.Count > 0)
                index = TestCaseGrid.SelectedIndex;

            TestCaseGrid.SelectedIndex = ++index;
        }
    }
}
