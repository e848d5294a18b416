/*
 * DateComponents splits a date and time into public integer fields, filled from either a DateTime
 * or a DateTimeOffset, and DateFormats holds ten format strings. The DateTimeOffset constructor
 * copies the same fields plus the offset. GetDateComponents builds one of these for rule
 * expressions.
 */
using System;
using System.Data.OleDb;
using System.Data.SqlClient;
using Selmerel.Core;
using Selmerel.DataContracts;
using Microsoft.VisualBasic;
using System.Data.SqlTypes;
using Selmerel.Parser;
using Selmerel.Functions;
using Selmerel.RulesEngine;

namespace Selmerel.Functions
{
    [Serializable]
    public class DateComponents
    {
        /// <summary>
        /// Leaves every field at zero; GetDateComponents returns this for a null date.
        /// </summary>
        public DateComponents()
        {
        }

        /// <summary>
        /// TimezoneOffset stays TimeSpan.Zero here, so it can't be told apart from a real zero
        /// offset.
        /// </summary>
        public DateComponents(DateTime dateTime)
        {
            Year = dateTime.Year;
            Month = dateTime.Month;
            Day = dateTime.Day;
            Hour = dateTime.Hour;
            Minute = dateTime.Minute;
            Second = dateTime.Second;
            Milisecond = dateTime.Millisecond;
        }

        public DateComponents(DateTimeOffset dateTime)
        {
            Year = dateTime.Year;
            Month = dateTime.Month;
            Day = dateTime.Day;
            Hour = dateTime.Hour;
            Minute = dateTime.Minute;
            Second = dateTime.Second;
            Milisecond = dateTime.Millisecond;
            TimezoneOffset = dateTime.Offset;
        }

        public int Year;
        public int Month;
        public int Day;
        public int Hour;
        public int Minute;
        public int Second;
        public int Milisecond;
        public TimeSpan TimezoneOffset;
    }

    public class DateFormats
    {
        /// <summary>
        /// Every format string starts null until a caller sets it.
        /// </summary>
        public string Format1;
        public string Format10;
        public string Format2;
        public string Format3;
        public string Format4;
        public string Format5;
        public string Format6;
        public string Format7;
        public string Format8;
        public string Format9;

        public DateFormats()
        {
        }
    }
}
