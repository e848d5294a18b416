/*
 * Serves as the base for OAuth2 settings controls. Assigning OAuth2AuthenticatorInfo calls the
 * virtual RefreshView, so a subclass repopulates its controls on every assignment. In this class
 * RefreshView does nothing. _ModifiedByRefresh lets subclasses ignore change events raised during
 * a refresh.
 */
using System.Windows.Controls;
using Selmerel.DataContracts;

namespace Selmerel.BaseControls
{
    /// <summary>
    /// Interaction logic for OAuth2InfoControlBaseWPF.xaml
    /// </summary>
    public partial class OAuth2InfoControlBaseWPF : BaseUserControlWPF
    {
        protected OAuth2AutheticatorInfoBase _AutheticatorInfo = null;
        protected bool _ModifiedByRefresh;

        public OAuth2AutheticatorInfoBase OAuth2AuthenticatorInfo
        {
            get { return _AutheticatorInfo; }
            set
            {
                _AutheticatorInfo = value;
                RefreshView();
            }
        }


        public OAuth2InfoControlBaseWPF()
        {
        }

        public virtual void RefreshView()
        {
        }

        public virtual void DisableControl()
        {
            IsEnabled = false;
        }

        public virtual void EnableControl()
        {
            IsEnabled = true;
        }
    }
}
