/*
 * A flat button with a one-pixel border that repaints itself in the colour scheme's delete
 * colours.
 */
using System.Windows.Forms;

namespace Selmerel.WindowsControls
{
    public class DeleteButton : Button
    {
        public DeleteButton()
        {
            
            this.UseVisualStyleBackColor = false;
            this.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.FlatAppearance.BorderSize = 1;
            
        }
     
        protected override void OnPaint(PaintEventArgs pevent)
        {
            // Resets the colours whenever BackColor differs from the delete colour, so styling
            // from elsewhere (such as ApplyOnChildControls' Button branch) is replaced at the next
            // paint. Once the colours match, the check stops further resets.
            if (BackColor != BaseColorSchemeFactory.current.DeleteButtonColor)
            {
                FlatAppearance.BorderColor = BaseColorSchemeFactory.current.DeleteButtonColor;
                BackColor = BaseColorSchemeFactory.current.DeleteButtonColor;
                ForeColor = BaseColorSchemeFactory.current.DeleteForeColor;
                
            }
            
            base.OnPaint(pevent);
        }
    }
}
