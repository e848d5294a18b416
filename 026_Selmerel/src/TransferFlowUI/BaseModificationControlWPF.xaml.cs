/*
 * Serves as the base for bulk-modification controls. It holds one BulkOperationContext and records
 * whether a change applies to the logical model, the physical model or both. Derived controls hook
 * into InitializeCustomLayout, which runs when the control is loaded, and may extend
 * GetBulkOperationContext and Reset. While ShowRadioButtons is false, which is its default, the
 * apply type is always logical.
 */
using Selmerel.BaseControls;
using System.Collections.Generic;
using System.Windows;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI
{
    public partial class BaseModificationControlWPF : IProvidesBulkOperationContext
    {
        public bool ShowRadioButtons
        {
            get => (bool)GetValue(ShowRadioButtonProperty);
            set => SetValue(ShowRadioButtonProperty, value);
        }

        /// <summary>
        /// The same instance is updated and returned by every GetBulkOperationContext call.
        /// </summary>
        public BulkOperationContext Context { get; set; } = new BulkOperationContext();

        public BaseModificationControlWPF()
        {
            InitializeComponent();
            LogicalRadioButton.IsChecked = true;
            // WPF raises Loaded again whenever the control is re-attached to a visual tree, so
            // InitializeCustomLayout can run more than once.
            Loaded += BaseModificationControlWPF_Loaded;
        }

        private void BaseModificationControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            InitializeCustomLayout();
        }

        protected virtual void InitializeCustomLayout() { }

        /// <summary>
        /// Logical is checked first. When the buttons are shown and neither logical nor physical is
        /// checked, the result is Both.
        /// </summary>
        private ApplyType GetApplyType()
        {
            if (!ShowRadioButtons)
                return ApplyType.Logical;

            if (LogicalRadioButton.IsChecked.GetValueOrDefault())
                return ApplyType.Logical;

            if (PhysicalRadioButton.IsChecked.GetValueOrDefault())
                return ApplyType.Physical;

            return ApplyType.Both;
        }

        public virtual BulkOperationContext GetBulkOperationContext()
        {
            Context.ApplyType = GetApplyType();
            return Context;
        }

        public virtual void Reset()
        {
            LogicalRadioButton.IsChecked = true;
        }

        public static readonly DependencyProperty ShowRadioButtonProperty = DependencyProperty.Register(nameof(ShowRadioButtons),
            typeof(bool),
            typeof(BaseModificationControlWPF), new PropertyMetadata(false));
    }
}
