/*
 * One lookup entry that maps an input value to an output value.
 */
namespace Selmerel.DataContracts;

public class LookupMapping
{
    public string InputValue { get; set; }
    public string OutputValue { get; set; }
}
