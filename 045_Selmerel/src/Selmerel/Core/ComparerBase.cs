/*
 * Compares the values of multi-part keys. ComparerBase holds the settings shared by key comparers:
 * case sensitivity, where nulls sort, and per-part descending flags. It rebuilds its ValueComparer
 * whenever either of the first two changes, while subclasses supply the part count and each part's
 * metadata. ValueComparer orders two single values with nulls first or last, strings through a
 * case-aware comparer, byte arrays element by element, and anything else through IComparable.
 * KeyComparerFlat picks key values by field index, optionally from a referenced object, and
 * KeyComparerTree picks them by ObjectPath.
 */
using System;
using System.Linq;
using Selmerel.Localization;

namespace Selmerel.Core;

public abstract class ComparerBase
{
    /// <summary>
    /// Replaced rather than changed by CreateValueComparer, because ValueComparer's settings are
    /// read-only.
    /// </summary>
    private ValueComparer ValueComparer;
        
    public abstract int Count { get; }
    protected abstract IMetaElement GetKeyMetaElement(IMetaObject meta, int keyIndex);

    protected ComparerBase(bool isCaseSensitive, bool[] isDescending)
    {
        IsCaseSensitive = isCaseSensitive;
        IsDescending = isDescending;
        // Called again after the setters so the comparer also reflects IsNullHighest, which still
        // holds its default false here.
        CreateValueComparer();
    }

    private bool _isNullHighest;
    public bool IsNullHighest
    {
        get => _isNullHighest;
        set
        {
            _isNullHighest = value;
            CreateValueComparer();
        }
    }

    private bool _IsCaseSensitive;
    public bool IsCaseSensitive
    {
        get => _IsCaseSensitive;
        set
        {
            _IsCaseSensitive = value;
            CreateValueComparer();
        }
    }

    private bool[] _IsDescending;
    public bool[] IsDescending
    {
        get
        {
            // A null array is replaced on first read by an all-false array of length Count. Every
            // key part then sorts ascending, and the getter never returns null.
            if (_IsDescending == null)
                _IsDescending = new bool[Count];

            return _IsDescending;
        }
        set => _IsDescending = value;
    }

    private void CreateValueComparer()
    {
        ValueComparer = new ValueComparer(IsCaseSensitive, IsNullHighest);
    }

    protected int CompareValues(object x, object y)
    {
        return ValueComparer.CompareValues(x, y);
    }

    public Type[] GetKeyTypes(IMetaObject meta)
    {
        var types = new Type[Count];
        for (var i = 0; i < types.Length; i++)
        {
            types[i] = GetKeyMetaElement(meta, i).Type;
        }

        return types;
    }

    public string BuildKeyString(IMetaObject meta)
    {
        // Joins the key element names with commas, e.g. Name,City for two key parts.
        var key = string.Empty;
        for (int i = 0; i < Count; i++)
        {
            var field_name = GetKeyMetaElement(meta, i).Name;

            if (!String.IsNullOrEmpty(key))
                key += ',';

            key += field_name;
        }

        return key;
    }
}
    
public class ValueComparer
{
    private readonly System.StringComparer StringComparer;
    public ValueComparer(bool isCaseSensitive = true, bool isNullHighest = false)
    {
        IsCaseSensitive = isCaseSensitive;
        IsNullHighest = isNullHighest;
        StringComparer =
            IsCaseSensitive
                ? JaldaLinContext.Comparers.CaseSensitiveComparer
                : JaldaLinContext.Comparers.CaseInsensitiveComparer;
    }

    public bool IsCaseSensitive { get; }

    public bool IsNullHighest { get; }

    public int CompareValues(object x, object y)
    {
        // Nulls are handled before any type dispatch. With IsNullHighest false,
        // CompareValues(null, 5) is -1, CompareValues(5, null) is 1, and two nulls are equal.
        if (x == null && y == null)
        {
            return 0;
        }

        if (x == null)
        {
            if (!IsNullHighest)
                return -1;

            return 1;
        }

        if (y == null)
        {
            if (!IsNullHighest)
                return 1;

            return -1;
        }

        int compare;
        switch (x)
        {
            // Used only when both sides are strings; a string compared with a non-string falls to
            // the IComparable branch.
            case string s when y is string:
                compare = StringComparer.Compare(x, y);
                break;

            default:
                // Other values must implement IComparable, and their CompareTo generally expects y
                // of the same type; an int compared with a long, for example, throws.
                if (x is byte[] b1 && y is byte[] b2)
                    compare = System.Collections.StructuralComparisons.StructuralComparer.Compare(b1, b2);
                else
                    compare = ((IComparable) x).CompareTo(y);
                break;
        };

        return compare;
    }

    public int GetMinIndex(object[] values)
    {
        return GetMinOrMaxIndex(values, false);
    }

    public int GetMaxIndex(object[] values)
    {
        return GetMinOrMaxIndex(values, true);
    }

    private int GetMinOrMaxIndex(object[] values, bool isMax)
    {
        // Returns -1 for an empty array. Strict comparisons keep the earliest index on ties, so
        // with nulls lowest, [3, null, 5] gives min index 1 and max index 2.
        var index = -1;

        if (values.Length == 0)
            return index;

        var target = values[0];
        index = 0;
        for (int i = 1; i < values.Length; i++)
        {
            var compare = CompareValues(target, values[i]);
            if (isMax && compare < 0 || !isMax && compare > 0)
            {
                target = values[i];
                index = i;
            }
        }

        return index;
    }
}

public class KeyComparerFlat : KeyComparer
{
    /// <summary>
    /// Index of the referenced object to read keys from. A negative value, including the default
    /// -1, means the record itself.
    /// </summary>
    public int ReferencedIndex;

    public KeyComparerFlat(
        int[] keyFieldIndexes,
        bool[] isDescending = null,
        bool isCaseSensitive = true,
        int referencedIndex = -1) : base(isCaseSensitive, isDescending)
    {
        KeyFieldIndexes = keyFieldIndexes;
        ReferencedIndex = referencedIndex;
    }

    public override int Count => KeyFieldIndexes.Length;

    public int[] KeyFieldIndexes { get; }

    protected override object GetValue(IDataObject record, int keyIndex)
    {
        return (ReferencedIndex >= 0 ? record.GetReferenced(ReferencedIndex) : record).GetValue(KeyFieldIndexes[keyIndex]);
    }

    protected override IMetaElement GetKeyMetaElement(IMetaObject meta, int keyIndex)
    {
        return (ReferencedIndex >= 0 ? meta.GetReferencedAt(ReferencedIndex) : meta).GetElementAt(KeyFieldIndexes[keyIndex]);
    }
}

public class KeyComparerTree : KeyComparer
{
    private readonly ObjectPath[] Paths;

    public KeyComparerTree(         
        ObjectPath[] paths,
        bool[] isDescending = null,
        bool isCaseSensitive = true) : base(isCaseSensitive, isDescending)
    {
        Paths = paths;

        if (paths == null)
            throw new ArgumentNullException(nameof(paths));

        // Every path must be non-null with status Valid; otherwise construction fails with
        // CPException.
        if (paths.Any(path => path == null || path.Status != ObjectPath.ValidationStatus.Valid))
            throw new CPException(Localizable.Messages.NullOrInvalidPathInKeyComparison.Text);
    }

    public override int Count => Paths.Length;

    protected override object GetValue(IDataObject record, int keyIndex)
    {
        return Paths[keyIndex].GetValue(record);
    }

    protected override IMetaElement GetKeyMetaElement(IMetaObject meta, int keyIndex)
    {
        return Paths[keyIndex].MetaElement;
    }
}
