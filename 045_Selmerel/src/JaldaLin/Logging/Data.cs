/*
 * Declares an empty logging data class with only a parameterless constructor.
 */
namespace JaldaLin.Logging
{
    public class Data
    {
        public Data()
        {

        }
    }
}
