/*
 * Holds the settings for the negative bars of a data bar conditional format: a fill color and a
 * border color, each paired with a type that either names an explicit color or defers to the
 * owning data bar's positive settings. Public setters route each change through a static
 * ChangeInfo table indexed by the ID constants, and notifications go first to the owner's callback
 * and then to the PropertyChanged event. The internal resolved properties turn the stored values
 * into the colors actually used. The owner passed at construction supplies the workbook, the
 * worksheet and the colors deferred to, so it must not be null.
 */
#region Using directives

using Infragistics.Documents.Excel;
using System.ComponentModel;
using System;

#endregion // Using directives

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
    /// <summary>
    /// A class which exposes the formatting of the negative bars of a data bar conditional format.
    /// </summary>
    /// <remarks>
    /// <para class="body">
    /// Note: Negative bar formatting is available for databar conditional formatting.
    /// </para>
    /// </remarks>
    public class NegativeBarFormat : IChangeInfoContext, IWorkbookProvider, IWorksheetProvider, System.ComponentModel.INotifyPropertyChanged, IRaisePropChangeEvent
    {
        #region Member Variables
        /// <summary>
        /// Owning data bar; the SameAsPositive resolution, the workbook and worksheet lookups and
        /// Clone's source workbook all read from it.
        /// </summary>
        private DataBarConditionalFormat _owner;
        /// <summary>
        /// Owner-supplied callback that runs before the PropertyChanged event for every change; it
        /// may be null, in which case only the event is raised.
        /// </summary>
        private Action<string> _propChangeCallback;

        // These variables come after the owner because they depend on the owner being set first when
        // the loaded file uses the owner's existing color. Otherwise the owner would be null here.
        private DataBarNegativeBarColorType _barBorderColorType;
        private DataBarNegativeBarColorType _barColorType;
        private WorkbookColorInfo _barBorderColor;
        private WorkbookColorInfo _barColor;
        #endregion // Member Variables

        #region Constants

        /// <summary>
        /// Indexes into _ChangeInfos; each property setter uses its own slot, and the matching
        /// CreateChangeInfos entry must sit at the same index.
        /// </summary>
        private const int BarColorID = 0;
        private const int BarColorTypeID = 1;
        private const int BarBorderColorID = 2;
        private const int BarBorderColorTypeID = 3;
		/// <summary>
		/// Slot count for the ChangeInfo array, one past the highest ID, so a new property needs a
		/// new ID below it and a larger NextID.
		/// </summary>
		private const int NextID = 4;

        internal const string BarColorPropertyName = "BarColor";
        internal const string BorderColorPropertyName = "BarBorderColor";
        internal const string BarColorTypePropertyName = "BarColorType";
        internal const string BorderColorTypePropertyName = "BarBorderColorType";

        /// <summary>
        /// With these defaults a new instance has an explicit fill and a border that follows the
        /// positive bar, and ShouldSerialize compares against exactly these values.
        /// </summary>
        internal const DataBarNegativeBarColorType DefaultBarColorTypeValue = DataBarNegativeBarColorType.Color;
        internal const DataBarNegativeBarColorType DefaultBorderColorTypeValue = DataBarNegativeBarColorType.SameAsPositive;
        #endregion // Constants

        #region Constructor
        /// <summary>
        /// The color fields start null, so until a color is set the resolved properties fall back
        /// to defaults or to the owner.
        /// </summary>
        internal NegativeBarFormat(DataBarConditionalFormat dataBar, Action<string> propChangeCallback)
        {
            this._owner = dataBar;
            this._propChangeCallback = propChangeCallback;

            // Defaults
            this._barColorType = DefaultBarColorTypeValue;
            this._barBorderColorType = DefaultBorderColorTypeValue;
        }
        #endregion // Constructor

        #region Public Properties
        /// <summary>
        /// Gets or sets an enumerated value used to specify the inverted border color.
        /// </summary>
        public DataBarNegativeBarColorType BarBorderColorType
        {
            get
            {
                return this._barBorderColorType;
            }
            set
            {
                // An equal value is ignored, so no ChangeInfo update and no notification happen
                // for it; a different value goes to UpdateField with the field passed by
                // reference.
                if (value != this._barBorderColorType)
                    _ChangeInfos[NegativeBarFormat.BarBorderColorTypeID].UpdateField<NegativeBarFormat, DataBarNegativeBarColorType>(this, ref this._barBorderColorType, value);
            }
        }

        /// <summary>
        /// Gets or sets an enumerated value used to specify the inverted color.
        /// </summary>
        public DataBarNegativeBarColorType BarColorType
        {
            get
            {
                return this._barColorType;
            }
            set
            {
                if (value != this._barColorType)
                    _ChangeInfos[NegativeBarFormat.BarColorTypeID].UpdateField<NegativeBarFormat, DataBarNegativeBarColorType>(this, ref this._barColorType, value);
            }
        }

        /// <summary>
        /// Gets or sets the inverted border color
        /// </summary>
        public WorkbookColorInfo BarBorderColor
        {
            get { return this._barBorderColor; }
            set
            {
                if (value != _barBorderColor)
                    _ChangeInfos[NegativeBarFormat.BarBorderColorID].UpdateField<NegativeBarFormat, WorkbookColorInfo>(this, ref this._barBorderColor, value);
            }
        }
        #endregion // Public Properties

        #region Internal

        /// <summary>
        /// With SameAsPositive the owner's resolved border color is used and the local field is
        /// ignored; otherwise the local color is used, or the data bar default border when it is
        /// null. For example, a type of Color with no BarBorderColor set gives
        /// DataBarConditionalFormat.DefaultBarBorderColor.
        /// </summary>
        internal WorkbookColorInfo BarBorderColorResolved
        {
            get
            {
                WorkbookColorInfo value = null;
                DataBarNegativeBarColorType negativeColorType = this.BarBorderColorType;

                if (negativeColorType == DataBarNegativeBarColorType.SameAsPositive)
                {
                    value = _owner.BarBorderColorResolved;
                }
                else
                {
                    value = _barBorderColor != null ? _barBorderColor : DataBarConditionalFormat.DefaultBarBorderColor;
                }

                return value;
            }
        }

        /// <summary>
        /// Gets or sets the inverted color of the bar.
        /// </summary>
        public WorkbookColorInfo BarColor
        {
            get { return this._barColor; }
            set
            {
                if (value != this._barColor)
                    _ChangeInfos[NegativeBarFormat.BarColorID].UpdateField<NegativeBarFormat, WorkbookColorInfo>(this, ref this._barColor, value);
            }
        }

        /// <summary>
        /// Works like BarBorderColorResolved but falls back to this class's DefaultBarColor. A new
        /// instance has type Color and a null color, so it resolves to DefaultBarColor until a
        /// color is set or the type becomes SameAsPositive.
        /// </summary>
        internal WorkbookColorInfo BarColorResolved
        {
            get
            {
                WorkbookColorInfo value = null;
                DataBarNegativeBarColorType negativeColorType = this.BarColorType;

                if (negativeColorType == DataBarNegativeBarColorType.SameAsPositive)
                {
                    value = _owner.BarColorResolved;
                }
                else
                {
                    value = _barColor != null ? _barColor : DefaultBarColor;
                }

                return value;
            }
        }

        /// <summary>
        /// One instance shared by all negative bar formats, built once in the static field at the
        /// end of the class.
        /// </summary>
        internal static WorkbookColorInfo DefaultBarColor { get { return _defaultBarColor; } }
        #endregion // Internal

        #region Methods

        #region Internal

        /// <summary>
        /// The fields are copied directly rather than through the setters, so building the clone
        /// goes through no ChangeInfo and raises no notifications. The clone reports changes to the
        /// target owner's handler, not the source's.
        /// </summary>
        internal NegativeBarFormat Clone(DataBarConditionalFormat targetOwner, bool keepSourceFormatting)
        {
            NegativeBarFormat newBar = new NegativeBarFormat(targetOwner, targetOwner.OnNegativeBarFormatPropertyChanged);
            // With keepSourceFormatting the color is resolved against the source workbook so it
            // keeps its look in another workbook; a null field is copied as null.
            newBar._barBorderColor = keepSourceFormatting ? this._barBorderColor?.ToResolved(this._owner.Workbook) : this._barBorderColor;
            // The color types are copied as they are; a SameAsPositive type in the clone resolves
            // against the target owner's colors.
            newBar._barBorderColorType = this._barBorderColorType;
            newBar._barColor = keepSourceFormatting ? this._barColor?.ToResolved(this._owner.Workbook) : this._barColor;
            newBar._barColorType = this._barColorType;

            return newBar;
        }
        #endregion // Internal

        #region Private

        /// <summary>
        /// Every entry is tagged with the ConditionalFormat change action and, unless a caller
        /// overrides them, is undoable and requires the FormatCells worksheet permission.
        /// </summary>
        static ChangeInfo CreateChangeInfo<TValue>(string name, Func<NegativeBarFormat, TValue> getter, Action<NegativeBarFormat, TValue> setter,
          Action<NegativeBarFormat, TValue> setterCore = null, bool isUndoable = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<NegativeBarFormat, TValue>(name, ExcelChangeAction.ConditionalFormat, getter, setter, setterCore, isUndoable, permissionsRequired, false, null, null);
        }

        /// <summary>
        /// The getter and setter lambdas go through the public properties, so a value the
        /// ChangeInfo applies passes the same equality check as a direct assignment.
        /// </summary>
        static ChangeInfo[] CreateChangeInfos()
        {
            ChangeInfo[] infos = new ChangeInfo[NextID];

            infos[BarColorID] = CreateChangeInfo<WorkbookColorInfo>(NegativeBarFormat.BarColorPropertyName, (d) => d.BarColor, (d, v) => d.BarColor = v, isUndoable: true);
            infos[BarColorTypeID] = CreateChangeInfo<DataBarNegativeBarColorType>(NegativeBarFormat.BarColorTypePropertyName, (d) => d.BarColorType, (d, v) => d.BarColorType = v);
            infos[BarBorderColorID] = CreateChangeInfo<WorkbookColorInfo>(NegativeBarFormat.BorderColorPropertyName, (d) => d.BarBorderColor, (d, v) => d.BarBorderColor = v, isUndoable: true);
            infos[BarBorderColorTypeID] = CreateChangeInfo<DataBarNegativeBarColorType>(NegativeBarFormat.BorderColorTypePropertyName, (d) => d.BarBorderColorType, (d, v) => d.BarBorderColorType = v);

            return infos;
        }

        /// <summary>
        /// Reached through IRaisePropChangeEvent.RaisePropertyChanged, so the owner hears of the
        /// change before external PropertyChanged subscribers.
        /// </summary>
        private void RaisePropertyChangedNotification(string propName)
        {
            if (this._propChangeCallback != null)
                _propChangeCallback(propName);

            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
        #endregion // Private

        #region Internal
        /// <summary>
        /// Returns false only when both types hold their defaults and both colors are null. For
        /// example, Color and SameAsPositive with no colors gives false; setting BarColor alone, or
        /// changing BarColorType to SameAsPositive, gives true.
        /// </summary>
        internal bool ShouldSerialize()
        {
            bool hasDefaultColorType = this._barColorType == NegativeBarFormat.DefaultBarColorTypeValue &&
                this._barBorderColorType == NegativeBarFormat.DefaultBorderColorTypeValue;
            bool hasEmptyColors = this._barColor == null && this._barBorderColor == null;

            // Negative color properties exist
            if (!hasDefaultColorType || !hasEmptyColors)
                return true;
            else
                return false; // Matches expected defaults
        }
        #endregion // Internal

        #endregion // Methods

        #region Interface Implementations

        /// <summary>
        /// The provider members forward to the owner, so the workbook and worksheet always follow
        /// the data bar this format belongs to.
        /// </summary>
        object IChangeInfoContext.Source { get { return this; } }
        Workbook IWorkbookProvider.Workbook { get { return this._owner.Workbook; } }
        Worksheet IWorksheetProvider.Worksheet { get { return this._owner.Worksheet; } }

        // Interface event
        public event PropertyChangedEventHandler PropertyChanged;
        // Interface method
        void IRaisePropChangeEvent.RaisePropertyChanged(string property)
        {
            this.RaisePropertyChangedNotification(property);
        }
        #endregion // Interface Implementations

        private static readonly ChangeInfo[] _ChangeInfos = NegativeBarFormat.CreateChangeInfos();
		/// <summary>
		/// Only the non-SameAsPositive fallback in BarColorResolved reads this color; the stored
		/// BarColor field stays null.
		/// </summary>
		private static readonly WorkbookColorInfo _defaultBarColor = new WorkbookColorInfo(Utilities.ColorFromArgb(255, 0, 0));
	}
}
