using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Button = System.Windows.Controls.Button;
using UserControl = System.Windows.Controls.UserControl;
using WPFBarLabelCommand = Selmerel.UserInterface.WPFWrappers.Commands.WPFBarLabelCommand;

namespace Selmerel.UserInterface
{
    /// <summary>
    /// UserControl representing a menu label and image.
    /// </summary>
    public partial class MenuLabelandImage : UserControl
    {
        /// <summary>
        /// The UI command for the menu label and image.
        /// </summary>
        public ISelmerelBarLabelCommand UiCommand { get; set; } = null!;

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuLabelandImage"/> class.
        /// </summary>
        /// <param name="commandLink">The command link for the menu label and image.</param>
        public MenuLabelandImage(ISelmerelBarCommandLink commandLink)
        {
            // InitializeComponent must run first because AddContent binds to the named elements it
            // creates.
            InitializeComponent();
            UiCommand = (ISelmerelBarLabelCommand)commandLink.CommandCore;
            BorderThickness = new Thickness(0);
            Padding = new Thickness(0);
            AddContent();
            // The tooltip is read once here, while text, image and visibility follow the command
            // through the bindings.
            ToolTip = UiCommand?.ToolTipText;

            // A 100 ms delay makes the tooltip appear sooner than the default.
            ToolTipService.SetInitialShowDelay(this, 100);

            if (JaldaLinContext.IsMac)
            {
                Margin = new Thickness(0, 3, 0, 0);
            }
        }
        
        /// <summary>
        /// Adds content to the menu label and image.
        /// </summary>
        private void AddContent()
        {
            // Bindings use the command as source, so the label follows the command's Text, Image
            // and Visible properties whenever it raises change notification.
            var textBinding = new System.Windows.Data.Binding("Text") { Source = UiCommand };
            text.SetBinding(ContentProperty, textBinding);

            var imageBinding = new System.Windows.Data.Binding("Image") { Source = UiCommand };
            Img.SetBinding(Image.SourceProperty, imageBinding);

            var visibilityBinding = new System.Windows.Data.Binding("Visible") { Source = UiCommand };
            // Visibility is bound on the inner grid, so the hidden label still keeps its
            // UserControl in the toolbar.
            grid.SetBinding(VisibilityProperty, visibilityBinding);
        }
    }
}
