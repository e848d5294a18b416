/*
 * Request and response shapes for the data quality rules of a catalog entry: add, edit, delete and
 * terminate requests, expression compilation, the rule read model, validity summaries, polling
 * state and the main page payload. Validation is declared with DataAnnotations attributes, most of
 * them carrying a message that names the missing field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

public class AddDataQualityRule
{
    [Required(ErrorMessage = "Name of the rule must be provided.")]
    public string RuleName { get; set; }

    [Required(ErrorMessage = "Field on which the rule should be applied must be provided.")]
    public string RuleField { get; set; }

    public string Description { get; set; }

    [Required(ErrorMessage = "IsActive field must be provided.")]
    public bool IsActive { get; set; }

    [Required(ErrorMessage = "Expression text must be provided.")]
    public string Expression { get; set; }

    [Required(ErrorMessage = "Catalog ID must be provided.")]
    public long CatalogId { get; set; }

    [Required(ErrorMessage = "Created Date must be provided.")]
    public DateTime CreatedDate { get; set; }
}

public class TerminateDataQualityRule
{
    public int IdOfCatalog { get; set; }
}

public class CompileExpression
{
    [Required(ErrorMessage = "Id parameter is missing from the body.")]
    public long CatalogId { get; set; }

    [Required(ErrorMessage = "Expression parameter is missing from the body.")]
    public string Expression { get; set; }
}

public class FunctionsListForExpressionBox
{
    public string DisplayName;
    public string Category;
    public string Description;
    public string ReturnTypeShortText;
    public string Name;
}

public class FunctionsDataQualityDTO
{
    public IReadOnlyCollection<string> Categories;
    public List<FunctionsListForExpressionBox> Functions;
}

/// <summary>
/// Both members start with values, CatalogId at 0 and Rules as an empty array, so a request built
/// without Rules holds an empty array rather than null.
/// </summary>
public class DeleteDataQualityRule
{
    [Required]
    public long CatalogId { get; set; } = 0;

    [Required]
    public DataQualityRule[] Rules { get; set; } = Array.Empty<DataQualityRule>();
}

/// <summary>
/// Carries the stored rule being replaced as a DataQualityRule and its replacement in the
/// AddDataQualityRule input shape, so the two sides use different property names.
/// </summary>
public class EditDataQualityRule
{
    [Required(ErrorMessage = "Artifact Id is required.")]
    public long CatalogId { get; set; }

    [Required(ErrorMessage = "Previous Rule name is required.")]
    public DataQualityRule PreviousRule { get; set; }

    [Required(ErrorMessage = "The new updated rule is required.")]
    public AddDataQualityRule UpdatedRule { get; set; }
}

public class DataQualityRule
{
    public int Id
    { get; set; }

    //Name of the rule that will be applied to the dataset
    public string Name
    { get; set; }

    //Column where rule is applied
    public string Column
    { get; set; }

    // Description of the rule
    public string Description
    { get; set; }

    //Average calculated per the rule that has been added to the dataset
    public double Validity
    { get; set; }

    //Whether the rule is enabled or disabled
    public bool Status
    { get; set; }

    //Date when the rule was created
    public DateTime CreatedWhen
    { get; set; }

    //User who created the rule
    public string CreatedBy
    { get; set; }

    public string Expression
    { get; set; }
}

/// <summary>
/// Shared summary of OverAllValidity and the number of Checks; OverviewPayloadDTO extends it with
/// the source layout.
/// </summary>
public class DataQualityPayLoad
{
    public double OverAllValidity { get; set; }
    public int Checks { get; set; }
}

public class OverviewPayloadDTO : DataQualityPayLoad
{
    public IEnumerable<FieldsWithGlossaryDTO> LayoutOfSource { get; set; }
}

/// <summary>
/// Status starts as an empty string rather than null, while LastDataQualityRun and
/// AreDataQualityRulesUnStable are nullable and can be left unset.
/// </summary>
public class DataQualityPollingDTO
{
    public string Status { get; set; } = string.Empty;

    public long IdOfCatalog { get; set; }

    public string Error { get; set; }

    public List<DataQualityRule> AllDataQualityRules { get; set; }

    public DateTime? LastDataQualityRun { get; set; }

    public bool? AreDataQualityRulesUnStable { get; set; }
}

public class DataQualityMainPageResponseDTO
{
    public List<DataQualityRule> AllDataQualityRules { get; set; }
    public DateTime? LastDataQualityRun { get; set; }
    public FunctionsDataQualityDTO Functions { get; set; }
    public string[] Layout { get; set; }
}
