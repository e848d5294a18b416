/*
 * Aggregates a collection one item at a time. Each ProcessNextItem override reads a values array,
 * updates the _Value result held by CollectionFunctionBase, and may set StopLoop once the answer
 * is fixed. Min, Max, FirstIf, LastIf and ItemAt take the item from values[0] and their filter or
 * position from values[1]. Any, All and IndexOf read a single boolean from values[0]. The typed
 * subclasses only set ReturnDataType, so each family shares one algorithm.
 */
using Selmerel.Core;
using System;

namespace Selmerel.RulesEngine
{
  public class MinIf: CollectionFunctionBase
  {
    /// <summary>
    /// Keeps the smallest included item. The first included item seeds _Value, and later items
    /// replace it only when they are non-null, of exactly the same runtime type and strictly
    /// smaller, so ties keep the earlier item. For example, included values 5, 3, 7 give 5, then 3,
    /// and the result stays 3.
    /// </summary>
    public override void ProcessNextItem(int index, object[] values)
    {
      // values[1] must be a boxed bool, since unboxing anything else, including null, throws.
      bool isincluded = (bool)values[1];
      if (!isincluded) return; 
      // A null seed is replaced by the next included item. If nothing is included, _Value is never
      // assigned here.
      if (_Value == null) { _Value = values[0]; return; }
      if (values[0] == null) return; 
      // A boxed int never meets a boxed long here, so items of another runtime type are skipped
      // instead of throwing from CompareTo.
      if (values[0].GetType() == _Value.GetType())
      {
        if (((IComparable)values[0]).CompareTo(_Value) < 0)
        {
          _Value = values[0];
        }
      }
    }
  }

  public class MinDouble : MinIf
  {
    public MinDouble()
    { ReturnDataType = typeof(double); }    
  }
  public class MinTimeSpan: MinIf
  {
    public MinTimeSpan()
    { ReturnDataType = typeof(TimeSpan); }
  }
  public class MinDecimal : MinIf
  {
    public MinDecimal()
    { ReturnDataType = typeof(decimal); }
  }
  public class MinLong : MinIf
  {
    public MinLong()
    { ReturnDataType = typeof(long); }
  }
  public class MinDate : MinIf
  {
    public MinDate()
    { ReturnDataType = typeof(DateTime); }
  }
  public class MinString : MinIf
  {
    public MinString()
    { ReturnDataType = typeof(string); }
  }
  
  public class MaxIf : CollectionFunctionBase
  {
    /// <summary>
    /// Mirrors MinIf with the comparison reversed, so included values 5, 3, 7 give 5, 5, then 7.
    /// Equal items keep the earlier one, and later nulls or items of another runtime type are
    /// skipped.
    /// </summary>
    public override void ProcessNextItem(int index, object[] values)
    {
      bool isincluded = (bool)values[1];
      if (!isincluded) return;
      if (_Value == null) { _Value = values[0]; return; }
      if (values[0] == null) return;
      if (values[0].GetType() == _Value.GetType())
      {
        if (((IComparable)values[0]).CompareTo(_Value) > 0)
        { 
           _Value = values[0];
        }
      }
    }
  }

  public class MaxDouble : MaxIf
  {
    public MaxDouble()
    { ReturnDataType = typeof(double); }
  }

  public class MaxLong : MaxIf
  {
    public MaxLong()
    { ReturnDataType = typeof(long); }
  }

  public class MaxDecimal : MaxIf
  {
    public MaxDecimal()
    { ReturnDataType = typeof(decimal); }
  }

  public class MaxDate : MaxIf
  {
    public MaxDate()
    { ReturnDataType = typeof(DateTime); }
  }
  public class MaxString : MaxIf
  {
    public MaxString()
    { ReturnDataType = typeof(string);  }
  }
  public class MaxTimeSpan : MaxIf
  {
    public MaxTimeSpan()
    { ReturnDataType = typeof(TimeSpan); }
  }

  public class Any : CollectionFunctionBase
  {
    /// <summary>
    /// Starting at false makes an empty collection yield false, and one true item fixes the result.
    /// StopLoop is never set, so later items are still visited.
    /// </summary>
    public Any()
    { _Value = false;  }
    public override void ProcessNextItem(int index, object[] values)
    {
      if ((bool)values[0]) _Value = true;
    }
  }
  public class All : CollectionFunctionBase
  {
    /// <summary>
    /// Starting at true makes an empty collection yield true, and a single false item fixes the
    /// result at false.
    /// </summary>
    public All()
    { _Value = true; }
    public override void ProcessNextItem(int index, object[] values)
    {
      if (!((bool)values[0])) _Value = false;
    }
  }

