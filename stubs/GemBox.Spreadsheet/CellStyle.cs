// Stand-in for the GemBox.Spreadsheet library (which no registry serves): cell styles (alignment,
// wrapping, number format, bold font, fill), handing the work to ClosedXML styles.
using System;
using ClosedXML.Excel;

namespace GemBox.Spreadsheet
{
    /// <summary>
    /// A style. One made with new holds its own settings until it is given to a cell, row or range; one read
    /// from a cell, row or range changes that cell, row or range when its settings change.
    /// </summary>
    public sealed class CellStyle
    {
        private readonly Func<IXLStyle> _target;
        private HorizontalAlignmentStyle? _horizontalAlignment;
        private VerticalAlignmentStyle? _verticalAlignment;
        private bool? _wrapText;
        private string _numberFormat;
        private ExcelFont _font;
        private FillPattern _fillPattern;

        public CellStyle()
        {
        }

        internal CellStyle(Func<IXLStyle> target)
        {
            _target = target;
        }

        public HorizontalAlignmentStyle HorizontalAlignment
        {
            get => _target != null ? FromXL(_target().Alignment.Horizontal) : _horizontalAlignment ?? HorizontalAlignmentStyle.General;
            set
            {
                if (_target != null)
                    _target().Alignment.Horizontal = ToXL(value);
                else
                    _horizontalAlignment = value;
            }
        }

        public VerticalAlignmentStyle VerticalAlignment
        {
            get => _target != null ? FromXL(_target().Alignment.Vertical) : _verticalAlignment ?? VerticalAlignmentStyle.Bottom;
            set
            {
                if (_target != null)
                    _target().Alignment.Vertical = ToXL(value);
                else
                    _verticalAlignment = value;
            }
        }

        public bool WrapText
        {
            get => _target != null ? _target().Alignment.WrapText : _wrapText ?? false;
            set
            {
                if (_target != null)
                    _target().Alignment.WrapText = value;
                else
                    _wrapText = value;
            }
        }

        /// <summary>The Excel number format, e.g. "0.00%" or "yyyy-mm-dd".</summary>
        public string NumberFormat
        {
            get => _target != null ? _target().NumberFormat.Format : _numberFormat ?? string.Empty;
            set
            {
                if (_target != null)
                    _target().NumberFormat.Format = value;
                else
                    _numberFormat = value;
            }
        }

        public ExcelFont Font
        {
            get => _target != null ? new ExcelFont(_target) : _font ??= new ExcelFont();
            set
            {
                if (_target != null)
                    value.ApplyTo(_target());
                else
                    _font = value;
            }
        }

        public FillPattern FillPattern => _target != null ? new FillPattern(_target) : _fillPattern ??= new FillPattern();

        /// <summary>Gives this style's settings to a cell, row or range style.</summary>
        internal void ApplyTo(IXLStyle style)
        {
            if (_target != null)
            {
                var source = _target();
                style.Alignment.Horizontal = source.Alignment.Horizontal;
                style.Alignment.Vertical = source.Alignment.Vertical;
                style.Alignment.WrapText = source.Alignment.WrapText;
                style.NumberFormat.Format = source.NumberFormat.Format;
                style.Font.Bold = source.Font.Bold;
                style.Fill.PatternType = source.Fill.PatternType;
                style.Fill.BackgroundColor = source.Fill.BackgroundColor;
                style.Fill.PatternColor = source.Fill.PatternColor;
                return;
            }

            if (_horizontalAlignment.HasValue)
                style.Alignment.Horizontal = ToXL(_horizontalAlignment.Value);
            if (_verticalAlignment.HasValue)
                style.Alignment.Vertical = ToXL(_verticalAlignment.Value);
            if (_wrapText.HasValue)
                style.Alignment.WrapText = _wrapText.Value;
            if (_numberFormat != null)
                style.NumberFormat.Format = _numberFormat;
            _font?.ApplyTo(style);
            _fillPattern?.ApplyTo(style);
        }

        private static XLAlignmentHorizontalValues ToXL(HorizontalAlignmentStyle value)
        {
            switch (value)
            {
                case HorizontalAlignmentStyle.Left: return XLAlignmentHorizontalValues.Left;
                case HorizontalAlignmentStyle.Center: return XLAlignmentHorizontalValues.Center;
                case HorizontalAlignmentStyle.Right: return XLAlignmentHorizontalValues.Right;
                case HorizontalAlignmentStyle.Fill: return XLAlignmentHorizontalValues.Fill;
                case HorizontalAlignmentStyle.Justify: return XLAlignmentHorizontalValues.Justify;
                case HorizontalAlignmentStyle.CenterAcross: return XLAlignmentHorizontalValues.CenterContinuous;
                case HorizontalAlignmentStyle.Distributed: return XLAlignmentHorizontalValues.Distributed;
                default: return XLAlignmentHorizontalValues.General;
            }
        }

        private static HorizontalAlignmentStyle FromXL(XLAlignmentHorizontalValues value)
        {
            switch (value)
            {
                case XLAlignmentHorizontalValues.Left: return HorizontalAlignmentStyle.Left;
                case XLAlignmentHorizontalValues.Center: return HorizontalAlignmentStyle.Center;
                case XLAlignmentHorizontalValues.Right: return HorizontalAlignmentStyle.Right;
                case XLAlignmentHorizontalValues.Fill: return HorizontalAlignmentStyle.Fill;
                case XLAlignmentHorizontalValues.Justify: return HorizontalAlignmentStyle.Justify;
                case XLAlignmentHorizontalValues.CenterContinuous: return HorizontalAlignmentStyle.CenterAcross;
                case XLAlignmentHorizontalValues.Distributed: return HorizontalAlignmentStyle.Distributed;
                default: return HorizontalAlignmentStyle.General;
            }
        }

