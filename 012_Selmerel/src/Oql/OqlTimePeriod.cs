/*
 * Describes a relative date window and turns it into a start/end date range through TimePeriodSql.
 * The window has a unit, a start offset (0 current, -1 previous, 1 next) and a count of units, and
 * it can be fiscal. GetSQL returns a format string whose {0} slot OqlDuring later fills with the
 * column. GetSqlDom returns the two bounds as date constants, start then end.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Oql
{
	/// <summary>
	/// An OQL time period
	/// </summary>
	public class OqlTimePeriod : OqlBase
	{
		public OqlTimePeriod(OqlConstants timePeriod, int startPeriod, int numberOfPeriods)
		{
			TimePeriod = GetTimePeriod(timePeriod);
			StartPeriod = startPeriod;
			NumberOfPeriods = numberOfPeriods;

			// A count of zero or less is raised to one here; the tense-based constructor below
			// does not do this.
			if (NumberOfPeriods <= 0)
			{
				NumberOfPeriods = 1;
			}
		}

		private TimePeriodType GetTimePeriod(OqlConstants timePeriod)
		{
			switch (timePeriod)
			{
				case OqlConstants.DAYS:
					return TimePeriodType.Day;

				case OqlConstants.MONTHS:
					return TimePeriodType.Month;

				case OqlConstants.WEEKS:
					return TimePeriodType.Week;

				case OqlConstants.YEARS:
					return TimePeriodType.Year;

				case OqlConstants.QUARTERS:
					return TimePeriodType.Quarter;
					
				default:
					throw new OqlException(string.Format(Localizable.Messages.InvalidDurationP0.Text, timePeriod));
			}
		}

		public OqlTimePeriod(OqlConstants timePeriod, OqlConstants periodTense, int numberOfPeriods, bool isFiscal)
		{
			TimePeriod = GetTimePeriod(timePeriod);
			IsFiscal = isFiscal;
			NumberOfPeriods = numberOfPeriods;
			// Previous, current and next map to offsets -1, 0 and 1, and any other tense leaves
			// StartPeriod at its default of 0.
			switch (periodTense)
			{
				case OqlConstants.CURRENT:
					StartPeriod = 0;
					break;

				case OqlConstants.PREVIOUS:
					StartPeriod = -1;
					break;

				case OqlConstants.NEXT:
					StartPeriod = 1;
					break;
			}
		}

		public OqlTimePeriod(OqlConstants timePeriod)
		{
			// Today, yesterday and tomorrow are one-day windows at offsets 0, -1 and 1.
			TimePeriod = TimePeriodType.Day;
			NumberOfPeriods = 1;
			if (timePeriod == OqlConstants.YESTERDAY)
			{
				StartPeriod = -1;
				return;
			}
			if (timePeriod == OqlConstants.TODAY)
			{
				StartPeriod = 0;
				return;
			}
			if (timePeriod == OqlConstants.TOMORROW)
			{
				StartPeriod = 1;
				return;
			}
			throw new OqlException(string.Format(Localizable.Messages.InvalidTimePeriodP0.Text, timePeriod));
		}

		public override string ToString(string spaces)
		{
			if (TimePeriod == TimePeriodType.Day && NumberOfPeriods == 1)
			{
				return GetSingleDayPeriod();
			}

			// Example: Month with StartPeriod -1, NumberOfPeriods 3 and no fiscal flag gives "last
			// 3 Month", and a count of 0 drops the number.
			var period = (StartPeriod == 0) ? "this" :
				(StartPeriod > 0) ? "next" : "last";

			var numPeriods = (NumberOfPeriods == 0) ? string.Empty : NumberOfPeriods.ToString() + " ";

			return string.Format("{0} {1}{2}{3}", period, numPeriods, IsFiscal ? "fiscal " : string.Empty, TimePeriod);
		}

		private string GetSingleDayPeriod()
		{
			if (StartPeriod > 0)
			{
				return "tomorrow";
			}
			if (StartPeriod < 0)
			{
				return "yesterday";
			}

			return "today";
		}

		public override void TypeCheck(OqlDom oql)
		{
			// Fiscal is only valid with years or quarters, and it is checked here rather than in
			// the constructor.
			if (IsFiscal && TimePeriod != TimePeriodType.Year && TimePeriod != TimePeriodType.Quarter)
			{
				throw new OqlException(Localizable.Messages.KeywordfiscalMustBeFollowedByquartersOryears.Text);
			}
		}

		public override void Accept(OqlVisitorBase visitor)
		{
			visitor.VisitTimePeriod(this);
		}

		public override string GetSQL(OqlDom oql)
		{
			var timePeriod = new TimePeriodSql();

			var range = timePeriod.GetDateRange(TimePeriod, StartPeriod, NumberOfPeriods, IsFiscal);

			var dbProvider = JaldaLinContext.DbProviders[oql.DatabaseType];

			// The literal "{0}" is passed as argument 2, so the result is "{0} >= start and {0} <
			// end ". Both dates are formatted by the database provider, and the slot is left for
			// the caller's string.Format.
			return String.Format("{2} >= {0} and {2} < {1} ", dbProvider.GetDateTimeString(range.Start, null),
				dbProvider.GetDateTimeString(range.End, null),
				"{0}");
		}

        public override object GetSqlDom(OqlDom oql)
        {
            var timePeriod = new TimePeriodSql();
            var range = timePeriod.GetDateRange(TimePeriod, StartPeriod, NumberOfPeriods, IsFiscal);
            var start = new SqlConstant {Value = range.Start, DataType = Selmerel.Core.DataType.Date};
            var end = new SqlConstant {Value = range.End, DataType = Selmerel.Core.DataType.Date};
            return new SqlConstant[] {start, end};
        }

        public int StartPeriod;

		public int NumberOfPeriods;

		public TimePeriodType TimePeriod;

		public bool IsFiscal;
	}
}
