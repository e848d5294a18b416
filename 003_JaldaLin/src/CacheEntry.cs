/*
 * Holds a value captured at creation, which Value returns until the expiry interval (5000 ms
 * unless given) has passed; after that Value returns the separately set reference value. Entries
 * made by Create never expire until SetReferenceValue receives a value different from the current
 * Value.
 */
using System;

namespace JaldaLin
{
  public class CacheEntry<T> where T : IComparable
  {
    private readonly int _expirationInterval;
    private readonly DateTime _createdAt;
    private readonly T _savedValue;

    private bool _alwaysValid;

    private bool IsExpired => (DateTime.Now - _createdAt).TotalMilliseconds >= _expirationInterval && !_alwaysValid;

    private T ReferenceValue { get; set; }

    public T Value
    {
      get
      {
        if (IsExpired == false)
          return _savedValue;
        else
          return ReferenceValue;
      }
    }

    private CacheEntry(T value, int expirationInterval = 5000, bool alwaysValid = false)
    {
      _savedValue = value;
      _alwaysValid = alwaysValid;
      _expirationInterval = expirationInterval;
      _createdAt = DateTime.Now;
    }

    public void SetReferenceValue(T value)
    {
      ReferenceValue = value;
      if (!value.Equals(Value))
        _alwaysValid = false;
    }
 
    /// <summary>
    /// The implicit conversion gives an expiring entry whose reference value stays default(T) until
    /// SetReferenceValue is called.
    /// </summary>
    public static implicit operator CacheEntry<T>(T value) => new CacheEntry<T>(value);

    public static CacheEntry<T> Create(T referenceValue)
    {
      return new CacheEntry<T>(referenceValue, 5000, true) { ReferenceValue = referenceValue };
    }
  }
}
