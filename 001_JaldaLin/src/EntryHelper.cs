/*
 * Parses typed numbers with the invariant culture after turning every comma into a dot, so "3,5"
 * and "3.5" both give 3.5 whatever the device locale.
 */
using System;
using System.Globalization;

namespace JaldaLin;

public static class EntryHelper
{
    public static bool TryParseFloatValue(string text, out float result)
    {
        // Null or empty text is passed on unchanged, and TryParse then returns false.
        if(!String.IsNullOrEmpty(text))
            text = text.Replace(",", ".");

        //commonly used formats
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
    }

    public static bool TryParseDoubleValue(string text, out double result)
    {
        if (!String.IsNullOrEmpty(text))
            text = text.Replace(",", ".");

        //commonly used formats
        return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
    }
}
