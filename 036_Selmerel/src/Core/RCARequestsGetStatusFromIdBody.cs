/*
 * Request body carrying one artifact id; the Range check rejects any value below 1.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

public class RCARequestsGetStatusFromIdBody
{
    [Required(ErrorMessage = "Requested Artifact Id can't be null.")]
    [Range(1, double.MaxValue, ErrorMessage = "Artifact Id can't be negative.")]
    public long RequestedArtifactId { get; set; }
}
