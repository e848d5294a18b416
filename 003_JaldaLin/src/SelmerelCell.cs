/*
 * Holds a light and a selection flag for cell view models. Update bumps TransactionId and raises
 * its change notice so bound views refresh.
 */
namespace JaldaLin
{
    public class ValueChangingEventArgs : System.EventArgs
    {
        public bool Cancel;
    }

    // base view model for cell, either grid, treeview, listview
    public class LightCellViewModelBase : ViewModelBase
    {
        public ILight Light { get; }

        public virtual bool IsSelected { get; set; }

        int _transactionId = 0;
        public int TransactionId
        {
            get => _transactionId;
            set
            {
                _transactionId = value;
                OnPropertyChanged(nameof(TransactionId));
            }
        }
        /// <summary>
        /// The value carries no meaning; each call only changes it so PropertyChanged fires.
        /// </summary>
        public void Update() => TransactionId += 1;

        protected LightCellViewModelBase(ILight light)
        {
            Light = light;
        }
    }
}
