/*
 * A small dialog with OK, Cancel and a third custom button, whose captions, widths and message
 * text are set through write-only properties before display. Each button stores its result in
 * MessageBoxResult and closes the window: OK gives OK, Cancel gives Cancel and the custom button
 * gives None.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core.Support;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using MenuItem = QuaneniaSoftware.Windows.Controls.Ribbon.Controls.MenuItem;
namespace Selmerel.IDE
{
    public partial class FormShowInfoCustomButtonWPF : BaseWindowWpf
    {
        /// <summary>
        /// Starts as OK, so a window closed without any of the three buttons reports OK.
        /// </summary>
        public MessageBoxResult MessageBoxResult { get; set; } = MessageBoxResult.OK;

        public FormShowInfoCustomButtonWPF()
        {
            InitializeComponent();
            this.Icon = IconManager.GetIcon(Localizable.Images.LorlaviaMulti);
        }


        /// <summary>
        /// The width setters are write-only; each value goes straight to its button and can't be
        /// read back through these properties.
        /// </summary>
        public int OkButtonWidth
        {
            set
            {
                buttonOk.Width = value;
            }
        }

        public int CustomButtonWidth
        {
            set
            {
                buttonCustom.Width = value;
            }
        }

        public int CancelButtonWidth
        {
            set { ButtonCancel.Width = value; }
        }

      
        
        /// <summary>
        /// The captions take any content text, so each button can be relabelled for the question
        /// being asked.
        /// </summary>
        public string OkButtonText
        {
            set
            {
                buttonOk.Content = value;
            }
        }

        public string CustomButtonText
        {
            set
            {
                buttonCustom.Content = value;
            }
        }

        public string CancelButtonText
        {
            set { ButtonCancel.Content = value; }
        }

        public string MessageText
        {
            set
            {
                labelMessage.Text = value;
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            MessageBoxResult = MessageBoxResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            MessageBoxResult = MessageBoxResult.Cancel;
            Close();
        }

        /// <summary>
        /// None marks the custom choice and keeps it distinct from the OK and Cancel results.
        /// </summary>
        private void buttonCustom_Click(object sender, EventArgs e)
        {
            MessageBoxResult = MessageBoxResult.None;
            Close();
        }
    }
}
