/*
 * Defines the highlight markers that the text report editor draws over layout, pattern, field,
 * page-break and position spans. Each constructor chooses its colors once, according to the static
 * FlowColors.USE_NEW_COLORS_RM switch. When the switch is off, it uses fixed System.Drawing
 * colors. When it is on, it reads the matching entry of FlowColors.Instance.FlowColorsTextReport.
 * Most indicators wrap the Range passed to the base constructor and expose it again as a typed
 * range. The field error marker instead keeps its own FieldRange and draws a wavy underline.
 */
using System;
using QuaneniaSoftware.SyntaxEditor;
using Selmerel.Transfer;
using Range = Selmerel.Transfer.Range;

namespace Selmerel.TransferControls.TextReport
{
  #region class PageBreakSpanIndicator

  internal class PageBreakSpanIndicator : CustomSpanIndicator
  {
    #region Constructor

    public PageBreakSpanIndicator(Range range)
      : base(range)
    {
      // The switch is read only here, so a change made after construction does not recolor an
      // existing indicator.
      if (!FlowColors.USE_NEW_COLORS_RM)
        {
          Color = System.Drawing.Color.DarkKhaki;
          BackColor = System.Drawing.Color.White;
        }
        else
        {
          Color = FlowColors.Instance.FlowColorsTextReport.PageBreakSpanIndicator.ForeColor;
          BackColor = FlowColors.Instance.FlowColorsTextReport.PageBreakSpanIndicator.BackColor;
        }
    }

    #endregion Constructor
  }

  #endregion class PageBreakSpanIndicator

  #region class RegionSpanIndicator

  internal class RegionSpanIndicator : CustomSpanIndicator
  {
    #region Constructor

    public RegionSpanIndicator(Range range) : base(range)
    {
      if (!FlowColors.USE_NEW_COLORS_RM)
      {
        Color = System.Drawing.Color.Black;
        // An alpha of 100 out of 255 makes the fill about 39% opaque, so the text under the region
        // stays readable.
        BackColor = System.Drawing.Color.FromArgb(100, System.Drawing.Color.Thistle);
      }
      else
      {
        Color = FlowColors.Instance.FlowColorsTextReport.RegionSpanIndicator.ForeColor;
        BackColor = FlowColors.Instance.FlowColorsTextReport.RegionSpanIndicator.BackColor;
      }
    }

    #endregion Constructor

    #region Properties

    public LayoutRange LayoutRange
    {
      // This is a plain cast of the base Range. If the indicator was built with a range that is
      // not a LayoutRange, reading this property throws InvalidCastException.
      get { return (LayoutRange)Range; }
    }

    #endregion Properties
  }

  #endregion class RegionSpanIndicator

  #region class PatternSpanIndicator

  internal class PatternSpanIndicator : CustomSpanIndicator
  {
    #region Constructor

    public PatternSpanIndicator(Range range) : base(range)
    {
      if (!FlowColors.USE_NEW_COLORS_RM)
      {
        Color = System.Drawing.Color.Black;
        BackColor = System.Drawing.Color.FromArgb(100, System.Drawing.Color.BlanchedAlmond);
      }
      else
      {
        Color = FlowColors.Instance.FlowColorsTextReport.PatternSpanIndicator.ForeColor;
        BackColor = FlowColors.Instance.FlowColorsTextReport.PatternSpanIndicator.BackColor;
      }
    }

    #endregion Constructor

    #region Properties

    public LayoutRange LayoutRange
    {
      get { return (LayoutRange)Range; }
    }

    #endregion Properties
  }

  #endregion class PatternSpanIndicator

  #region class FieldSpanIndicator

  internal class FieldSpanIndicator : CustomSpanIndicator
  {
    #region Constructor

    public FieldSpanIndicator(Range range) : base(range)
    {
      if (!FlowColors.USE_NEW_COLORS_RM)
      {
        // The text color is fully opaque blue (alpha 255), drawn over a translucent Thistle fill.
        BackColor = System.Drawing.Color.FromArgb(100, System.Drawing.Color.Thistle);
        Color = System.Drawing.Color.FromArgb(255, System.Drawing.Color.Blue);
      }
      else
      {
        Color = FlowColors.Instance.FlowColorsTextReport.FieldSpanIndicator.ForeColor;
        BackColor = FlowColors.Instance.FlowColorsTextReport.FieldSpanIndicator.BackColor;
      }
    }

    #endregion Constructor

    #region Properties

    public FieldRange FieldRange
    {
      // This throws InvalidCastException when the range given to the constructor is not a
      // FieldRange. Subclasses such as CurrentFieldSpanIndicator inherit the same requirement.
      get { return (FieldRange)Range; }
    }

    #endregion Properties
  }

  #endregion class FieldSpanIndicator

  #region class CurrentFieldSpanIndicator

  internal class CurrentFieldSpanIndicator : FieldSpanIndicator
  {
    #region Constructor

    public CurrentFieldSpanIndicator(Range range)
      : base(range)
    {
      // The FieldSpanIndicator constructor has already set the field colors at this point. Both
      // branches here overwrite both of them, so the current field stands out from other fields.
      if (!FlowColors.USE_NEW_COLORS_RM)
        {
          BackColor = System.Drawing.Color.FromArgb(150, System.Drawing.Color.Yellow);
          Color = System.Drawing.Color.Black;
        }
      else
        {
          Color = FlowColors.Instance.FlowColorsTextReport.CurrentFieldSpanIndicator.ForeColor;
          BackColor = FlowColors.Instance.FlowColorsTextReport.CurrentFieldSpanIndicator.BackColor;
        }
    }

    #endregion Constructor

  }

  #endregion class CurrentFieldSpanIndicator

  #region class FieldErrorSpanIndicator

  internal class FieldErrorSpanIndicator : WaveLineSpanIndicator

  {
    #region Data Members

    public FieldRange FieldRange;

    #endregion Data Members

    #region Constructor

    /// <summary>
    /// The base wave line starts red. FieldRange is stored in a public field because this class
    /// does not derive from CustomSpanIndicator and has no Range of its own.
    /// </summary>
    public FieldErrorSpanIndicator(FieldRange range) : base(System.Drawing.Color.Red)
    {
      FieldRange = range;
      if (FlowColors.USE_NEW_COLORS_RM)
      {
        // Only the underline color changes under the new scheme, and the red from the base
        // constructor is replaced.
        this.UnderlineColor = FlowColors.Instance.FlowColorsTextReport.PageBreakSpanIndicator.ForeColor;
      }
    }

    #endregion Constructor
  }

  #endregion class FieldErrorSpanIndicator

  #region class PositionSpanIndicator

  class PositionSpanIndicator : CustomSpanIndicator
  {
    #region Constructor

    public PositionSpanIndicator()
    {
      // In the old scheme only Color is assigned, so BackColor keeps whatever the parameterless
      // base constructor gives it.
      if (!FlowColors.USE_NEW_COLORS_RM)
      {
        Color = System.Drawing.Color.Gray;
      }else
      {
        Color = FlowColors.Instance.FlowColorsTextReport.PositionSpanIndicator.ForeColor;
        BackColor = FlowColors.Instance.FlowColorsTextReport.PositionSpanIndicator.BackColor;
      }
    }

    #endregion Constructor
  }

  #endregion class PositionSpanIndicator
}
