/*
 * Hosts a multi-line expression editor for a data-prep read and relays its edits. After
 * configuring the editor, the constructor subscribes to the editor's ExpressionChanged event and
 * keeps the editor as the only entry in Controls. Each edit is then re-raised through the public
 * ExpressionChanged field.
 */
using System;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepRead;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepRead.ReadFromFileControls
{
    public partial class ReadFromFileExpressionBoxControlWPF
    {
        public EventHandler<EventArgs> ExpressionChanged;

        public ReadFromFileExpressionBoxControlWPF()
        {
            InitializeComponent();
            Initialize();
            CustomInitialization();
        }

        private void Initialize()
        {
            ExpressionBox.AllowEmptyExpression = false;
            ExpressionBox.AllowSkinning = true;
            ExpressionBox.ApplyControlFormatting = false;
            ExpressionBox.CloseButtonVisible = System.Windows.Visibility.Collapsed;
            ExpressionBox.IncludeAggregateFunctions = false;
            ExpressionBox.IsBoolean = false;
            ExpressionBox.IsInterpolated = false;
            ExpressionBox.MultiLine = true;
            ExpressionBox.ReturnType = null;
            ExpressionBox.ShowChildNodes = true;
            ExpressionBox.TabIndex = 0;
        }

        private void CustomInitialization()
        {
            SetEventsToControls();            
            RemoveControls();
        }     
 
        #region Event Handling Methods
        
        private void SetEventsToControls()
        {          
            ExpressionBox.ExpressionChanged += ExpressionBoxOnExpressionChanged;
        }
        
        private void ExpressionBoxOnExpressionChanged(object sender, EventArgs e)
        {
            // With no subscriber the edit is dropped. Otherwise listeners get the editor itself as
            // sender and EventArgs.Empty, not the original arguments.
            if (ExpressionChanged == null)
                return;
            
            ExpressionChanged.Invoke(ExpressionBox, EventArgs.Empty);
        }

        #endregion

        private void RemoveControls()
        {
            // Clearing first and then adding ExpressionBox back leaves it as the sole child.
            Controls.Clear();
            Controls.Add(ExpressionBox);
        }
    }
}
