/*
 * Holds small shared definition types: an abstract base with a Guid identifier, an abstract column
 * description, simple option, macro and password holders, and join and union load plans that
 * expose their child plans through SubLoadPlans.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer.Monarch;

/// <summary>
/// Its constructor is protected, so only derived types create instances; DefinitionId starts as
/// Guid.Empty until assigned.
/// </summary>
public abstract class DefinitionBase
{
    public Guid DefinitionId { get; set; }

    protected DefinitionBase() { }
}

public abstract class MetadataDefinitionBase: DefinitionBase
{
    protected MetadataDefinitionBase() { }
}

public abstract class TableMetadataColumnDescription
{
    public abstract ColumnClasses ColumnClass { get; }

    /// <summary>
    /// Key can only be assigned by derived classes, while Name and Description are open to any
    /// caller; ColumnClass must be supplied by each concrete subclass.
    /// </summary>
    public string Key { get; protected set; }

    public string Name { get; set; }

    public string Description { get; set; }

    protected TableMetadataColumnDescription()
    {
    }
}

public class TextMacro
{
    public string MacroName { get; set; }

    public string Replacement { get; set; }
}

public class PasswordAlias
{
    public bool HasPassword { get; set; }

    public string Alias { get; set; }

    public string Password { get; set; }
}

public class CustomChangeList 
{
    public string Id { get; set; }
        
    public string Name { get; set; }
        
    public List<Change> Changes { get; set; }
}

public class ConversionOptions
{
    public string DatePattern { get; set; }

    public string DateTimeExtractionPattern { get; set; }

    public string DecimalSeparator { get; set; }

    public int FirstYearOfCentury { get; set; }

    public int Locale { get; set; }
}

public class ColumnFormatOptions
{
    public string DefaultDateTimeColumnFormat { get; set; }
        
    public string DefaultNumericColumnFormat { get; set; }
}

public class ExportJob
{
    public string ExportId { get; set; }
        
    public string LoadPlanId { get; set; }
        
    public string Description { get; set; }
}

public class RuntimeParameter
{
    public string Name { get; set; }

    public ColumnClasses ColumnClass { get; set; }
}

public class NamedSummary
{  
    public string Name { get; set; }

    public SummaryDefinition SummaryDefinition { get; set; }
}

public class SummaryDefinition
{
}

public class JoinLoadPlan : LoadPlan
{
    public JoinInfo JoinInfo { get; set; }

    public LoadPlan LeftPlan { get; set; }

    public LoadPlan RightPlan { get; set; }
        
    /// <summary>
    /// Builds a new two-element array on every read, left first then right; an unset side appears
    /// as a null entry.
    /// </summary>
    public override LoadPlan[] SubLoadPlans => new [] { LeftPlan, RightPlan };
}

public class JoinInfo
{
    public JoinType JoinType { get; set; }

    /// <summary>
    /// The attribute records true as the default for tools that read it but does not assign the
    /// property, so a new JoinInfo starts with false.
    /// </summary>
    [System.ComponentModel.DefaultValue(true)]
    public bool GetAllLeftColumns { get; set; }

    public List<string> DesiredLeftColumns { get; set; }

    [System.ComponentModel.DefaultValue(true)]
    public bool GetAllRightColumns { get; set; }

    public List<string> DesiredRightColumns { get; set; }

    public List<JoinKeyPair> JoinKeyPairs { get; set; }

    public ConversionOptions ConversionOptions { get; set; }
}

public class JoinKeyPair
{
    public string LeftColumnName { get; set; }

    public string RightColumnName { get; set; }
}

public class UnionLoadPlan : LoadPlan
{
    public LoadPlan[] UnionLoadPlans { get; set; }

    public UnionInfo UnionInfo { get; set; }

    /// <summary>
    /// Returns the stored array itself, so it is null while UnionLoadPlans is unset and element
    /// changes made through it show in UnionLoadPlans.
    /// </summary>
    public override LoadPlan[] SubLoadPlans => UnionLoadPlans;
}

public class UnionInfo
{
    public List<UnionOutputColumn> OutputColumns { get; set; }

    public ConversionOptions ConversionOptions { get; set; }

    public bool UseLegacyMapping { get; set; }
}

public abstract class UnionOutputColumn
{
    public string Name { get; set; }

    public ColumnClasses Type { get; set; }
}
