using System;
using System.Windows.Controls;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls
{
    /// <summary>
    /// Edits the route conditions of one object-node transform; the grid and the expression box
    /// work on Transform.RouteConditions directly.
    /// </summary>
    public partial class MetaFilterRouterControlWPF : UserControl
    {
        private MetaObjectNodeTransform _Transform;
        private bool _Refreshing;

        public MetaFilterRouterControlWPF()
        {
            InitializeComponent();
            expressionBox.ExpressionChanged += ExpressionBox_ExpressionChanged;
        }

        /// <summary>
        /// Interpreter the conditions' expressions are compiled against.
        /// </summary>
        public NetInterpreter MetaFilterInterpreter
        {
            get => expressionBox.Interpreter;
            set => expressionBox.Interpreter = value;
        }

        public MetaObjectNodeTransform Transform
        {
            get => _Transform;
            set
            {
                _Transform = value;
                rulesGrid.ItemsSource = null;
                if (value != null)
                    rulesGrid.ItemsSource = value.RouteConditions;
                RefreshExpression();
            }
        }

        /// <summary>
        /// Header of the description column.
        /// </summary>
        public string ExpressionDescriptionNameLabel
        {
            get => columnDescription.Header as string;
            set => columnDescription.Header = value;
        }

        private DataflowRouteCondition CurrentCondition => rulesGrid.SelectedItem as DataflowRouteCondition;

        private void RulesGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshExpression();
        }

        private void RefreshExpression()
        {
            _Refreshing = true;
            expressionBox.Text = CurrentCondition?.ExpressionText ?? "";
            expressionBox.IsEnabled = CurrentCondition != null;
            _Refreshing = false;
        }

        private void ExpressionBox_ExpressionChanged(object sender, EventArgs e)
        {
            if (_Refreshing || CurrentCondition == null)
                return;

            CurrentCondition.ExpressionText = expressionBox.Text;
        }
    }
}
