/*
 * Parses a text box as an integer, storing the value in the caller's field or restoring the text
 * from that field.
 */
using System.Windows.Forms;

namespace Selmerel.WindowsControls
{
    public static class TextboxExtensions
    {
        public static void SetIntegerField(this TextBox box, ref int integerField) 
        {
            int 
                tempValue = 0;

            // On invalid text such as "12a", the field keeps its old value and the box shows it
            // again.
            if (!int.TryParse(box.Text, out tempValue))
                box.Text = integerField.ToString();
            else
                integerField = tempValue;
        }
    }
}
