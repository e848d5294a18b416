#region Using directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;

#endregion // Using directives

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
    /// <summary>
    /// A class which performs conditional formatting to the cells whose values are in the top or bottom N.
    /// </summary>
    public sealed class RankConditionalFormat : ConditionalFormatBase
	{
		#region Private Members

		#region Member Variables

		private FormatConditionTopBottom _topBottom;
		private bool _isPercent;
		private int _rank;

		private ValueCache _matchingValueCache;

		#endregion // Member Variables

		#region Constants

		private const int IsPercentID = 0;
		private const int RankID = 1;
		private const int TopBottomID = 2;
		private const int NextID = 3;

		internal const string TopBottomPropertyName = "TopBottom";
		internal const string IsPercentPropertyName = "IsPercent";
		internal const string RankPropertyName = "Rank";

		internal const int DefaultRankValue = 10;
		#endregion // Constants

		#region Constructor

		private RankConditionalFormat() { }

		internal RankConditionalFormat(IList<WorksheetRegion> regions, FormatConditionTopBottom topBottom = FormatConditionTopBottom.Top, int rank = DefaultRankValue)
			: base(regions, FormatConditionType.Rank)
		{
			this._topBottom = topBottom;
			_rank = rank;
		}
		#endregion // Constructor

		#region Methods

		#region CreateChangeInfo
		private static ChangeInfo CreateChangeInfo<TValue>(string name, Func<RankConditionalFormat, TValue> getter, Action<RankConditionalFormat, TValue> setter,
		   Action<RankConditionalFormat, TValue> setterCore = null, bool isUndoable = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
		{
			return new ChangeInfo<RankConditionalFormat, TValue>(name, ExcelChangeAction.ConditionalFormat, getter, setter, setterCore, isUndoable, permissionsRequired, false, null, null);
		}
		#endregion // CreateChangeInfo

		#region CreateChangeInfos
		private static ChangeInfo[] CreateChangeInfos()
		{
			ChangeInfo[] infos = new ChangeInfo[NextID];

			infos[IsPercentID] = CreateChangeInfo<bool>(IsPercentPropertyName, (d) => d.IsPercent, (d, v) => d.IsPercent = v);
			infos[RankID] = CreateChangeInfo<int>(RankPropertyName, (d) => d.Rank, (d, v) => d.Rank = v);
			infos[TopBottomID] = CreateChangeInfo<FormatConditionTopBottom>(TopBottomPropertyName, (d) => d.TopBottom, (d, v) => d.TopBottom = v);

			return infos;
		}
		#endregion // CreateChangeInfos

		#region MeetsCriteria

		internal override ConditionMatchResult MeetsCriteria(object cellValue, int rowIndex, int columnIndex, RefBase cellRef)
		{
			bool match = false;

			if (this.IsPercent)
			{
				// Non-numeric cells give NaN and never match in percent mode.
				double cellNumberValue = ConditionBase.GetComparableCellValue(this.Workbook, cellValue);

				if (double.IsNaN(cellNumberValue))
					return ConditionMatchResult.NoMatch;

				// NaN in the cache means the percentile has not been computed since the last
				// reset.
				double cachedValue = this.CachedValue;

				// We may not have calculated the percentile yet, computing this can be expensive, so don't do it 
				// unless we need to.
				if (double.IsNaN(cachedValue))
				{
					// Apply the % to the range.
					double percentage = (double)this.Rank / 100.0;

					// If we are checking the 'top' the percentile is at the bottom of 
					// the identified set of cells and vice versa. In other words, if the 'top' 10 percent
					// of cells is being checked, the percentile to find is at 90 percent (1.0 - 0.1). If
					// 'bottom' is being checked, the percentile to check is at 10 percent. This makes
					// sense when you think of it that the range for top would start at that spot.
					double percentileValue = (this.TopBottom == FormatConditionTopBottom.Top) ? 1d - percentage : percentage;

					cachedValue = Utilities.CalculatePercentile(this.Workbook, percentileValue, this.Regions);
					this.CachedValue = cachedValue;
				}

				// Negative infinity from the percentile calculation means no cutoff was found, so
				// nothing matches.
				if (double.IsNegativeInfinity(cachedValue))
					return ConditionMatchResult.NoMatch;

				switch (this.TopBottom)
				{
					case FormatConditionTopBottom.Bottom:
						// Both comparisons include the cutoff, so a cell equal to the percentile
						// value matches for top and bottom.
						match = cellNumberValue <= cachedValue;
						break;
					case FormatConditionTopBottom.Top:
						match = cellNumberValue >= cachedValue;
						break;
				}
			}
			else
			{
				// The count-mode set is built lazily on first use and dropped in
				// DirtyCachedValues.
				if (this._matchingValueCache == null)
					this._matchingValueCache = new ValueCache(this);

				double cellNumberValue;

				if (!Utilities.TryConvertToCalcDouble(cellValue, this.Workbook, this.Workbook.CultureResolved, false, out cellNumberValue))
					return ConditionMatchResult.NoMatch;

				match = this._matchingValueCache.Matches(cellNumberValue);
			}

			if (!match)
				return ConditionMatchResult.NoMatch;

			return ConditionMatchResult.Match;
		}

		#endregion // MeetsCriteria

		#endregion // Methods

		#endregion // Private Members

		#region Internal Members

		#region Properties

		#region NotificationType
		internal override FormatConditionNotificationType NotificationType
		{
			// Whether a cell matches depends on every value in the regions, so any change in a
			// region must recheck the format.
			get { return FormatConditionNotificationType.WhenCellInRegionChanges; }
		}
		#endregion // NotificationType

		#region RequiresCellReference
		internal override bool RequiresCellReference
		{
			// Count mode needs each cell's own value; percent mode compares against one cutoff for
			// the whole range.
			get { return !this.IsPercent; }
		}
		#endregion // RequiresCellReference

		#endregion // Properties

		#region Methods

		#region CreateInstance
		internal override ConditionBase CreateInstance()
		{
			return new RankConditionalFormat();
		}
		#endregion // CreateInstance

		#region DirtyCachedValues
		internal override void DirtyCachedValues()
		{
			base.DirtyCachedValues();

			this._matchingValueCache = null;
		}
		#endregion // DirtyCachedValues

		#region InitializeFrom
		internal override void InitializeFrom(ConditionBase source, bool keepSourceFormatting)
		{
			base.InitializeFrom(source, keepSourceFormatting);

			RankConditionalFormat typedSource = source as RankConditionalFormat;

			this._isPercent = typedSource._isPercent;
			this._rank = typedSource._rank;
			this._topBottom = typedSource._topBottom;
		}
		#endregion // InitializeFrom

		#endregion // Methods

		#endregion // Internal Members

		#region Public Properties

		#region IsPercent
		/// <summary>
		/// Gets or sets a value indicating whether the rank is a percentage of the cells in the regions.
		/// </summary>
		public bool IsPercent
		{
			get { return this._isPercent; }
			set
			{
				if (value != this._isPercent)
					_ChangeInfos[IsPercentID].UpdateField<RankConditionalFormat, bool>(this, ref this._isPercent, value);
			}
		}
		#endregion // IsPercent

		#region Rank
		/// <summary>
		/// Gets or sets the number (or percentage) of cell values to be formatted.
		/// </summary>
		public int Rank
		{
			get { return this._rank; }
			set
			{
				if (value != this._rank)
					_ChangeInfos[RankID].UpdateField<RankConditionalFormat, int>(this, ref this._rank, value);
			}
		}
		#endregion // Rank

		#region TopBottom
		/// <summary>
		/// Gets or sets a value indicating whether the top or the bottom values are formatted.
		/// </summary>
		public FormatConditionTopBottom TopBottom
		{
			get { return this._topBottom; }
			set
			{
				if (value != this._topBottom)
					_ChangeInfos[TopBottomID].UpdateField<RankConditionalFormat, FormatConditionTopBottom>(this, ref this._topBottom, value);
			}
		}
		#endregion // TopBottom

		#endregion // Public Properties

		private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

		private class ValueCache
		{
			private HashSet<double> _valueHash;

			internal ValueCache(RankConditionalFormat cf)
			{
				Workbook wb = cf.Workbook;
				CultureInfo culture = wb.CultureResolved;

				List<double> valueList = new List<double>();
				IEnumerable<object> cellValues = Utilities.GetCellValues(cf.Regions, true);

				foreach (object cellValue in cellValues)
				{
					double cellNumberValue;

					// Nulls and values that cannot be read as numbers are left out of the ranking.
					if (cellValue == null || !Utilities.TryConvertToCalcDouble(cellValue, wb, culture, false, out cellNumberValue))
						continue;

					valueList.Add(cellNumberValue);
				}

				// Sorting these values allows us to determine if a cell value matches by looking only at a lower and an upper bound.
				valueList.Sort();

				bool isBottom = cf.TopBottom == FormatConditionTopBottom.Bottom;
				// Indexes are clamped to the list. E.g. 5 values with top 3: lower is 2 and upper
				// is 4; bottom 10 gives 0 to 4. An empty list makes upper -1, so no values are
				// added.
				int lowerBound = Math.Max(0, isBottom ? 0 : valueList.Count - cf.Rank);
				int upperBound = Math.Min(valueList.Count - 1, isBottom ? cf.Rank - 1 : valueList.Count - 1);

				// A hash set keeps each value once, so cells that tie with a selected value also
				// match, even when that gives more than Rank cells.
				this._valueHash = new HashSet<double>();

				for (int i = lowerBound; i <= upperBound; i++)
					this._valueHash.Add(valueList[i]);

				this._valueHash.TrimExcess();
			}

			internal int Count { get { return this._valueHash.Count; } }

			internal bool Matches(double cellValue)
			{
				return this._valueHash.Contains(cellValue);
			}
		}
	}
}
