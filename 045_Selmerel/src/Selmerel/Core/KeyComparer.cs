/*
 * Orders data records and ObjectKey values by a sequence of key parts whose values subclasses
 * supply through GetValue. Each Compare walks the parts in order, compares single values with
 * CompareValues, flips the sign for parts flagged descending, and returns the first nonzero
 * result. BuildKey copies a record's key values into an ObjectKey so keys and records can be
 * compared with each other. The static Create methods choose the flat or the path-based subclass.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace Selmerel.Core;

public abstract class KeyComparer : ComparerBase, IComparer, IComparer<ObjectKey>, IComparer<IDataObject>
{
    protected KeyComparer(bool isCaseSensitive = true, bool[] isDescending = null) : base(isCaseSensitive, isDescending)
    {
        // Setting these again rebuilds the ValueComparer and stores the flags, which the base
        // constructor has already done.
        IsDescending = isDescending;
        IsCaseSensitive = isCaseSensitive;
    }

    protected abstract object GetValue(IDataObject record, int keyIndex);

    public int Compare(object xr, object yr)
    {
        if (xr is ObjectKey left1 && yr is ObjectKey right1)
        {
            return Compare(left1, right1);
        }

        if (xr is IDataObject leftd && yr is object[] arrayr)
        {
            return Compare(leftd, arrayr);
        }

        if (xr is IDataObject leftr2 && yr is IDataObject rightr2)
        {
            return Compare(leftr2, rightr2);
        }

        if (xr is ObjectKey leftk && yr is IDataObject rightkr)
        {
            return Compare(leftk, rightkr);
        }

        // Any pairing not matched above is cast to IDataObject and ObjectKey, so a different
        // pairing throws InvalidCastException.
        return Compare((IDataObject)xr, (ObjectKey)yr);
    }

    public int Compare(IDataObject left, IDataObject right)
    {
        for (var idx = 0; idx < Count; idx++)
        {
            var leftValue = GetValue(left, idx);
            var rightValue = GetValue(right, idx);

            var diff = CompareValues(leftValue, rightValue);

            // Example: with IsDescending [false, true], records equal on part 0 with part 1 values
            // 3 and 7 give a negative diff, which is returned as positive.
            if (IsDescending != null && IsDescending[idx])
            {
                diff = 0 - diff;
            }

            if (diff != 0)
            {
                return diff;
            }
        }

        return 0;
    }

    public int Compare(ObjectKey left, ObjectKey right)
    {
        // Loops over left's key count, so right must hold at least as many values.
        for (var idx = 0; idx < left.KeyValues.Length; idx++)
        {
            var leftValue = left.KeyValues[idx];
            var rightValue = right.KeyValues[idx];

            var diff = CompareValues(leftValue, rightValue);

            if (diff != 0)
            {
                if (IsDescending != null && IsDescending[idx])
                {
                    return 0 - diff;
                }

                return diff;
            }
        }

        return 0;
    }

    public bool IsAnyKeyNull(IDataObject obj)
    {
        for (var idx = 0; idx < Count; idx++)
        {
            if (GetValue(obj, idx) == null)
            {
                return true;
            }
        }

        return false;
    }

    private int Compare(IDataObject record, ObjectKey key)
    {
        // Negated so the record-first order gives the mirror of the key-first result, descending
        // flags included.
        return 0 - Compare(key, record);
    }

    private int Compare(ObjectKey key, IDataObject record)
    {
        for (var idx = 0; idx < Count; idx++)
        {
            var leftValue = key.KeyValues[idx];
            var rightValue = GetValue(record, idx);

            var diff = CompareValues(leftValue, rightValue);

            if (diff != 0)
            {
                if (IsDescending != null && IsDescending[idx])
                {
                    return 0 - diff;
                }

                return diff;
            }
        }

        return 0;
    }

    private int Compare(IDataObject record, object[] values)
    {
        // IsDescending is not applied here; each part compares in plain ascending order against
        // the matching entry of values.
        for (var idx = 0; idx < Count; idx++)
        {
            var leftValue = GetValue(record, idx);
            var rightValue = values[idx];

            var diff = CompareValues(leftValue, rightValue);

            if (diff != 0)
            {
                return diff;
            }
        }

        return 0;
    }

    public ObjectKey BuildKey(IDataObject record)
    {
        var key = new ObjectKey(Count);
        for (var idx = 0; idx < Count; idx++)
        {
            key.KeyValues[idx] = GetValue(record, idx);
        }

        return key;
    }

    public static KeyComparer Create(IMetaObject meta)
    {
        // Collects the indexes of elements marked as primary key, in element order. With no such
        // element the comparer has zero parts, and every comparison returns 0.
        var list = new List<int>();
        for (var i = 0; i < meta.Elements.Count; i++)
        {
            if (meta.Elements[i] is IMetaElementWithKey me && me.IsPrimaryKey)
            {
                list.Add(i);
            }
        }

        return new KeyComparerFlat(list.ToArray(), null);
    }

    public static KeyComparer Create(ObjectPath[] paths, bool isCaseSensitive = true, bool[] isDescending = null)
    {
        return new KeyComparerTree(paths, isDescending, isCaseSensitive);
    }

    public static KeyComparerFlat Create(int[] keyFieldIndexes, bool isCaseSensitive = true, bool[] isDescending = null,
        int referencedIndex = -1)
    {
        return new KeyComparerFlat(keyFieldIndexes, isDescending, isCaseSensitive, referencedIndex);
    }

    public static KeyComparer Create(IMetaObject meta, string[] fieldNames, bool isCaseSensitive = true,
        bool[] isDescending = null, int referencedIndex = -1)
    {
        var fieldIndexes = new int[fieldNames.Length];
        for (int i = 0; i < fieldNames.Length; i++)
        {
            // Field names are resolved to indexes once, here; the flat comparer works by index
            // afterwards.
            fieldIndexes[i] = meta.GetElementIndex(fieldNames[i]);
        }

        return Create(fieldIndexes, isCaseSensitive, isDescending, referencedIndex);
    }
}
