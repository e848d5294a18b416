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

        public bool HasNoDelimiterOption
        {
            get => Items.Contains(Localizable.Delimiters.NoneDelimiter);
            set { if (value != HasNoDelimiterOption) { if (value) Items.Add(Localizable.Delimiters.NoneDelimiter); else Items.Remove(Localizable.Delimiters.NoneDelimiter); } }
        }

        public bool HasAutoDelimiterOption
        {
            get => Items.Contains(Localizable.Delimiters.AutoDelimiter);
            set { if (value != HasAutoDelimiterOption) { if (value) Items.Insert(0, Localizable.Delimiters.AutoDelimiter); else Items.Remove(Localizable.Delimiters.AutoDelimiter); } }
        }
    }
}
