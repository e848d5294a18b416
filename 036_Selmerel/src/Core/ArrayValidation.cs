/*
 * Accepts a value only if it is an int array whose every element is at least 1. An empty array
 * therefore passes, while null or any other type fails.
 */
using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

public class ArrayValidation : ValidationAttribute
{
    public override bool IsValid(object value)
    {
        return value is int[] idsToApprove && Validation(idsToApprove);
    }

    private bool Validation(int[] idsToApprove)
    {
        foreach (int id in idsToApprove)
        {
            if (id is < 1 or > Int32.MaxValue)
            {
                return false;
            }
        }

        return true;
    }
}
