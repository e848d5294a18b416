// Stand-in for QuaneniaSoftware.Text (tagging), written from the calls this product makes; not the vendor's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Text.Tagging
{
    public interface ITag { }
    public interface IClassificationTag : ITag { IClassificationType ClassificationType { get; } }
    public interface ISquiggleTag : IClassificationTag { object ContentProvider { get; } }
    public interface IIntraLineSpacerTag : ITag { object Key { get; } double TopMargin { get; } double BottomMargin { get; } }
    public interface IReadOnlyRegionTag : ITag { }
    public interface IIndicatorTag : ITag { }

    public class TagSnapshotRange<T> where T : ITag
    {
        public TagSnapshotRange(TextSnapshotRange snapshotRange, T tag) { SnapshotRange = snapshotRange; Tag = tag; }
        public TextSnapshotRange SnapshotRange { get; }
        public T Tag { get; }
    }

    public class TagVersionRange<T> where T : ITag
    {
        public TagVersionRange(ITextVersionRange versionRange, T tag) { VersionRange = versionRange; Tag = tag; }
        public ITextVersionRange VersionRange { get; }
        public T Tag { get; }
    }

    public class TagsChangedEventArgs : EventArgs
    {
        public TagsChangedEventArgs(TextSnapshotRange snapshotRange) { SnapshotRange = snapshotRange; }
        public TextSnapshotRange SnapshotRange { get; }
    }

    public interface ITagger<T> where T : ITag
    {
        IEnumerable<TagSnapshotRange<T>> GetTags(IEnumerable<TextSnapshotRange> snapshotRanges, object parameter);
        event EventHandler<TagsChangedEventArgs> TagsChanged;
    }

    public interface ICodeDocumentTaggerProvider
    {
        IEnumerable<Type> TagTypes { get; }
        ITagger<T> GetTagger<T>(ICodeDocument document) where T : ITag;
        object GetTagger(ICodeDocument document);
    }
}

namespace QuaneniaSoftware.Text.Tagging.Implementation
{
    /// <summary>A read-only region: the edges say whether typing at its start or end is refused too.</summary>
    public class ReadOnlyRegionTag : IReadOnlyRegionTag
    {
        public bool IncludeFirstEdge { get; set; }
        public bool IncludeLastEdge { get; set; }
    }

    public abstract class TaggerBase<T> : ITagger<T>, IKeyedObject where T : ITag
    {
        protected TaggerBase(string key, IEnumerable<Ordering> orderings, ICodeDocument document)
        {
            Key = key; Orderings = orderings?.ToList() ?? new List<Ordering>(); Document = document;
        }
        public string Key { get; }
        public IList<Ordering> Orderings { get; }
        public ICodeDocument Document { get; }
        public abstract IEnumerable<TagSnapshotRange<T>> GetTags(IEnumerable<TextSnapshotRange> snapshotRanges, object parameter);
        public event EventHandler<TagsChangedEventArgs> TagsChanged;
        protected virtual void OnTagsChanged(TagsChangedEventArgs e) => TagsChanged?.Invoke(this, e);
        protected virtual void OnClosed() { }
        public void Close() => OnClosed();
    }

    public class CollectionTagger<T> : TaggerBase<T>, IEnumerable<TagVersionRange<T>> where T : ITag
    {
        readonly List<TagVersionRange<T>> tags = new();
        int batch;
        bool pending;
        public CollectionTagger(string key, IEnumerable<Ordering> orderings, ICodeDocument document, bool isForLanguage) : base(key, orderings, document)
        {
            IsForLanguage = isForLanguage;
        }
        public bool IsForLanguage { get; }
        public int Count => tags.Count;
        public TagVersionRange<T> this[int index] => tags[index];
        public void Add(TagVersionRange<T> tagRange) { tags.Add(tagRange); Changed(); }
        public TagVersionRange<T> Add(TextSnapshotRange snapshotRange, T tag)
        {
            var r = new TagVersionRange<T>(snapshotRange.ToVersionRange(TextRangeTrackingModes.Default), tag);
            Add(r); return r;
        }
        public bool Remove(TagVersionRange<T> tagRange) { var ok = tags.Remove(tagRange); if (ok) Changed(); return ok; }
        public void RemoveAt(int index) { tags.RemoveAt(index); Changed(); }
        public int RemoveAll(Predicate<TagVersionRange<T>> match) { var n = tags.RemoveAll(match); if (n > 0) Changed(); return n; }
        public void Clear() { tags.Clear(); Changed(); }
        public bool Contains(TagVersionRange<T> tagRange) => tags.Contains(tagRange);
        public IDisposable CreateBatch() { batch++; return new Batch(this); }
        void Changed()
        {
            if (batch > 0) { pending = true; return; }
            var s = Document?.CurrentSnapshot;
            OnTagsChanged(new TagsChangedEventArgs(s == null ? default : s.SnapshotRange));
        }
        public override IEnumerable<TagSnapshotRange<T>> GetTags(IEnumerable<TextSnapshotRange> snapshotRanges, object parameter)
        {
            foreach (var range in snapshotRanges ?? Enumerable.Empty<TextSnapshotRange>())
                foreach (var tag in tags.ToList())
                {
                    var r = tag.VersionRange.TranslateTo(range.Snapshot);
                    if (r.IntersectsWith(range)) yield return new TagSnapshotRange<T>(r, tag.Tag);
                }
        }
        public IEnumerator<TagVersionRange<T>> GetEnumerator() => tags.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        sealed class Batch : IDisposable
        {
            CollectionTagger<T> owner;
            public Batch(CollectionTagger<T> owner) { this.owner = owner; }
            public void Dispose()
            {
                if (owner == null) return;
                if (--owner.batch == 0 && owner.pending) { owner.pending = false; owner.Changed(); }
                owner = null;
            }
        }
    }

    public class IndicatorClassificationTaggerBase<T> : CollectionTagger<T> where T : ITag
    {
        public IndicatorClassificationTaggerBase(string key, IEnumerable<Ordering> orderings, ICodeDocument document, bool isForLanguage) : base(key, orderings, document, isForLanguage) { }
    }

    public class ClassificationTag : IClassificationTag
    {
        public ClassificationTag(IClassificationType classificationType) { ClassificationType = classificationType; }
        public IClassificationType ClassificationType { get; set; }
    }

    public class SquiggleTag : ISquiggleTag
    {
        public SquiggleTag() { }
        public SquiggleTag(IClassificationType classificationType, object contentProvider) { ClassificationType = classificationType; ContentProvider = contentProvider; }
        public IClassificationType ClassificationType { get; set; }
        public object ContentProvider { get; set; }
    }

    internal interface ITaggerReleaser { void Release(ICodeDocument document); }

    public class CodeDocumentTaggerProvider<TTagger> : ICodeDocumentTaggerProvider, ITaggerReleaser where TTagger : class
    {
        void ITaggerReleaser.Release(ICodeDocument document) => document.Properties.Remove(typeof(TTagger));
        readonly Type taggerType;
        public CodeDocumentTaggerProvider(Type taggerType) { this.taggerType = taggerType ?? typeof(TTagger); }
        public IEnumerable<Type> TagTypes => taggerType.GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ITagger<>)).Select(i => i.GetGenericArguments()[0]);
        public object GetTagger(ICodeDocument document) =>
            document?.Properties.GetOrCreateSingleton<TTagger>(typeof(TTagger), () => (TTagger)Activator.CreateInstance(taggerType, document));
        public ITagger<T> GetTagger<T>(ICodeDocument document) where T : ITag => GetTagger(document) as ITagger<T>;
    }
}
