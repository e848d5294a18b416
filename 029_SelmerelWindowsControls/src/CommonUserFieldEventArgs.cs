/*
 * Event data carrying a field name and an untyped field value.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.WindowsControls
{
    public class CommonUserFieldEventArgs : EventArgs
    {
        public string FieldName { get; set;}
        public object FieldValue { get; set; }
    }
}
