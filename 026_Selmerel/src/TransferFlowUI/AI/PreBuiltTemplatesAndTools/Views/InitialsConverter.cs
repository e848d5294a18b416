/*
 * Turns an author name into at most two uppercase initials for display, taking the first letter of
 * each space-separated word. Anything other than a non-empty string yields an empty string.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Selmerel.TransferFlowUI.AI.PreBuiltTemplatesAndTools.Views
{
    public class InitialsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string authorName && !string.IsNullOrEmpty(authorName))
            {
                // Splitting on single spaces leaves empty parts for runs of spaces, and the check
                // below skips them. For example, "ada  lovelace king" gives "AL".
                var nameParts = authorName.Trim().Split(' ');
                var initials = string.Empty;
                
                foreach (var part in nameParts)
                {
                    if (!string.IsNullOrEmpty(part))
                    {
                        initials += part[0];
                    }
                    
                    if (initials.Length >= 2)
                    {
                        break;
                    }
                }
                
                return initials.ToUpper();
            }
            
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
