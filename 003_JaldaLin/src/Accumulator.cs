/*
 * Reduces a run of values to one: Add notes whether all added values are equal, and Get returns
 * that common value, or the default supplied through the implicit conversion from T once any
 * differ. SetValue lays an override on top that Get returns first.
 */
using System;

namespace JaldaLin
{
  public class Accumulator<T> where T : struct
  {
    private bool _empty;
    private T? _dirtyValue;
    private readonly T _defaultValue;
    public T Value { get; private set; }
    public bool Same { get; private set; }

    private Accumulator(T def)
    {
      _defaultValue = def;
      _empty = true;
      Value = default(T);
    }

    public static implicit operator Accumulator<T>(T def) => new Accumulator<T>(def);

    public void SetValue(T? value)
    {
      if (value.HasValue)
      {
        // An override equal to the common value is cleared, so Get keeps following Add; e.g.
        // Add(3), Add(3), SetValue(3) leaves no override, and once values differ Same stays false
        // for good.
        if (Same && value.Value.Equals(Value))
        {
          _dirtyValue = null;
          return;
        }
      }

      _dirtyValue = value;
    }

    public void Add(T value)
    {
      if (_empty)
      {
        _empty = false;
        Same = true;
        Value = value;
        return;
      }

      if (Same)
      {
        Same = Value.Equals(value);
      }
    }

    public T Get()
    {
      if (_dirtyValue.HasValue)
      {
        return _dirtyValue.Value;
      }

      if (_empty)
      {
        System.Diagnostics.Debugger.Break();
      }

      if (!Same)
        return _defaultValue;
      return Value;
    }
  }
}
