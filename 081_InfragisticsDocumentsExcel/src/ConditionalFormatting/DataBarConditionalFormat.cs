/*
 * Describes a data bar rule for worksheet regions and, for each numeric cell, works out where a
 * bar and an optional axis fall inside the cell. Public setters skip unchanged values and send
 * real changes through a static table of ChangeInfo entries indexed by the private ID constants.
 * The min and max ConditionValue objects and the negative bar format are created on first read,
 * and they report their own changes back through callbacks that prefix the property name.
 * MeetsCriteria resolves both thresholds, clamps the cell value and the fill percentages, then
 * turns the axis mode into three fractions packed into a CellDataBarInfo.
 */
using System;
using System.Collections.Generic;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
    /// <summary>
    /// A conditional format that displays the values in the cell as a bar with the value proportional to the amount of the cell it fills.
    /// </summary>
    /// <seealso cref="Worksheet.ConditionalFormats"/>
    public sealed class DataBarConditionalFormat : ThresholdConditionBase
    {
        /// <summary>
        /// The ChangeInfo entries use these names. The MinPoint and MaxPoint names also prefix
        /// nested change notifications raised in OnConditionValuePropertyChanged.
        /// </summary>
        internal const string AxisColorPropertyName = "AxisColor";
        internal const string AxisPositionPropertyName = "AxisPosition";
        internal const string BarBorderColorPropertyName = "BarBorderColor";
        internal const string BarColorPropertyName = "BarColor";
        internal const string BarFillTypePropertyName = "BarFillType";
        internal const string DirectionPropertyName = "Direction";
        internal const string MinPointPropertyName = "MinPoint";
        internal const string MaxPointPropertyName = "MaxPoint";
        internal const string NegativeBarFormatPropertyName = "NegativeBarFormat";
        internal const string FillPercentMaxPropertyName = "FillPercentMax";
        internal const string FillPercentMinPropertyName = "FillPercentMin";
        internal const string ShowValuePropertyName = "ShowValue";
        internal const string ShowBorderPropertyName = "ShowBorder";

        /// <summary>
        /// Defaults for the fill range. FillPercentMaxDefaultValue (100) is also the upper clamp
        /// for both percentages in MeetsCriteria and the base of the (100 - maxPercent) margins.
        /// </summary>
        internal const int FillPercentMinDefaultValue = 0;
        internal const int FillPercentMaxDefaultValue = 100;

        /// <summary>
        /// Indexes into _ChangeInfos. Each must be below NextID, which sizes the array, so a new
        /// property needs its own ID and a larger NextID.
        /// </summary>
        private const int AxisColorID = 0;
        private const int AxisPositionID = 1;
        private const int BarColorID = 2;
        private const int BarBorderColorID = 3;
        private const int BarFillTypeID = 4;
        private const int DirectionID = 5;
        private const int FillPercentMaxID = 6;
        private const int FillPercentMinID = 7;
        private const int ShowBorderID = 8;
        private const int ShowValueID = 9;
        private const int NextID = 10;

        /// <summary>
        /// Built once per type. CreateChangeInfos does not depend on the color defaults declared
        /// after it.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();
        /// <summary>
        /// Fallbacks returned by the Resolved properties when no color was set. The fields
        /// themselves stay null, so SerializeAsX14 can still tell an unset border color from a set
        /// one.
        /// </summary>
        private static readonly WorkbookColorInfo _defaultBarColor = new WorkbookColorInfo(Utilities.ColorFromArgb(99, 142, 198));
        private static readonly WorkbookColorInfo _defaultBarBorderColor = new WorkbookColorInfo(Utilities.ColorFromArgb(0, 0, 0));

        /// <summary>
        /// A null color means unset. The enum fields start at their zero value because the
        /// constructor sets only the fill percentages and the two flags.
        /// </summary>
        private WorkbookColorInfo _axisColor;
        private DataBarAxisPosition _axisPosition;
        private WorkbookColorInfo _barBorderColor;
        private WorkbookColorInfo _barColor;
        private DataBarFillType _barFillType;
        private DataBarDirection _direction;
        /// <summary>
        /// Created by the MaxPoint and MinPoint getters on first read. Code that must not create
        /// them reads these fields directly and treats null as the automatic default.
        /// </summary>
        private ConditionValue _maxPoint;
        private ConditionValue _minPoint;
        private NegativeBarFormat _negativeBarFormat;
        private int _fillPercentMax;
        private int _fillPercentMin;
        private bool _showValue;
        private bool _showBorder;

        /// <summary>
        /// Called by CreateInstance, so every field keeps its default until InitializeFrom copies a
        /// source in.
        /// </summary>
        private DataBarConditionalFormat()
        {
        }

        /// <summary>
        /// A new format fills from 0 to 100 percent, shows the cell value and hides the border.
        /// </summary>
        internal DataBarConditionalFormat(IList<WorksheetRegion> regions)
            : base(regions, FormatConditionType.DataBar)
        {
            this._fillPercentMin = FillPercentMinDefaultValue;
            this._fillPercentMax = FillPercentMaxDefaultValue;
            this._showValue = true;
            this._showBorder = false;
        }

        /// <summary>
        /// Gets or sets the color of the axis that separates negative from positive values.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// The axis color property specifies the color of the axis used to delineate negative from positive values. This property will be ignored unless the <see cref="AxisPosition"/> property is set to either <see cref="DataBarAxisPosition.Automatic"/> or <see cref="DataBarAxisPosition.Midpoint"/>.
        /// </para>
        /// </remarks>
        /// <seealso cref="WorkbookColorInfo"/>
        /// <seealso cref="AxisPosition"/>
        public WorkbookColorInfo AxisColor
        {
            get { return this._axisColor; }
            set
            {
                // Equal values return early, so only a real change reaches UpdateField. Every
                // setter below uses the same guard.
                if (value != this._axisColor)
                    DataBarConditionalFormat._ChangeInfos[DataBarConditionalFormat.AxisColorID].UpdateField(this, ref this._axisColor, value);
            }
        }

        /// <summary>
        /// Gets or sets the position of the axis that separates negative from positive bars.
        /// </summary>
        /// <seealso cref="DataBarAxisPosition"/>
        /// <seealso cref="AxisColor"/>
        public DataBarAxisPosition AxisPosition
        {
            get { return this._axisPosition; }
            set
            {
                if (value != this._axisPosition)
                    DataBarConditionalFormat._ChangeInfos[DataBarConditionalFormat.AxisPositionID].UpdateField(this, ref this._axisPosition, value);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="WorkbookColorInfo"/> for the bar color.
        /// </summary>
        /// <seealso cref="WorkbookColorInfo"/>
        public WorkbookColorInfo BarColor
        {
            get { return this._barColor; }
            set
            {
                if (value != this._barColor)
                    DataBarConditionalFormat._ChangeInfos[DataBarConditionalFormat.BarColorID].UpdateField(this, ref this._barColor, value);
            }
        }

        /// <summary>
        /// Never returns null: an unset BarColor falls back to the shared static default.
        /// MeetsCriteria uses this value for non-negative cells.
        /// </summary>
        internal WorkbookColorInfo BarColorResolved
        {
            get 
            {
                if (_barColor != null)
                    return this._barColor;

                return _defaultBarColor;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="WorkbookColorInfo"/> for the border color of the bar.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// The BarBorderColor property specifies the color that is used for the border of the bar.
        /// </para>
        /// </remarks>
        /// <seealso cref="WorkbookColorInfo"/>
        public WorkbookColorInfo BarBorderColor
        {
            get { return this._barBorderColor; }
            set
            {
                if (value != this._barBorderColor)
                    DataBarConditionalFormat._ChangeInfos[DataBarConditionalFormat.BarBorderColorID].UpdateField(this, ref this._barBorderColor, value);
            }
        }

        /// <summary>
        /// Same fallback for the border color. MeetsCriteria reads it only when ShowBorder is true.
        /// </summary>
        internal WorkbookColorInfo BarBorderColorResolved
        {
            get 
            {
                if (_barBorderColor != null)
                    return this._barBorderColor;

                return DefaultBarBorderColor;
            }
        }

        internal static WorkbookColorInfo DefaultBarBorderColor
        {
            get { return DataBarConditionalFormat._defaultBarBorderColor; }
        }

        /// <summary>
        /// Gets or sets the manner in which the bars are filled.
        /// </summary>
        /// <seealso cref="DataBarFillType"/>
        /// <seealso cref="BarColor"/>
        public DataBarFillType BarFillType
        {
            get { return this._barFillType; }
            set
            {
                if (value != this._barFillType)
                    DataBarConditionalFormat._ChangeInfos[DataBarConditionalFormat.BarFillTypeID].UpdateField(this, ref this._barFillType, value);
            }
        }

        /// <summary>
        /// Gets or sets the direction in which the bars fill the cells.
        /// </summary>
        /// <seealso cref="DataBarDirection"/>
        public DataBarDirection Direction
        {
            get { return this._direction; }
            set
            {
                if (value != this._direction)
                    DataBarConditionalFormat._ChangeInfos[DataBarConditionalFormat.DirectionID].UpdateField(this, ref this._direction, value);
            }
        }

        /// <summary>
        /// Gets the condition value that specifies the maximum threshold of the dataset in a <see cref="DataBarConditionalFormat"/>.
        /// </summary>
        /// <seealso cref="ConditionValue"/>
        public ConditionValue MaxPoint
        {
            get
            {
                // Created on first read with AutomaticMaximum and wired to this format's change
                // and validation callbacks.
                if (this._maxPoint == null)
                {
                    this._maxPoint = new ConditionValue(this, this.OnConditionValuePropertyChanged, this.ValidateValueType);
                    this._maxPoint.InitializeValue(FormatConditionValueType.AutomaticMaximum);
                }
                return this._maxPoint;
            }
        }

        /// <summary>
        /// Gets the condition value that specifies the minimum threshold of the dataset in an <see cref="DataBarConditionalFormat"/>.
        /// </summary>
        /// <seealso cref="ConditionValue"/>
        public ConditionValue MinPoint 
        {
            get
            {
                // Mirrors MaxPoint but starts at AutomaticMinimum. ValidateValueType then rejects
                // the maximum-only value types for it.
                if (this._minPoint == null)
                {
                    this._minPoint = new ConditionValue(this, this.OnConditionValuePropertyChanged, this.ValidateValueType);
                    this._minPoint.InitializeValue(FormatConditionValueType.AutomaticMinimum);
                }
                return this._minPoint;
            }
        }

        /// <summary>
        /// Gets the <see cref="NegativeBarFormat"/> that specifies the formatting of the bars for negative values.
        /// </summary>
        public NegativeBarFormat NegativeBarFormat
        {
            get
            {
                // Created on first read with this format as its owner. Its changes come back
                // through OnNegativeBarFormatPropertyChanged with a "NegativeBarFormat." prefix.
                if (this._negativeBarFormat == null)
                {
                    this._negativeBarFormat = new NegativeBarFormat(this, this.OnNegativeBarFormatPropertyChanged);
                }
                return this._negativeBarFormat;
            }
        }

        /// <summary>
        /// Gets or sets a value representing the percentage of the way through the minimum and maximum range that marks the point when the cell in the conditional format should be considered full.
        /// </summary>
        /// <seealso cref="FillPercentMin"/>
        public int FillPercentMax
        {
            get { return this._fillPercentMax; }
            set
            {
                // Only a changed value is range-checked. An inverted min/max pair is accepted here
                // and swapped later in MeetsCriteria.
                if (value != this._fillPercentMax)
                {
                    DataBarConditionalFormat.ValidatePercentValue(value, FillPercentMaxPropertyName);
                    DataBarConditionalFormat._ChangeInfos[DataBarConditionalFormat.FillPercentMaxID].UpdateField(this, ref this._fillPercentMax, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value representing the percentage of the way through the minimum and maximum range that marks the point when the cell in the conditional format should start being filled.
        /// </summary>
        /// <seealso cref="FillPercentMax"/>
        public int FillPercentMin
        {
            get { return this._fillPercentMin; }
            set
            {
                if (value != this._fillPercentMin)
                {
                    DataBarConditionalFormat.ValidatePercentValue(value, FillPercentMinPropertyName);
                    DataBarConditionalFormat._ChangeInfos[DataBarConditionalFormat.FillPercentMinID].UpdateField(this, ref this._fillPercentMin, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a border should be shown around the bars.
        /// </summary>
        /// <seealso cref="ShowValue"/>
        public bool ShowBorder
        {
            get { return this._showBorder; }
            set
            {
                if (value != this._showBorder)
                    DataBarConditionalFormat._ChangeInfos[DataBarConditionalFormat.ShowBorderID].UpdateField(this, ref this._showBorder, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the cell value should be shown along with the data bar.
        /// </summary>
        /// <seealso cref="ShowBorder"/>
        public bool ShowValue
        {
            get { return this._showValue; }
            set
            {
                if (value != this._showValue)
                    DataBarConditionalFormat._ChangeInfos[DataBarConditionalFormat.ShowValueID].UpdateField(this, ref this._showValue, value);
            }
        }

        internal override bool HasCrossSheetReference
        {
            get
            {
                if (base.HasCrossSheetReference)
                    return true;

                // Reads the fields rather than the getters, so the check never creates the default
                // points. A point that was never created passes a null formula to the helper.
                Formula minPointFormula = _minPoint != null ? _minPoint.Formula : null;
                Formula maxPointFormula = _maxPoint != null ? _maxPoint.Formula : null;

                return ConditionBase.HasCrossSheetReferenceHelper(minPointFormula, this.Worksheet) ||
                       ConditionBase.HasCrossSheetReferenceHelper(maxPointFormula, this.Worksheet);
            }
        }

        /// <summary>
        /// True as soon as any one setting departs from the plain defaults tested below.
        /// </summary>
        internal bool SerializeAsX14
        {
            get
            {
                // Once MinPoint or MaxPoint has been read, its initial automatic type already
                // differs from LowestValue or HighestValue, so that alone makes this property
                // true.
                if (base.HasCrossSheetReference || this.Formula != null)
                    return true;

                if (this._minPoint != null && this._minPoint.ValueType != FormatConditionValueType.LowestValue)
                    return true;

                if (this._maxPoint != null && this._maxPoint.ValueType != FormatConditionValueType.HighestValue)
                    return true;

                if (this._barFillType != DataBarFillType.Gradient)
                    return true;

                // Only an explicitly set border color counts here, not the resolved default.
                if (this._barBorderColor != null)
                    return true;

                if (this._axisPosition != DataBarAxisPosition.Automatic)
                    return true;

                NegativeBarFormat negBarFormat = this._negativeBarFormat;
                if (negBarFormat != null && negBarFormat.ShouldSerialize())
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Fixes the change action to ConditionalFormat. All calls below keep the default
        /// setterCore, undo flag and FormatCells permission.
        /// </summary>
        private static ChangeInfo CreateChangeInfo<TValue>(string name,
            Func<DataBarConditionalFormat, TValue> getter, Action<DataBarConditionalFormat, TValue> setter,
            Action<DataBarConditionalFormat, TValue> setterCore = null, bool isUndoable = true,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<DataBarConditionalFormat, TValue>(
                name, ExcelChangeAction.ConditionalFormat, getter, setter, setterCore, isUndoable, permissionsRequired);
        }

        private static ChangeInfo[] CreateChangeInfos()
        {
            // Each entry pairs a property name with a getter and with a setter that goes back
            // through the public property, so the setter's equality guard and validation still
            // apply.
            ChangeInfo[] changeInfos = new ChangeInfo[NextID];

            changeInfos.PopulateArray(AxisColorID, CreateChangeInfo(AxisColorPropertyName,
                d => d.AxisColor, (d, v) => { d.AxisColor = v; }));
            changeInfos.PopulateArray(AxisPositionID, CreateChangeInfo(AxisPositionPropertyName,
                d => d.AxisPosition, (d, v) => { d.AxisPosition = v; }));
            changeInfos.PopulateArray(BarColorID, CreateChangeInfo(BarColorPropertyName,
                d => d.BarColor, (d, v) => { d.BarColor = v; }));
            changeInfos.PopulateArray(BarBorderColorID, CreateChangeInfo(BarBorderColorPropertyName,
                d => d.BarBorderColor, (d, v) => { d.BarBorderColor = v; }));
            changeInfos.PopulateArray(BarFillTypeID, CreateChangeInfo(BarFillTypePropertyName,
                d => d.BarFillType, (d, v) => { d.BarFillType = v; }));
            changeInfos.PopulateArray(DirectionID, CreateChangeInfo(DirectionPropertyName,
                d => d.Direction, (d, v) => { d.Direction = v; }));
            changeInfos.PopulateArray(FillPercentMaxID, CreateChangeInfo(FillPercentMaxPropertyName,
                d => d.FillPercentMax, (d, v) => { d.FillPercentMax = v; }));
            changeInfos.PopulateArray(FillPercentMinID, CreateChangeInfo(FillPercentMinPropertyName,
                d => d.FillPercentMin, (d, v) => { d.FillPercentMin = v; }));
            changeInfos.PopulateArray(ShowBorderID, CreateChangeInfo(ShowBorderPropertyName,
                d => d.ShowBorder, (d, v) => { d.ShowBorder = v; }));
            changeInfos.PopulateArray(ShowValueID, CreateChangeInfo(ShowValuePropertyName,
                d => d.ShowValue, (d, v) => { d.ShowValue = v; }));

            return changeInfos;
        }

        internal void ClearCache()
        {
            // Points that were never created are skipped, so clearing does not create them.
            // DirtyCachedValues calls this method.
            if (this._minPoint != null)
                this._minPoint.ClearCache();

            if (this._maxPoint != null)
                this._maxPoint.ClearCache();
        }

        internal void OnNegativeBarFormatPropertyChanged(string propertyName)
        {
            Workbook workbook = this.Workbook;
            // No notification is raised while the workbook is absent or loading. Otherwise the
            // inner property name is prefixed with "NegativeBarFormat.".
            if (workbook != null && !workbook.IsLoading)
            {
                string name = string.Format("NegativeBarFormat.{0}", propertyName);
                this.RaisePropertyChangedNotification(name);
            }
        }

        internal void OnConditionValuePropertyChanged(ConditionValue sender, string propertyName)
        {
            Workbook workbook = this.Workbook;
            if (workbook != null && !workbook.IsLoading)
            {
                string conditionValueName = null;

                // The sender is matched by reference to choose the prefix, which gives names like
                // "MinPoint." followed by the inner property name.
                if (sender == this._maxPoint)
                    conditionValueName = MaxPointPropertyName;
                else if (sender == this._minPoint)
                    conditionValueName = MinPointPropertyName;

                string name = string.Format("{0}.{1}", conditionValueName, propertyName);
                this.RaisePropertyChangedNotification(name);
            }
        }

        private void ValidateValueType(ConditionValue sender, double value, FormatConditionValueType valueType)
        {
            // Any sender other than the current max point is treated as the min point. The max
            // point may not take LowestValue or AutomaticMinimum, and the min point may not take
            // HighestValue or AutomaticMaximum. Either mismatch throws ArgumentException.
            bool isMaximum = sender == this._maxPoint;
            bool isInvalid = false;
            if (isMaximum)
            {
                if (valueType == FormatConditionValueType.LowestValue || valueType == FormatConditionValueType.AutomaticMinimum)
                {
                    isInvalid = true;
                }
            }
            else
            {
                if (valueType == FormatConditionValueType.HighestValue || valueType == FormatConditionValueType.AutomaticMaximum)
                {
                    isInvalid = true;
                }
            }

            if (isInvalid)
            {
                throw new ArgumentException(Utilities.GetString("LE_InvalidValueType", new object[] { valueType }));
            }
        }

        /// <summary>
        /// Returns a blank instance, which InitializeFrom then fills.
        /// </summary>
        internal override ConditionBase CreateInstance()
        {
            return new DataBarConditionalFormat();
        }

        /// <summary>
        /// The cached values live in the two threshold points, so dirtying the format clears only
        /// those.
        /// </summary>
        internal override void DirtyCachedValues()
        {
            this.ClearCache();
        }

        internal override void InitializeFrom(ConditionBase source, bool keepSourceFormatting)
        {
            base.InitializeFrom(source, keepSourceFormatting);

            // The as cast gives null for any other type, so source must be a
            // DataBarConditionalFormat. With keepSourceFormatting the three colors are resolved
            // against this format's workbook; otherwise they are assigned unchanged.
            DataBarConditionalFormat src = source as DataBarConditionalFormat;
            this._axisColor = keepSourceFormatting ? Utilities.ToResolved(src._axisColor, this.Workbook) : src._axisColor;
            this._axisPosition = src._axisPosition;
            this._barBorderColor = keepSourceFormatting ? Utilities.ToResolved(src._barBorderColor, this.Workbook) : src._barBorderColor;
            this._barColor = keepSourceFormatting ? Utilities.ToResolved(src._barColor, this.Workbook) : src._barColor;
            this._barFillType = src._barFillType;
            this._direction = src._direction;
            this._fillPercentMax = src._fillPercentMax;
            this._fillPercentMin = src._fillPercentMin;
            this._maxPoint = src._maxPoint;
            this._minPoint = src._minPoint;
            this._showBorder = src._showBorder;
            this._showValue = src._showValue;

            // The negative bar format is cloned with this format passed in. If the source never
            // created one, it stays null here and is created on first read.
            if (src._negativeBarFormat != null)
                this._negativeBarFormat = src._negativeBarFormat.Clone(this, keepSourceFormatting);
        }

        internal override void IterateFormulas(Action<Worksheet, Formula> callback)
        {
            // Visits the base formulas first, then the max and min point formulas, each paired
            // with this format's worksheet. Points that were never created are skipped.
            base.IterateFormulas(callback);

            if (this._maxPoint != null && this._maxPoint.Formula != null)
                callback(this.Worksheet, this._maxPoint.Formula);

            if (this._minPoint != null && this._minPoint.Formula != null)
                callback(this.Worksheet, this._minPoint.Formula);
        }

        #region CellDataBarInfo Calculation Helpers

        internal override ConditionMatchResult MeetsCriteria(object cellValue, int rowIndex, int columnIndex, RefBase cellRef)
        {
            // A skipped cell, a NaN comparison value or an unresolved threshold gives NoMatch.
            // Every other cell gets a match that carries the bar geometry.
            if (!this.ShouldProcessCell(cellRef))
                return ConditionMatchResult.NoMatch;

            double cellNumberValue = ConditionBase.GetCellValueForComparision(this.Workbook, cellValue, cellRef, null);

            if (double.IsNaN(cellNumberValue))
                return ConditionMatchResult.NoMatch;

            // Reading MinPoint and MaxPoint here creates them if they do not exist yet.
            double minPointValue = this.GetResolvedConditionValue(rowIndex, columnIndex, this.MinPoint, cellRef);
            double maxPointValue = this.GetResolvedConditionValue(rowIndex, columnIndex, this.MaxPoint, cellRef);
            if (double.IsNaN(minPointValue) || double.IsNaN(maxPointValue))
                return ConditionMatchResult.NoMatch;

            // Both percentages are clamped to 0..100 and then put in order. For example,
            // FillPercentMin 80 with FillPercentMax 20 becomes 20..80.
            int minPercent = Math.Max(0, Math.Min(DataBarConditionalFormat.FillPercentMaxDefaultValue, this.FillPercentMin));
            int maxPercent = Math.Min(DataBarConditionalFormat.FillPercentMaxDefaultValue, Math.Max(0, this.FillPercentMax));

            // swap them
            if (minPercent > maxPercent)
            {
                int intermediate = minPercent;
                minPercent = maxPercent;
                maxPercent = intermediate;
            }

            // The sign is taken before clamping. A negative cell keeps the negative colors even if
            // clamping moves its value up to a non-negative minimum.
            bool isNegative = cellNumberValue < 0;

            WorkbookColorInfo barColor = isNegative ? this.NegativeBarFormat.BarColorResolved : this.BarColorResolved;
            // With ShowBorder off, the border color is null whatever colors are set.
            WorkbookColorInfo barBorderColor = !this.ShowBorder ? null : 
                isNegative ? this.NegativeBarFormat.BarBorderColorResolved : this.BarBorderColorResolved;

            // Values outside the thresholds are pinned to them. With min 0 and max 100, a cell of
            // 150 is treated as 100.
            if (cellNumberValue < minPointValue)
                cellNumberValue = minPointValue;
            else if (cellNumberValue > maxPointValue)
                cellNumberValue = maxPointValue;

            // right holds the axis position as a fraction, or NaN when no axis is drawn. offset
            // and left hold the two ends of the bar as fractions.
            double right;
            double offset;
            double left;

            // Equal thresholds leave no range to divide by, so fixed layouts are used. With no
            // axis, or an automatic axis above zero, the bar ends at the middle of the fill span:
            // 0..100 gives 0.5, and integer halving makes 0..99 give 0.49.
            if (minPointValue == maxPointValue)
            {
                if (this.AxisPosition == DataBarAxisPosition.None || 
                    (this.AxisPosition == DataBarAxisPosition.Automatic && minPointValue > 0))
                {
                    right = double.NaN;
                    offset = 0;
                    left = ((maxPercent - minPercent) / 2 + minPercent) / 100d;
                }
                else if (minPointValue == 0)
                {
                    // A zero threshold puts the axis at the center, and the bar reaches half of
                    // minPercent past it. For example, minPercent 20 gives left 0.6.
                    right = 0.5;
                    offset = 0.5;
                    left = right + minPercent / 200d;
                }
                else if (this.AxisPosition == DataBarAxisPosition.Midpoint)
                {
                    // Midpoint axis with an equal non-zero threshold. Negative cells run from (100
                    // - maxPercent)/200 to the axis, and other cells run from the axis to 1 minus
                    // that amount. maxPercent 80 gives 0.1..0.5 or 0.5..0.9.
                    right = 0.5;

                    if (cellNumberValue < 0)
                    {
                        offset = (DataBarConditionalFormat.FillPercentMaxDefaultValue - maxPercent) / 200d;
                        left = right;
                    }
                    else
                    {
                        offset = right;
                        left = 1 - (DataBarConditionalFormat.FillPercentMaxDefaultValue - maxPercent) / 200d;
                    }
                }
                else
                {
                    // The remaining case is an automatic axis with an equal negative threshold.
                    // The axis sits at maxPercent/100, and the bar starts half the fill span
                    // before it: 0..100 gives offset 0.5 with the axis at 1.
                    right = maxPercent / 100d;
                    offset = (maxPercent - minPercent) / 200d;
                    left = right;
                }
            }
            else
            {
                switch (this.AxisPosition)
                {
                    case DataBarAxisPosition.Automatic:
                    {
                        if (minPointValue < 0)
                        {
                            #region Negative minimum

                            // The axis is arranged according to the magnitude of the numbers
                            double magnitudeWidth = (DataBarConditionalFormat.FillPercentMaxDefaultValue - maxPercent) / 200d;
                            // magnitudeWidth and startIndent reserve margins at both ends, and the
                            // rest is split between negatives and positives by the size of each
                            // threshold. With min -10, max 30 and 0..100, both margins are 0 and
                            // positiveMagnitude is 10/40 = 0.25, so the axis sits at 0.25.
                            double startIndent = minPercent / 200d;
                            double positiveMagnitude = -minPointValue / (maxPointValue - minPointValue) * (1 - ((magnitudeWidth + startIndent) * 2));
                            right = positiveMagnitude + magnitudeWidth + startIndent;

                            if (cellNumberValue < 0)	// Bar grows from the axis towards the left
                            {
                                // Continuing the example, a cell of -5 is halfway to the minimum,
                                // so offset = 0.25 - 0.125 = 0.125 and the bar spans 0.125..0.25.
                                double percentFromAxis = -cellNumberValue / -minPointValue;

                                offset = right - (percentFromAxis * positiveMagnitude + startIndent);
                                left = right;
                            }
                            else                        // Bar grows from Axis towards the right
                            {
                                // A cell of 15 is half of max 30, and maximumMagnitude is 30/40 =
                                // 0.75, so the bar spans 0.25..0.625.
                                double percentFromAxis = cellNumberValue / maxPointValue;
                                double maximumMagnitude = maxPointValue / (maxPointValue - minPointValue) * (1 - ((magnitudeWidth + startIndent) * 2));

                                offset = right;
                                left = right + (percentFromAxis * maximumMagnitude + startIndent);
                            }

                            #endregion Negative minimum
                        }
                        else
                        {
                            #region Postive minimum

                            // We treat all non-negative minimum in the same way
                            right = double.NaN;
                            // Non-negative minimum: there is no axis, and the bar is scaled across
                            // the fill span plus half of minPercent. With min 0, max 200 and cell
                            // 50, the range 0..100 gives 0.25, while 10..100 gives 0.225 + 0.05 =
                            // 0.275.
                            offset = 0;
                            left = ((cellNumberValue - minPointValue) / (maxPointValue - minPointValue) * ((maxPercent - minPercent) / 100d)) + (minPercent / 200d);

                            #endregion Postive minimum
                        }
                        break;
                    }

                    case DataBarAxisPosition.Midpoint:
                    {
                        // 50% is the midpoint as a fraction
                        right = 0.5;

                        // If the value is negative fit it into the left half, otherwise fit it into the right half
                        if (cellNumberValue < 0)
                        {
                            // Both halves are scaled by the larger threshold size, so equal values
                            // get equal lengths on either side. With min -10, max 30 and 0..100, a
                            // cell of -5 covers 5/30 of the half, so offset is about 0.417.
                            double negativeFraction = -cellNumberValue / Math.Max(Math.Abs(minPointValue), maxPointValue);

                            offset = right - (((negativeFraction * right) * ((maxPercent - minPercent) / 100d)) + (minPercent / 100d * right));
                            left = right;
                        }
                        else
                        {
                            // The right half uses the same scale: a cell of 15 covers 15/30 of the
                            // half, so left is 0.75.
                            double positiveFraction = cellNumberValue / Math.Max(Math.Max(Math.Abs(minPointValue), maxPointValue), 0);

                            offset = right;
                            left = right + (((positiveFraction * right) * ((maxPercent - minPercent) / 100d)) + (minPercent / 100d * right));
                        }
                        break;
                    }

                    case DataBarAxisPosition.None:
                    default:
                    {
                        // With no axis, the bar is scaled linearly across the fill span and
                        // shifted by the full minPercent. With min 0, max 200, cell 50 and
                        // 10..100, left is 0.225 + 0.1 = 0.325.
                        right = double.NaN;
                        offset = 0;

                        if (minPointValue == maxPointValue)
                        {
                            left = ((((maxPercent - minPercent) / 2) + minPercent)) / 100d;
                        }
                        else
                        {
                            left = ((cellNumberValue - minPointValue) / (maxPointValue - minPointValue) * ((maxPercent - minPercent) / 100d)) + (minPercent / 100d);
                        }
                        break;
                    }
                }
            }

            // An axis color is passed only when an axis position was computed.
            WorkbookColorInfo axisColor = double.IsNaN(right) ? null : this.AxisColor;

            // The result carries the geometry together with the display options and the colors
            // chosen above.
            return new ConditionMatchResult(new CellDataBarInfo(right, offset, left, isNegative, 
                this.ShowValue, this.Direction, this.BarFillType, axisColor, barColor, barBorderColor));
        }

        /// <summary>
        /// The range test lives in ConditionBase. A failure throws ArgumentOutOfRangeException
        /// naming the value and the property.
        /// </summary>
        private static void ValidatePercentValue(double value, string propertyName)
        {
            if (ConditionBase.IsPercentageOrPercentileValueInRange(value) == false)
                throw new ArgumentOutOfRangeException(Utilities.GetString("LE_FillPercentInvalid", new object[] { value, propertyName }));
        }

        /// <summary>
        /// Throws unless FillPercentMax is strictly above FillPercentMin, so equal values also
        /// fail.
        /// </summary>
        private void ValidatePercentRange()
        {
            if (this.FillPercentMax <= this.FillPercentMin)
                throw new ArgumentOutOfRangeException(Utilities.GetString("LE_FillPercentRangeInvalid", new object[] { FillPercentMinPropertyName, FillPercentMaxPropertyName }));
        }
        #endregion
    }
}
