/*
 * Event data that carries a link's text, set when created and changeable afterwards.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.TransferControls;

public class LinkClickedEventArgs : EventArgs
{
    public LinkClickedEventArgs(string linkText)
    {
        LinkText = linkText;
    }

    public string LinkText { get; set; }
}
