/*
 * Tree node base that shows the given text and sets the image keys for its normal and selected
 * states.
 */
using System.Windows.Forms;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    public class ApiRootNodeBase : TreeNode
    {
        public ApiRootNodeBase(string text) : base(text)
        {
            ImageKey = Localizable.Images.RootNode;
            SelectedImageKey = Localizable.Strings.RootNode;
        }
    }
}
