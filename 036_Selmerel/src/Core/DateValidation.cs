/*
 * Accepts a DateTime only when its date equals today's local date, and ignores the time of day.
 * During 00:00 and 00:01 yesterday's date is also accepted, so a client clock that lags slightly
 * past midnight still passes. Null and non-DateTime values fail.
 */
using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

public class DateValidation : ValidationAttribute
{
    public override bool IsValid(object value)
    {
        if (value is DateTime dateTime)
        {
            DateTime incomingDate = dateTime;
            return ValidateDate(incomingDate);
        }

        return false;
    }

    private bool ValidateDate(DateTime incomingDate)
    {
        var currentDateTime = DateTime.Now;

        if (currentDateTime.Hour == 0 && currentDateTime.Minute < 2)
        {
            // checking for boundary cases when a phone's date would be off causing issues with the API.
            if (currentDateTime.Date == incomingDate.Date)
                return true;

            // For example, at 00:01 on the 5th a date on the 4th passes, but from 00:02 it fails.
            var previousDate = currentDateTime.Date.AddDays(-1);

            if (previousDate.Date == incomingDate.Date)
                return true;

            return false;
        }

        return currentDateTime.Date == incomingDate.Date;
    }
}