  public class IndexOf : CollectionFunctionBase
  {
    public IndexOf()
    { _Value = -1; }
    /// <summary>
    /// Records the position of the first item whose values[0] is true, then ignores later calls
    /// through StopLoop. For example, conditions false, true, true give 1, and no true item leaves
    /// -1.
    /// </summary>
    public override void ProcessNextItem(int index, object[] values)
    {
      if (StopLoop) return;
      if ((bool)values[0])
      {
        _Value = index;
        StopLoop = true;
      }
    }
  }

  public class FirstIfBase : CollectionFunctionBase
  {
    public FirstIfBase()
    { _Value = null; }
    /// <summary>
    /// Takes values[0] from the first item whose values[1] is true. StopLoop is checked here too,
    /// so later calls cannot overwrite the result. If nothing matches, the result stays null.
    /// </summary>
    public override void ProcessNextItem(int index, object[] values)
    {
      if ((bool)values[1])
      {
        if (!StopLoop)
        {
          _Value = values[0];
          StopLoop = true;
        }
      }
    }
  }
  public class FirstIfLong: FirstIfBase
  {
    public FirstIfLong()
    { ReturnDataType = typeof(long); }
  }

  public class FirstIfDouble : FirstIfBase
  {
    public FirstIfDouble()
    { ReturnDataType = typeof(double); }
  }
  public class FirstIfDecimal : FirstIfBase
  {
    public FirstIfDecimal()
    { ReturnDataType = typeof(decimal); }
  }

  public class FirstIfDate : FirstIfBase
  {
    public FirstIfDate()
    { ReturnDataType = typeof(DateTime); }
  }
  public class FirstIfTimeSpan : FirstIfBase
  {
    public FirstIfTimeSpan()
    { ReturnDataType = typeof(TimeSpan); }
  }

  public class FirstIfBoolean : FirstIfBase
  {
    public FirstIfBoolean()
    { ReturnDataType = typeof(bool); }
  }

  public class FirstIfString : FirstIfBase
  {
    public FirstIfString()
    { ReturnDataType = typeof(string); }
  }



  public class LastIfBase : CollectionFunctionBase
  {
    public LastIfBase()
    { _Value = null; }
    /// <summary>
    /// Overwrites _Value on every included item, so only a full pass leaves the last one, or null
    /// if none was included.
    /// </summary>
    public override void ProcessNextItem(int index, object[] values)
    {
      if ((bool)values[1])
      {
        _Value = values[0];        
      }
    }
  }
  public class LastIfLong : LastIfBase
  {
    public LastIfLong()
    { ReturnDataType = typeof(long); }
  }

  public class LastIfDouble : LastIfBase
  {
    public LastIfDouble()
    { ReturnDataType = typeof(double); }
  }
  public class LastIfDecimal : LastIfBase
  {
    public LastIfDecimal()
    { ReturnDataType = typeof(decimal); }
  }

  public class LastIfDate : LastIfBase
  {
    public LastIfDate()
    { ReturnDataType = typeof(DateTime); }
  }
  public class LastIfTimeSpan : LastIfBase
  {
    public LastIfTimeSpan()
    { ReturnDataType = typeof(TimeSpan); }
  }

  public class LastIfBoolean : LastIfBase
  {
    public LastIfBoolean()
    { ReturnDataType = typeof(bool); }
  }

  public class LastIfString : LastIfBase
  {
    public LastIfString()
    { ReturnDataType = typeof(string); }
  }


  //ItemAt componets
  public class ItemAtBase : CollectionFunctionBase
  {
    public ItemAtBase()
    { _Value = null; }
    /// <summary>
    /// Picks the item whose index equals values[1], which must be a boxed int because unboxing a
    /// long throws. For example, position 2 over items a, b, c stores c, and an out-of-range
    /// position leaves null.
    /// </summary>
    public override void ProcessNextItem(int index, object[] values)
    {
      int itemAt = (int)values[1];
      if (index == itemAt)
          {
          _Value = values[0];
          StopLoop = true;
          }
      
    }
  }
  public class ItemAtLong : ItemAtBase
  {
    public ItemAtLong()
    { ReturnDataType = typeof(long); }
  }

  public class ItemAtDouble : ItemAtBase
  {
    public ItemAtDouble()
    { ReturnDataType = typeof(double); }
  }

  public class ItemAtDate : ItemAtBase
  {
    public ItemAtDate()
    { ReturnDataType = typeof(DateTime); }
  }
  public class ItemAtBoolean : ItemAtBase
  {
    public ItemAtBoolean()
    { ReturnDataType = typeof(bool); }
  }

  public class ItemAtString : ItemAtBase
  {
    public ItemAtString()
    { ReturnDataType = typeof(string); }
  }
  public class ItemAtTimeSpan : ItemAtBase
  {
    public ItemAtTimeSpan()
    { ReturnDataType = typeof(TimeSpan); }
  }

  public class ItemAtDecimal : ItemAtBase
  {
    public ItemAtDecimal()
    { ReturnDataType = typeof(decimal); }
  }

}
