/*
 * Input for changing a request's expiration date. Range rejects request ids below 1, and the new
 * date is a non-nullable value.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

public class UpdateExpirationDate
{
    [Required(ErrorMessage = "Request Id can't be null.")]
    [Range(1, double.MaxValue, ErrorMessage = "Request Id can't be negative.")]
    public long RequestId { get; set; }

    [Required(ErrorMessage = "Expiration Date can't be null.")]
    public DateTime UpdatedExpirationDate { get; set; }
}