        private static XLAlignmentVerticalValues ToXL(VerticalAlignmentStyle value)
        {
            switch (value)
            {
                case VerticalAlignmentStyle.Top: return XLAlignmentVerticalValues.Top;
                case VerticalAlignmentStyle.Center: return XLAlignmentVerticalValues.Center;
                case VerticalAlignmentStyle.Justify: return XLAlignmentVerticalValues.Justify;
                case VerticalAlignmentStyle.Distributed: return XLAlignmentVerticalValues.Distributed;
                default: return XLAlignmentVerticalValues.Bottom;
            }
        }

        private static VerticalAlignmentStyle FromXL(XLAlignmentVerticalValues value)
        {
            switch (value)
            {
                case XLAlignmentVerticalValues.Top: return VerticalAlignmentStyle.Top;
                case XLAlignmentVerticalValues.Center: return VerticalAlignmentStyle.Center;
                case XLAlignmentVerticalValues.Justify: return VerticalAlignmentStyle.Justify;
                case XLAlignmentVerticalValues.Distributed: return VerticalAlignmentStyle.Distributed;
                default: return VerticalAlignmentStyle.Bottom;
            }
        }
    }

    public enum HorizontalAlignmentStyle
    {
        General,
        Left,
        Center,
        Right,
        Fill,
        Justify,
        CenterAcross,
        Distributed
    }

    public enum VerticalAlignmentStyle
    {
        Top,
        Center,
        Bottom,
        Justify,
        Distributed
    }

    /// <summary>A font's weight: 700 and above is bold.</summary>
    public sealed class ExcelFont
    {
        public const int NormalWeight = 400;
        public const int BoldWeight = 700;

        private readonly Func<IXLStyle> _target;
        private int? _weight;

        public ExcelFont()
        {
        }

        internal ExcelFont(Func<IXLStyle> target)
        {
            _target = target;
        }

        public int Weight
        {
            get => _target != null ? (_target().Font.Bold ? BoldWeight : NormalWeight) : _weight ?? NormalWeight;
            set
            {
                if (_target != null)
                    _target().Font.Bold = value >= BoldWeight;
                else
                    _weight = value;
            }
        }

        internal void ApplyTo(IXLStyle style)
        {
            if (_target != null || _weight.HasValue)
                style.Font.Bold = Weight >= BoldWeight;
        }
    }

    /// <summary>A cell's fill: a pattern drawn in one colour over a background colour.</summary>
    public sealed class FillPattern
    {
        private readonly Func<IXLStyle> _target;
        private FillPatternStyle? _pattern;
        private SpreadsheetColor _background;
        private SpreadsheetColor _patternColor;

        internal FillPattern()
        {
        }

        internal FillPattern(Func<IXLStyle> target)
        {
            _target = target;
        }

        public void SetPattern(FillPatternStyle patternStyle, SpreadsheetColor backgroundColor, SpreadsheetColor patternColor)
        {
            _pattern = patternStyle;
            _background = backgroundColor;
            _patternColor = patternColor;
            if (_target != null)
                ApplyTo(_target());
        }

        public FillPatternStyle PatternStyle
        {
            get => _pattern ?? FillPatternStyle.None;
            set => SetPattern(value, _background, _patternColor);
        }

        public SpreadsheetColor PatternBackgroundColor
        {
            get => _background;
            set => SetPattern(PatternStyle, value, _patternColor);
        }

        /// <summary>The colour the pattern is drawn in.</summary>
        public SpreadsheetColor PatternForegroundColor
        {
            get => _patternColor;
            set => SetPattern(PatternStyle, _background, value);
        }

        internal void ApplyTo(IXLStyle style)
        {
            if (!_pattern.HasValue)
                return;
            style.Fill.PatternType = _pattern.Value == FillPatternStyle.Solid ? XLFillPatternValues.Solid
                : _pattern.Value == FillPatternStyle.Gray6 ? XLFillPatternValues.Gray0625
                : XLFillPatternValues.None;
            style.Fill.BackgroundColor = _background.Color;
            style.Fill.PatternColor = _patternColor.Color;
        }
    }

    public enum FillPatternStyle
    {
        None,
        Solid,
        /// <summary>6.25% gray dots.</summary>
        Gray6
    }

    public readonly struct SpreadsheetColor
    {
        internal XLColor Color { get; }

        private SpreadsheetColor(XLColor color)
        {
            Color = color;
        }

        public static SpreadsheetColor FromArgb(int red, int green, int blue)
        {
            return new SpreadsheetColor(XLColor.FromArgb(red, green, blue));
        }

        public static SpreadsheetColor FromName(ColorName name)
        {
            switch (name)
            {
                case ColorName.PaleBlue:
                    return new SpreadsheetColor(XLColor.FromArgb(0x99, 0xCC, 0xFF));
                default:
                    return new SpreadsheetColor(XLColor.White);
            }
        }
    }

    public enum ColorName
    {
        White,
        PaleBlue
    }
}
