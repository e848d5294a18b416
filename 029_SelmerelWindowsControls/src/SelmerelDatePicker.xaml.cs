using System.Windows.Controls;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for SelmerelDatePicker.xaml
    /// </summary>
    public partial class SelmerelDatePicker : DatePicker
    {
        public SelmerelDatePicker()
        {
            // Loads the control's XAML markup.
            InitializeComponent();
        }
    }
}
