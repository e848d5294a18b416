/*
 * Converts a JobInfo into the name a job row shows: its server name normally, or its worker name
 * when the current license package is QA or experimental. Conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Selmerel.Core;

namespace Selmerel.ServerManager;

internal class JobServerNameConverter : IValueConverter
{
    #region IValueConverter Members

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var job = value as JobInfo;
        // Anything that is not a JobInfo, null included, shows as blank text.
        if (job == null)
        {
            return string.Empty;
        }

        if (!JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
        {
            return job.ServerName;
        }

        return job.WorkerName;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
    #endregion IValueConverter Members
}
