/*
 * Holds the bindable state for the chat bot control: four icons loaded once at construction and
 * three panel visibilities that notify the view when set. Only the visibility properties raise
 * PropertyChanged, so replacing an icon after binding is not announced.
 */
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor.GitBookChatBot
{
    class GitBookChatBotControlViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ImageSource ArrowIcon { get; set; } = IconManager.GetImage(Images.ArrowDownOrangeIcon);
        public ImageSource ChatIcon { get; set; } = IconManager.GetImage(Images.ChatLoadingIcon);
        public ImageSource SendChatIcon { get; set; } = IconManager.GetImage(Images.SendChatTextIcon);
        public ImageSource SendChatIconDisabled { get; set; } = IconManager.GetImage(Images.SendChatTextIconDisabled);
        
        /// <summary>
        /// Starts as Visible, the zero value of Visibility, so the home panel shows first while the
        /// chat panel starts Collapsed.
        /// </summary>
        private Visibility _homePanelVisibility;
        public Visibility HomePanelVisibility
        {
            get => _homePanelVisibility;
            set
            {
                _homePanelVisibility = value;
                OnPropertyChanged();
            }
        }
        private Visibility _chatPanelVisibility = Visibility.Collapsed;
        public Visibility ChatPanelVisibility
        {
            get => _chatPanelVisibility;
            set
            {
                _chatPanelVisibility = value;
                OnPropertyChanged();
            }
        }
        private Visibility _chatTextBlockVisibility;
        public Visibility ChatTextBlockVisibility
        {
            get => _chatTextBlockVisibility;
            set
            {
                _chatTextBlockVisibility = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so each setter raises the change
        /// for itself. The event fires even when the value is unchanged.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
