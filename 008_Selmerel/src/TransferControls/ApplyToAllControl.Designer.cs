using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferControls
{
    partial class ApplyToAllControl
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
