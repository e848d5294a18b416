/*
 * Maps a job status given as its description text to that status's group, by looking up the
 * JobStatus value whose description matches. Non-string values pass through unchanged, and
 * converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Selmerel.Core;

namespace Selmerel.ServerManager;

internal class JobStatusToColorConverter : IValueConverter
{
    #region IValueConverter Members

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is string statusDescription)
        {
            return ((JobStatus)EnumProcessor.GetValueForDescription(typeof(JobStatus), statusDescription)).GetGroup();
        }
        else
        {
            return value;
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
    #endregion IValueConverter Members
}
