using Selmerel.Localization;

namespace DataContracts.Base
{
    public class NonLocStrings
    {
        public NonLocStrings()
        {
        }
    }
}
