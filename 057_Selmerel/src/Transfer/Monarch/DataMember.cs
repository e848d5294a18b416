/*
 * Describes a data prep workspace as a tree of plain classes for XmlSerializer. A workspace holds
 * load plans, macros, aliases, exports, parameters and summaries. Each load plan carries a list of
 * changes and may nest further load plans, and a simple plan names its dataset through a table
 * reader description. XmlInclude attributes on the abstract bases register the concrete
 * subclasses, so the serializer can write and read them through base-typed members. A provider
 * description can also be serialized on its own and can embed a project and model definition in
 * its own XML namespace.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Selmerel.Transfer.Monarch;

/// <summary>
/// XmlInclude lets a Definition-typed member hold a DataPrepWorkspace; a derived type not listed
/// here cannot be serialized through the base.
/// </summary>
[XmlInclude(typeof(DataPrepWorkspace))]
public class Definition
{
}

public class DataPrepWorkspace : Definition
{
    public List<LoadPlan> LoadPlans { get; set; }

    public List<TextMacro> TextMacros { get; set; }

    public List<PasswordAlias> PasswordAliases { get; set; }

    public List<string> PasswordProtectedHosts { get; set; }

    public List<CustomChangeList> CustomChangeLists { get; set; }

    public ConversionOptions ConversionOptions { get; set; }

    public ColumnFormatOptions ColumnFormatOptions { get; set; }

    public List<ExportJob> NamedExports { get; set; }

    public List<RuntimeParameter> RuntimeParameters { get; set; }

    public List<NamedSummary> NamedSummaries { get; set; }

    public string Description { get; set; }

    public string LoadPlanSortMode { get; set; }
}

/// <summary>
/// Only the three listed subclasses can appear where a LoadPlan is expected, so a new subclass
/// needs its own XmlInclude here.
/// </summary>
[XmlInclude(typeof(SimpleLoadPlan))]
[XmlInclude(typeof(JoinLoadPlan))]
[XmlInclude(typeof(UnionLoadPlan))]
public abstract class LoadPlan
{
    /// <summary>
    /// Each child plan is written as a LoadPlan element that carries its concrete type, so simple,
    /// join and union plans can nest to any depth.
    /// </summary>
    [XmlElement(typeof(LoadPlan))]
    public virtual LoadPlan[] SubLoadPlans { get; set; }

    /// <summary>
    /// Starts as an empty list, so callers can add to it without a null check; only derived classes
    /// can replace the list.
    /// </summary>
    public List<Change> Changes { get; protected set; } = new List<Change>();

    public string Id { get; set; }

    public string Name { get; set; }

    public TimeIntervalDefinitions IntervalDefinitions { get; set; }

    public ColumnFormatOptions ColumnFormatOptions { get; set; }

    public bool IsPinned { get; set; }

    public string PinnedId { get; set; }

    public string Description { get; set; }

    public string CurrentSummaryId { get; set; }

    public SummaryStateDefinition CurrentSummaryState { get; set; }
}

public class SummaryStateDefinition
{
    public int Drill { get; set; }

    public bool ShowItems { get; set; }

    public int HeaderLines { get; set; }

    public int DataLines { get; set; }

    public int ActiveMeasureIndex { get; set; }

    public string ShowAcrossMeasures { get; set; }
}

public class TimeIntervalDefinitions
{
}

public abstract class Change
{
    /// <summary>
    /// Unknown is the first member and so has the value 0, which is what an unset PrepChangeType
    /// holds.
    /// </summary>
    public enum PrepChangeType
    {
        Unknown,
        RenameColumn,
        DeleteColumn,
        DuplicateColumn,
        ChangeColumnClass,
        ChangeToUppercase,
        ChangeToLowercase,
        ChangeToCapitalCase,
        TrimLeadingAndTrailingSpaces,
        CollapseConsecutiveSpaces,
        StripCharacters,
        ComputeAbsoluteValue,
        ComputeCeiling,
        ComputeFloor,
        ComputeInt,
        ComputeRound,
        ExtractSubstring,
        MiddleSubstring,
        LeftSubstring,
        RightSubstring,
        ReplaceSubstring,
        StuffSubstring,
        ConvertTextToSeconds,
        ConvertSecondsToText,
        ConvertDateToJulian,
        ConvertJulianToDate,
        SplitDate,
        SplitDateIso,
        SplitDateFiscal,
        SplitTextBySeparatorFromLeft,
        SplitTextBySeparatorFromRight,
        SplitName,
        SplitPostalLine,
        MergeTextColumns,
        ReplaceNullValues,
        MoveColumns,
        DittoValues,
        CalculateNumericValue,
        FormatColumn,
        MakeValueColumn,
        ReplaceBlankValues,
        SetActiveFilter,
        ChangeColumnPositions,
        MonarchCalculatedField,
        SplitAddress,
        RemoveNonAlphaNumeric,
        RemoveNumeric,
        LookupValue,
        HideOrUnhideColumn,
        RedactColumn,
        RuntimeParameterColumn,
        RemoveAlpha
    }

    /// <summary>
    /// Each concrete change computes its kind in the subclass rather than storing it in a settable
    /// property.
    /// </summary>
    public abstract PrepChangeType ChangeType { get; }

    public string GroupId { get; set; }

    public string GroupColor { get; set; }

    public string GroupName { get; set; }

    public abstract string Description { get; }

    public abstract string ShortDescription { get; }

    public string Comment { get; set; }

    public bool Imported { get; set; }

    /// <summary>
    /// Defaults to false; a change type must override this to become editable.
    /// </summary>
    public virtual bool IsEditable => false;
}

public class SimpleLoadPlan : LoadPlan
{
    /// <summary>
    /// Overrides the base property only so that a simple plan starts with an empty array instead of
    /// null.
    /// </summary>
    [XmlElement(typeof(LoadPlan))]
    public override LoadPlan[] SubLoadPlans { get; set; } = Array.Empty<LoadPlan>();

    public DatasetDescription DatasetDescription { get; set; }
}

public class DatasetDescription
{
    /// <summary>
    /// IsRequired applies when this type goes through data contract serialization.
    /// </summary>
    [DataMember(IsRequired = true)]
    public TableReaderDescription ReaderDescription { get; set; }

    public bool SelectAllColumns { get; set; }

    public List<string> SelectedColumns { get; set; }

    public FilterDescription Filter { get; set; }
}

public abstract class FilterDescription
{
    public string Name { get; set; }
}

[XmlInclude(typeof(ReportDiscoveryTableReaderDescription))]
public abstract class TableReaderDescription
{
    public string Name { get; set; }

    public string Description { get; set; }

    public string TableName { get; set; }
}

public class ReportDiscoveryTableReaderDescription : TableReaderDescription
{
    public List<TableMetadataColumnDescription> MetadataColumns { get; set; }
}

/// <summary>
/// XmlRoot fixes the root element name when a provider description is serialized on its own.
/// </summary>
[XmlRoot("TableProviderDescription")]
[XmlInclude(typeof(ReportDiscoveryTableProviderDescription))]
public abstract class TableProviderDescription
{
    public string Description { get; set; }

    public string Name { get; set; }

    public string ProviderType { get; set; }

    public string ProviderCategory { get; set; }
}

public class ReportDiscoveryTableProviderDescription : TableProviderDescription
{
    /// <summary>
    /// Defaults to the empty string, so an unset path is written as an empty element rather than
    /// left out.
    /// </summary>
    public string FilePath { get; set; } = "";

    /// <summary>
    /// Project and Model are written in a different XML namespace from the rest of the description,
    /// so a reader must match that namespace to find them.
    /// </summary>
    [XmlElement(Namespace = "http://schemas.datawatch.com/2015/04/ReportDiscovery/Definitions")]
    public ProjectDefinition Project { get; set; }

    [XmlElement(Namespace = "http://schemas.datawatch.com/2015/04/ReportDiscovery/Definitions", ElementName = "Model", Type = typeof(ModelDefinition))]
    public ModelDefinition Model { get; set; }

    public string ConvertedFrom { get; set; }
}
