/*
 * Converts between SAP single-character flags and bool: "X" reads as true, a blank or empty string
 * reads as false, and any other text throws SapException; writing gives back "X" or a single
 * space.
 */
using Selmerel.Localization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sap.Ado.Net.DataTypes
{
    public static class SapBool
    {
        static List<string> expectedValues = new List<string> { "X", "", " " };

        public static bool FromString(string value)
        {
            // Null, lower-case "x" or any other text misses the list and reaches the throw.
            if (expectedValues.Contains(value))
            {
                return (value == "X");
            }

            throw new SapException(string.Format(Selmerel.Localization.Localizable.Messages.P0IsNotAValidBooleanValue.Text, value));
        }

        public static string ToString(bool value)
        {
            if (!value)
            {
                // SAP passes ' ' for false
                return " ";
            }

            // SAP passes 'X' for true
            return "X";
        }
    }
}
