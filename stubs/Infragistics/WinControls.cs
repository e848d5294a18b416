// Stand-in for Infragistics WinForms controls (tabs, editors, misc, chart, tooltips), written from the calls this product makes; not the vendor's code.
#pragma warning disable WFO1000
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabControl
{
    public class UltraTabPageControl : Panel
    {
        public UltraTab Tab { get; internal set; }
    }
    public class UltraTabSharedControlsPage : UltraTabPageControl { }
    public class UltraTab
    {
        private UltraTabPageControl _page;
        public UltraTab() { }
        public UltraTab(string key) { Key = key; }
        public string Key { get; set; }
        public string Text { get; set; }
        public int Index { get; internal set; } = -1;
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public object Tag { get; set; }
        public UltraTabPageControl TabPage { get => _page; set { _page = value; if (value != null) value.Tab = this; } }
    }
    public class UltraTabsCollection : IEnumerable<UltraTab>
    {
        private readonly List<UltraTab> _tabs = new List<UltraTab>();
        public int Count => _tabs.Count;
        public UltraTab this[int i] => _tabs[i];
        public UltraTab this[string key] => _tabs.FirstOrDefault(t => t.Key == key);
        public UltraTab Add(UltraTab tab) { tab.Index = _tabs.Count; _tabs.Add(tab); return tab; }
        public void AddRange(UltraTab[] tabs) { foreach (UltraTab t in tabs) Add(t); }
        public IEnumerator<UltraTab> GetEnumerator() => _tabs.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
    public delegate void ActiveTabChangedEventHandler(object sender, ActiveTabChangedEventArgs e);
    public class ActiveTabChangedEventArgs : EventArgs
    {
        public ActiveTabChangedEventArgs(UltraTab tab, UltraTab previousSelectedTab) { Tab = tab; PreviousSelectedTab = previousSelectedTab; }
        public UltraTab Tab { get; }
        public UltraTab PreviousSelectedTab { get; }
    }
    public class UltraTabControl : Control
    {
        private UltraTab _active;
        public UltraTabsCollection Tabs { get; } = new UltraTabsCollection();
        public UltraTabSharedControlsPage SharedControlsPage { get; set; }
        public UltraTab ActiveTab { get => _active; set { if (_active == value) return; UltraTab old = _active; _active = value; SelectedTab = value; ActiveTabChanged?.Invoke(this, new ActiveTabChangedEventArgs(value, old)); } }
        public UltraTab SelectedTab { get; set; }
        public event ActiveTabChangedEventHandler ActiveTabChanged;
    }
}

namespace Infragistics.Win.UltraWinEditors
{
    public class UltraRadioButton : RadioButton { }
}

namespace Infragistics.Win.Misc
{
    using Infragistics.Win;

    public class UltraPopupControlContainer : Component
    {
        public UltraPopupControlContainer() { }
        public UltraPopupControlContainer(IContainer container) { container?.Add(this); }
        public Control PopupControl { get; set; }
        public void Show() => PopupControl?.Show();
        public void Show(Control owner) => PopupControl?.Show();
        public void Close() => PopupControl?.Hide();
        public event CancelEventHandler Opening;
        public event EventHandler Opened, Closed;
    }
    public class UltraDropDownButton : Button
    {
        public UIElementButtonStyle ButtonStyle { get; set; }
        public DefaultableBoolean UseOsThemes { get; set; }
        public bool SupportThemes { get; set; } = true;
        public bool ShowOutline { get; set; }
        public Color BackColorInternal { get => BackColor; set => BackColor = value; }
        public string PopupItemKey { get; set; }
        public object PopupItemProvider { get; set; }
        public event EventHandler ClosedUp;
    }
}

namespace Infragistics.Win.UltraWinToolTip
{
    public class UltraToolTipManager : Component
    {
        public UltraToolTipManager() { }
        public UltraToolTipManager(IContainer container) { container?.Add(this); }
        public Control ContainingControl { get; set; }
    }
}

namespace Infragistics.Win.UltraWinTree
{
    // The product names this namespace in a using line only.
    internal static class TreeNamespace { }
}

namespace Infragistics.Win.UltraWinToolbars
{
    // The product names this namespace in a using line only.
    internal static class ToolbarsNamespace { }
}

namespace Infragistics.Portable.Components.UI
{
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
}

namespace Infragistics.Win.DataVisualization
{
    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }
    public class Brush { }
    public class SolidColorBrush : Brush
    {
        public SolidColorBrush() { }
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }
    }
    public class BrushCollection : List<Brush> { }
    public enum AxisLabelsLocation { OutsideTop, OutsideBottom, OutsideLeft, OutsideRight, InsideTop, InsideBottom, InsideLeft, InsideRight }
    public enum CategoryTransitionInMode { Auto, FromZero, SweepFromLeft, SweepFromRight, SweepFromTop, SweepFromBottom, SweepFromCenter, AccordionFromLeft, Expand, Simple }
    public enum MarkerType { Unset, None, Automatic, Circle, Triangle, Pyramid, Square, Diamond, Pentagon, Hexagon, Tetragram, Pentagram, Hexagram }

    public class AxisLabelInfo
    {
        public object Item { get; set; }
        public DateTime DateValue { get; set; }
        public double Value { get; set; }
    }
    public delegate string AxisFormatLabelHandler(AxisLabelInfo info);

    public abstract class Axis
    {
        public string Title { get; set; }
        public Brush TitleTextColor { get; set; }
        public Brush LabelTextColor { get; set; }
        public double LabelFontSize { get; set; }
        public string LabelFontFamily { get; set; }
        public double LabelAngle { get; set; }
        public AxisLabelsLocation LabelLocation { get; set; }
        public Infragistics.Portable.Components.UI.HorizontalAlignment LabelHorizontalAlignment { get; set; }
        public Padding LabelMargin { get; set; }
        public event AxisFormatLabelHandler FormatLabel;
        public string GetLabel(AxisLabelInfo info) => FormatLabel != null ? FormatLabel(info) : info?.Item?.ToString();
    }
    public abstract class CategoryAxisBase : Axis
    {
        public object DataSource { get; set; }
        public string Label { get; set; }
    }
    public class CategoryXAxis : CategoryAxisBase { }
    public class CategoryDateTimeXAxis : CategoryAxisBase
    {
        public TimeSpan Interval { get; set; }
        public string DateTimeMemberPath { get; set; }
    }
    public class NumericYAxis : Axis
    {
        public double MinimumValue { get; set; }
        public double MaximumValue { get; set; }
    }

    public abstract class Series
    {
        public object DataSource { get; set; }
        public string Title { get; set; }
        public Brush Brush { get; set; }
        public Brush Outline { get; set; }
        public bool ShowDefaultTooltip { get; set; }
        public bool IsTransitionInEnabled { get; set; }
    }
    public abstract class CategorySeries : Series
    {
        public string ValueMemberPath { get; set; }
        public Axis XAxis { get; set; }
        public NumericYAxis YAxis { get; set; }
        public CategoryTransitionInMode TransitionInMode { get; set; }
        public Brush MarkerBrush { get; set; }
        public Brush MarkerOutline { get; set; }
        public MarkerType MarkerType { get; set; }
    }
    public class ColumnSeries : CategorySeries { }
    public class LineSeries : CategorySeries { }
    public class SeriesCollection : List<Series> { public void Reset() => Clear(); }

    public class UltraDataChart : Control, ISupportInitialize
    {
        public List<Axis> Axes { get; } = new List<Axis>();
        public SeriesCollection Series { get; } = new SeriesCollection();
        public BrushCollection MarkerBrushes { get; } = new BrushCollection();
        public Point CrosshairPoint { get; set; }
        public bool AnimateSeriesWhenAxisRangeChanges { get; set; }
        public double TitleFontSize { get; set; }
        public Padding ViewerMargin { get; set; }
        public double WindowScaleHorizontal { get; set; } = 1;
        public double WindowScaleVertical { get; set; } = 1;
        public void BeginInit() { }
        public void EndInit() { }
    }
}
