// Stand-in for QuaneniaSoftware SyntaxEditor for WPF (highlighting, adornments, outlining, indent), written from the calls this product makes; not the vendor's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting
{
    public interface IHighlightingStyle
    {
        Color? Foreground { get; set; }
        Color? Background { get; set; }
        Color? UnderlineColor { get; set; }
        bool? Bold { get; set; }
        double FontSize { get; set; }
    }

    public interface IHighlightingStyleRegistry
    {
        IHighlightingStyle this[IClassificationType classificationType] { get; }
        IEnumerable<IClassificationType> ClassificationTypes { get; }
        IClassificationType GetClassificationType(string key);
        void Register(IClassificationType classificationType, IHighlightingStyle style);
        void Register(IClassificationType classificationType, IHighlightingStyle style, bool overwriteExisting);
        IHighlightingStyle Unregister(IClassificationType classificationType);
        IHighlightingStyleColorPalette CurrentColorPalette { get; }
        IHighlightingStyleColorPalette LightColorPalette { get; }
        IHighlightingStyleColorPalette DarkColorPalette { get; }
    }

    public interface IHighlightingStyleColorPalette
    {
        void SetForeground(string key, Color? color);
    }

    public class HighlightingStyleRegistry : IHighlightingStyleRegistry
    {
        readonly Dictionary<IClassificationType, IHighlightingStyle> styles = new Dictionary<IClassificationType, IHighlightingStyle>();
        public IHighlightingStyle this[IClassificationType classificationType] => classificationType != null && styles.TryGetValue(classificationType, out var s) ? s : null;
        public IEnumerable<IClassificationType> ClassificationTypes => styles.Keys;
        public IClassificationType GetClassificationType(string key) => styles.Keys.FirstOrDefault(k => k.Key == key);
        public IHighlightingStyleColorPalette CurrentColorPalette { get; set; }
        public IHighlightingStyleColorPalette LightColorPalette { get; set; }
        public IHighlightingStyleColorPalette DarkColorPalette { get; set; }
        public void Register(IClassificationType classificationType, IHighlightingStyle style) => Register(classificationType, style, false);
        public void Register(IClassificationType classificationType, IHighlightingStyle style, bool overwriteExisting)
        {
            if (overwriteExisting || !styles.ContainsKey(classificationType)) styles[classificationType] = style;
        }
        public IHighlightingStyle Unregister(IClassificationType classificationType)
        {
            if (classificationType == null || !styles.Remove(classificationType, out var s)) return null;
            return s;
        }
    }

    public class AmbientHighlightingStyleRegistry : HighlightingStyleRegistry
    {
        public static AmbientHighlightingStyleRegistry Instance { get; } = new AmbientHighlightingStyleRegistry();
    }
}

namespace QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting.Implementation
{
    public class HighlightingStyle : IHighlightingStyle
    {
        public HighlightingStyle() { }
        public HighlightingStyle(Color? foreColor) { Foreground = foreColor; }
        public HighlightingStyle(Color? foreColor, Color? backColor) : this(foreColor) { Background = backColor; }
        public Color? Foreground { get; set; }
        public Color? Background { get; set; }
        public Color? UnderlineColor { get; set; }
        public bool? Bold { get; set; }
        public double FontSize { get; set; }
    }

    /// <summary>The classification types of the editor's own display items, which a highlighting style can be registered for.</summary>
    public class DisplayItemClassificationTypeProvider
    {
        public IClassificationType SelectedText { get; } = new QuaneniaSoftware.Text.Implementation.ClassificationType(nameof(SelectedText));
        public IClassificationType InactiveSelectedText { get; } = new QuaneniaSoftware.Text.Implementation.ClassificationType(nameof(InactiveSelectedText));
        public IClassificationType LineNumbers { get; } = new QuaneniaSoftware.Text.Implementation.ClassificationType(nameof(LineNumbers));
    }

