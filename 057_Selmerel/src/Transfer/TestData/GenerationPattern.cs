/*
 * Describes how test values are produced for a field: from a regular expression, from a list file,
 * or computed for a given data type. Each class fixes its PatternType and, for computed patterns,
 * a DataType, and adds settings such as range, increment or seed. The classes only hold settings
 * and generate nothing themselves.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.TestData;

public class GenerationPatternRegex : GenerationPatternBase
{
    public override GenerationPatternType PatternType => GenerationPatternType.Regex;

    public string RegexText { get; set; }
}

public class GenerationPatternList : GenerationPatternBase
{
    public override GenerationPatternType PatternType => GenerationPatternType.List;

    public string ListFilePath { get; set; }
}

/// <summary>
/// Every computed pattern reports PatternType.Computed, so subclasses are told apart by DataType.
/// </summary>
public abstract class GenerationPatternComputedBase : GenerationPatternBase
{
    public override GenerationPatternType PatternType => GenerationPatternType.Computed;

    public abstract DataType DataType { get; }
}

public class GenerationPatternIntegerBase : GenerationPatternComputedBase
{
    public override DataType DataType => DataType.Integer;

    /// <summary>
    /// Steps by 1 unless changed; Sequential starts false and RandomSeed starts at 0.
    /// </summary>
    public int Increment { get; set; } = 1;
    public bool Sequential { get; set; }

    public double RandomSeed { get; set; }
}

public class GenerationPatternInt32 : GenerationPatternIntegerBase
{
    public override DataType DataType => DataType.Integer;

    /// <summary>
    /// Defaults cover the whole int range, -2147483648 to 2147483647; the Int64 and Int16 classes
    /// do the same for their own types.
    /// </summary>
    public int MinValue { get; set; } = Int32.MinValue;
    public int MaxValue { get; set; } = Int32.MaxValue;
}

public class GenerationPatternInt64 : GenerationPatternIntegerBase
{
    public override DataType DataType => DataType.Integer;

    public long MinValue { get; set; } = Int64.MinValue;
    public long MaxValue { get; set; } = Int64.MaxValue;
}

public class GenerationPatternInt16 : GenerationPatternIntegerBase
{
    public override DataType DataType => DataType.Integer;

    public short MinValue { get; set; } = Int16.MinValue;
    public short MaxValue { get; set; } = Int16.MaxValue;
}

public class GenerationPatternBoolean : GenerationPatternComputedBase
{
    public override DataType DataType => DataType.Boolean;

    /// <summary>
    /// Random unless another mode is assigned.
    /// </summary>
    public BooleanGenerationType GenerationType { get; set; } = BooleanGenerationType.Random;
    
    public enum BooleanGenerationType
    {
        Random,
        AlwaysTrue,
        AlwaysFalse,
        Alternate
    }
}

/// <summary>
/// Reports DataType.Date and adds no settings of its own.
/// </summary>
public class GenerationPatternDateTime : GenerationPatternComputedBase
{
    public override DataType DataType => DataType.Date;
}

public class GenerationPatternRealBase : GenerationPatternComputedBase
{
    public override DataType DataType => DataType.Real;
}

/// <summary>
/// Double and Single add nothing and report DataType.Real from the base; only the decimal subclass
/// overrides it, to DataType.Decimal.
/// </summary>
public class GenerationPatternRealDouble : GenerationPatternRealBase
{
    
}

public class GenerationPatternRealSingle : GenerationPatternRealBase
{
    
}

public class GenerationPatternRealDecimal : GenerationPatternRealBase
{
    public override DataType DataType => DataType.Decimal;
}
