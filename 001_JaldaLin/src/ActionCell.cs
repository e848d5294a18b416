/*
 * A text cell that shows the given text and, if a callback is given, runs it on each tap.
 */
using System;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    public class ActionCell : TextCell
    {
        public ActionCell(string text, Action tapped = null)
        {
            Text = text;
            if (tapped != null)
            {
                Tapped += (sender, e) => tapped();
            }
        }
    }

}
