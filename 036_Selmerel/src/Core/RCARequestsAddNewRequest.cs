/*
 * Input for a new access request, checked through data annotations. Required rejects a null or
 * blank owner name, purpose or artifact name, and StringLength caps Purpose at 800 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

public class RCARequestsAddNewRequest
{
    /// <summary>
    /// The range runs from 1 to double.MaxValue on an int, so any positive int passes and every
    /// value below 1 fails, including 0.
    /// </summary>
    [Required(ErrorMessage = "Artifact ID is required.")]
    [Range(1, double.MaxValue, ErrorMessage = "Artifact Id can't be negative.")]
    public int ArtifactId { get; set; }

    [Required(ErrorMessage = "Artifact Owner name is required.")]
    public string ArtifactOwnerName { get; set; }

    [Required(ErrorMessage = "Purpose is required.")]
    [StringLength(800, MinimumLength = 0, ErrorMessage = "Purpose must be less than 800 characters.")]
    public string Purpose { get; set; }

    [Required(ErrorMessage = "Request Date is required.")]
    [DateValidation(ErrorMessage = "Invalid date provided.")]
    public DateTime RequestDate { get; set; }

    [Required(ErrorMessage = "Action is required.")]
    public RCARequestsActions Action { get; set; }

    [Required(ErrorMessage = "Name is required.")]
    public string ArtifactName { get; set; }
}
