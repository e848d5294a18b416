using System;
using System.Collections;
using System.Collections.Generic;

namespace Selmerel.DataContracts.Data_Structures;

/// <summary>
/// Represents a dynamic span of elements of a specified type, allowing for efficient manipulation and access to collections.
/// </summary>
/// <typeparam name="T">The type of elements in the span.</typeparam>
public class DynamicSpan<T> : IDisposable, IEnumerable<T>
{
    /// <summary>
    /// Capacity is _Array.Length and Length is the count in use. Slots from Length onward hold
    /// default values.
    /// </summary>
    private T[] _Array;

    /// <summary>
    /// Initializes a new instance of the <see cref="DynamicSpan{T}"/> class with an optional initial capacity.
    /// </summary>
    /// <param name="initialCapacity">The initial capacity of the span. Default value is 0.</param>
    public DynamicSpan(int initialCapacity = 0)
    {
        // A negative initialCapacity throws OverflowException here.
        _Array = new T[initialCapacity];
        Length = 0;
    }

    /// <summary>
    /// Gets the length of the dynamic span.
    /// </summary>
    /// <remarks>
    /// This property returns the number of elements currently stored in the dynamic span.
    /// </remarks>
    public int Length { get; private set; }

    /// <summary>
    /// Converts the dynamic span to a Span object.
    /// </summary>
    /// <returns>A Span object representing the dynamic span.</returns>
    public Span<T> AsSpan() => new Span<T>(_Array, 0, Length);

    /// <summary>
    /// Adds an item to the dynamic span.
    /// </summary>
    /// <param name="item">The item to be added.</param>
    /// <remarks>
    /// If the dynamic span does not have enough capacity, the method will resize the underlying array to accommodate additional items.
    /// The initial capacity of the array is doubled, or set to 4 if the doubled value is lower than 4.
    /// Use this method to add elements to the dynamic span and increase its length.
    /// </remarks>
    public void Add(T item)
    {
        if (Length == _Array.Length)
        {
            // Doubling gives amortized O(1) adds. The minimum of 4 lets an empty array grow, for
            // example capacities go 0, 4, 8, 16. Past about 2^30 items the doubling overflows.
            var newCapacity = Math.Max(_Array.Length * 2, 4);
            Array.Resize(ref _Array, newCapacity);
        }

        // Length is increased only after the write, so an item is never counted before it is
        // stored.
        _Array[Length++] = item;
    }

    /// <summary>
    /// Releases all resources used by the <see cref="DynamicSpan{T}"/> class.
    /// </summary>
    /// <remarks>
    /// This method sets the underlying array to <c>null</c> and resets the length to 0.
    /// </remarks>
    public void Dispose()
    {
        // After Dispose, Add throws NullReferenceException because the check reads _Array.Length.
        _Array = null;
        Length = 0;
    }

    public IEnumerator<T> GetEnumerator()
    {
        // No version check is made, so items added while enumerating are also yielded.
        for (var i = 0; i < Length; i++)
        {
            yield return _Array[i];
        }
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
