/*
 * Carries the line, position and message of an XML validation error to event handlers.
 */
using System.Xml.Schema;
using System;

namespace Selmerel.Transfer
{
    internal class XmlValidationErrorEventArgs : EventArgs
    {
        public XmlValidationErrorEventArgs()
        {
        }

        public int Line;
        public string Message;
        public int Position;
    }
}
