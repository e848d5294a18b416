/*
 * Shows a placeholder screen with a 40 by 40 action icon that offers no bulk operation.
 * GetBulkOperation returns null, and this code never raises ApplyClicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public partial class DefaultScreenControlWpf : IDataModelBulkOperationControl
    {
        public DefaultScreenControlWpf()
        {
            InitializeComponent();
            PictureBoxIcon.Source = IconManager.ResizeImage(IconManager.GetImage(Localizable.Images.Action), 40, 40);
            // Bindings in the XAML resolve against the control itself.
            DataContext = this;
        }

        public event EventHandler ApplyClicked;

        public IDataModelBulkOperationStrategy GetBulkOperation()
        {
            return null;
        }
    }
}
