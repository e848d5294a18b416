using Selmerel.BaseControls;
using Selmerel.Edi;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.TransferControls.Edi
{
    /// <summary>
    /// Interaction logic for FormPickEdiItemWPF.xaml
    /// </summary>
    public partial class FormPickEdiItemWPF
    {
        /// <summary>
        /// Constructor to initialize the component.
        /// </summary>
        public FormPickEdiItemWPF()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the edi item.
        /// </summary>
        /// <value>The edi item.</value>
        public EdiBase EdiItem => newItemPickerControl.EdiItem;

        /// <summary>
        /// Inits the specified persister.
        /// </summary>
        /// <param name="persister">The persister.</param>
        /// <param name="excludeCustom">if set to <c>true</c> [exclude custom].</param>
        /// <param name="itemType">Type of the item.</param>
        public void Init(EdiPersister persister, bool excludeCustom, string itemType)
        {
            // The name box is always shown. loadOnlyIfNeeded keeps its default of false, so every
            // Init reloads the list.
            newItemPickerControl.Init(persister, excludeCustom, itemType, true);
        }
        

        /// <summary>
        /// Gets the name of the user provided.
        /// </summary>
        /// <value>The name of the user provided.</value>
        public string UserProvidedName => newItemPickerControl.UserProvidedName;
        
        /// <summary>
        /// EdiItem is set only after a selection or SetCurrentItem. Without it a message is shown,
        /// and the dialog stays open so an item can be picked.
        /// </summary>
        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            if (EdiItem != null)
            {
                DialogResult = true;
                return;
            }

            InfoBoxWPF.ShowValidation(Messages.PleasePickAnItem.Text);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            Title = Localizable.Controls.FormPickEdiItem_Text;
        }
    }
}