    public abstract class IndicatorClassificationTagBase : IIndicatorTag, IClassificationTag
    {
        public abstract IClassificationType ClassificationType { get; }
        public virtual void DrawGlyph(TextViewDrawContext context, ITextViewLine viewLine, TagSnapshotRange<IIndicatorTag> tagRange, Rect bounds) { }
    }
}

namespace QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments
{
    public enum AdornmentChangeReason { Added, Other, TokenWalkerCaretChanged, TokenWalkerRemoved, ViewUpdated }

    public delegate void AdornmentDrawCallback(TextViewDrawContext context, IAdornment adornment);
    public delegate void AdornmentRemovedCallback(IAdornment adornment);

    public interface IAdornment
    {
        Point Location { get; set; }
        Size Size { get; set; }
        object Tag { get; set; }
        AdornmentDrawCallback DrawCallback { get; }
    }

    public interface IAdornmentLayer
    {
        AdornmentLayerDefinition Definition { get; }
        ITextView View { get; }
        IEnumerable<IAdornment> Adornments { get; }
        IAdornment AddAdornment(AdornmentChangeReason reason, AdornmentDrawCallback drawCallback, Rect bounds, object tag, AdornmentRemovedCallback removedCallback);
        void RemoveAdornment(AdornmentChangeReason reason, IAdornment adornment);
        void RemoveAdornments(AdornmentChangeReason reason, IEnumerable<IAdornment> adornments);
        void RemoveAllAdornments(AdornmentChangeReason reason);
    }

    public class AdornmentLayerDefinition
    {
        public AdornmentLayerDefinition(string key) : this(key, null) { }
        public AdornmentLayerDefinition(string key, Ordering[] orderings) { Key = key; Orderings = orderings ?? Array.Empty<Ordering>(); }
        public string Key { get; }
        public Ordering[] Orderings { get; }
    }

    public static class AdornmentLayerDefinitions
    {
        public static readonly AdornmentLayerDefinition Selection = new AdornmentLayerDefinition(nameof(Selection));
    }

    public class Adornment : IAdornment
    {
        public Point Location { get; set; }
        public Size Size { get; set; }
        public object Tag { get; set; }
        public AdornmentDrawCallback DrawCallback { get; set; }
        public AdornmentRemovedCallback RemovedCallback { get; set; }
    }

    public class AdornmentLayer : IAdornmentLayer
    {
        readonly List<IAdornment> adornments = new List<IAdornment>();
        public AdornmentLayer(ITextView view, AdornmentLayerDefinition definition) { View = view; Definition = definition; }
        public AdornmentLayerDefinition Definition { get; }
        public ITextView View { get; }
        public IEnumerable<IAdornment> Adornments => adornments.ToArray();
        public IAdornment AddAdornment(AdornmentChangeReason reason, AdornmentDrawCallback drawCallback, Rect bounds, object tag, AdornmentRemovedCallback removedCallback)
        {
            var a = new Adornment { Location = bounds.IsEmpty ? default : bounds.Location, Size = bounds.IsEmpty ? default : bounds.Size, Tag = tag, DrawCallback = drawCallback, RemovedCallback = removedCallback };
            adornments.Add(a);
            return a;
        }
        public void RemoveAdornment(AdornmentChangeReason reason, IAdornment adornment)
        {
            if (adornments.Remove(adornment)) (adornment as Adornment)?.RemovedCallback?.Invoke(adornment);
        }
        public void RemoveAdornments(AdornmentChangeReason reason, IEnumerable<IAdornment> items) { foreach (var a in items.ToList()) RemoveAdornment(reason, a); }
        public void RemoveAllAdornments(AdornmentChangeReason reason) => RemoveAdornments(reason, adornments);
    }
}

namespace QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation
{
    public abstract class AdornmentManagerBase<T> where T : class, ITextView
    {
        protected AdornmentManagerBase(T view, AdornmentLayerDefinition layerDefinition) : this(view, layerDefinition, false) { }
        protected AdornmentManagerBase(T view, AdornmentLayerDefinition layerDefinition, bool isForLanguage)
        {
            View = view;
            AdornmentLayer = (view as IEditorView)?.GetAdornmentLayer(layerDefinition) ?? new AdornmentLayer(view, layerDefinition);
        }
        public T View { get; }
        public IAdornmentLayer AdornmentLayer { get; }
        public void Close() => OnClosed();
        protected virtual void OnClosed() { }
    }
}

