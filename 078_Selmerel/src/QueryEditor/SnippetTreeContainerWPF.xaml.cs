/*
 * Hosts the snippet tree's XAML layout as a base control. Localization is left entirely to the
 * base class.
 */
using Selmerel.BaseControls;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Interaction logic for SnippetTreeContainerWPF.xaml
    /// </summary>
    public partial class SnippetTreeContainerWPF : BaseControl_WPF
    {
        public SnippetTreeContainerWPF()
        {
            InitializeComponent();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
        }
    }
}
