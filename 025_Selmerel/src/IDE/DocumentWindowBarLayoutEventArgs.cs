/*
 * Hands a bar layout, as an XmlDocument fixed at construction, to event handlers.
 */
using System;   
using System.Xml;

namespace Selmerel.IDE
{
    public class DocumentWindowBarLayoutEventArgs : EventArgs
    {
        public readonly XmlDocument BarLayout;	// Xml Bar layout

        public DocumentWindowBarLayoutEventArgs(XmlDocument barLayout)
        {
            BarLayout = barLayout;
        }
    }
}