namespace QuaneniaSoftware.Windows.Controls.SyntaxEditor.Outlining
{
    public enum AutomaticOutliningUpdateTrigger { TextChanged, ParseDataChanged }
    public enum OutliningMode { None, Manual, Automatic }

    public interface IOutliningNodeDefinition
    {
        object Key { get; }
        bool HasEndDelimiter { get; }
        bool IsImplementation { get; }
    }

    public interface IOutliningSource
    {
        IEnumerable<(TextRange Range, IOutliningNodeDefinition Definition)> Nodes { get; }
    }

    public interface IOutliner
    {
        AutomaticOutliningUpdateTrigger UpdateTrigger { get; }
        IOutliningSource GetOutliningSource(ITextSnapshot snapshot);
    }

    public class OutliningManager
    {
        public OutliningMode Mode { get; set; }
    }
}

namespace QuaneniaSoftware.Windows.Controls.SyntaxEditor.Outlining.Implementation
{
    public class OutliningNodeDefinition : IOutliningNodeDefinition
    {
        public OutliningNodeDefinition(object key) { Key = key; }
        public object Key { get; }
        public bool HasEndDelimiter { get; set; } = true;
        public bool IsImplementation { get; set; }
    }

    public abstract class RangeOutliningSourceBase : IOutliningSource
    {
        readonly List<(TextRange, IOutliningNodeDefinition)> nodes = new List<(TextRange, IOutliningNodeDefinition)>();
        protected RangeOutliningSourceBase(ITextSnapshot snapshot) { Snapshot = snapshot; }
        public ITextSnapshot Snapshot { get; private set; }
        public IEnumerable<(TextRange Range, IOutliningNodeDefinition Definition)> Nodes => nodes;
        protected void AddNode(TextRange textRange, IOutliningNodeDefinition nodeDefinition) => nodes.Add((textRange, nodeDefinition));
        protected void AddOpenNode(int startOffset, IOutliningNodeDefinition nodeDefinition) => nodes.Add((new TextRange(startOffset, Math.Max(startOffset, Snapshot?.Length ?? startOffset)), nodeDefinition));
        public void TranslateTo(ITextSnapshot snapshot)
        {
            if (snapshot == null || Snapshot == null || snapshot == Snapshot) return;
            for (int i = 0; i < nodes.Count; i++) nodes[i] = (Snapshot.CreateRange(nodes[i].Item1, TextRangeTrackingModes.Default).Translate(snapshot), nodes[i].Item2);
            Snapshot = snapshot;
        }
    }
}

namespace QuaneniaSoftware.Windows.Controls.SyntaxEditor.Implementation
{
    public class DelimiterIndentProvider
    {
        public virtual IndentMode Mode => IndentMode.Block;
        public bool CanAutoIndentSquareBraces { get; set; }
        public int OpenCurlyBraceTokenId { get; set; }
        public int CloseCurlyBraceTokenId { get; set; }
        public int OpenSquareBraceTokenId { get; set; }
        public int CloseSquareBraceTokenId { get; set; }
        public int CloseDelimiterIndentLevel { get; set; }
        public virtual int GetIndentAmount(TextSnapshotOffset snapshotOffset, int defaultAmount) => defaultAmount;
    }
}

namespace QuaneniaSoftware.Windows.Controls.SyntaxEditor
{
    public static class OutlinerLanguageExtensions
    {
        public static void RegisterOutliner(this QuaneniaSoftware.Text.ISyntaxLanguage language, Outlining.IOutliner outliner) => language.RegisterService(outliner);
        public static void UnregisterIndentProvider(this QuaneniaSoftware.Text.ISyntaxLanguage language) => language.UnregisterService<Implementation.DelimiterIndentProvider>();
    }
}
