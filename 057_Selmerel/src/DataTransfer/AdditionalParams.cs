/*
 * Holds a string and an integer as a settable parameter pair.
 */
namespace Selmerel.DataTransfer;

public class AdditionalParams
{
    public string Param1 { get; set; }
    public int Param2 { get; set; }
}
