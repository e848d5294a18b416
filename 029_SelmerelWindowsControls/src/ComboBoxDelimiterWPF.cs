using System.Windows.Controls;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public class ComboBoxDelimiterWPF : ComboBox
    {
        public event EventHandler TextChanged;

        protected ComboBoxDelimiterWPF(params string[] delimiters)
        {
            IsEditable = true;
            foreach (var d in delimiters)
                Items.Add(d);
            AddHandler(System.Windows.Controls.Primitives.TextBoxBase.TextChangedEvent,
                new TextChangedEventHandler((s, e) => TextChanged?.Invoke(this, e)));
        }

        public string Delimiter
        {
            get => Text;
            set => Text = value;
        }
    }

    public class ComboBoxFieldDelimiterWPF : ComboBoxDelimiterWPF
    {
        public ComboBoxFieldDelimiterWPF()
            : base(Localizable.Delimiters.CommaDelimiter, Localizable.Delimiters.TabDelimiter, Localizable.Delimiters.SemicolonDelimiter,
                Localizable.Delimiters.SpaceDelimiter, Localizable.Delimiters.NoneDelimiter)
        {
        }
    }

    public class ComboBoxRecordDelimiterWPF : ComboBoxDelimiterWPF
    {
        public ComboBoxRecordDelimiterWPF()
            : base(Localizable.Delimiters.CrlfDelimiter, Localizable.Delimiters.CrDelimiter, Localizable.Delimiters.LfDelimiter,
                Localizable.Delimiters.NoneDelimiter)
        {
        }
    }
}
