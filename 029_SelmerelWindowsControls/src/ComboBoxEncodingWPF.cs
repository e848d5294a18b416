using System.Text;
using System.Windows.Controls;

namespace Selmerel.WindowsControls
{
    public class ComboBoxEncodingWPF : ComboBox
    {
        public ComboBoxEncodingWPF()
        {
            foreach (var info in Encoding.GetEncodings().OrderBy(e => e.Name))
                Items.Add(info.Name);
        }

        public string SelectedEncodingName
        {
            get => SelectedItem as string;
            set => SelectedItem = Items.Cast<string>().FirstOrDefault(n => string.Equals(n, value, StringComparison.OrdinalIgnoreCase));
        }
    }
}
