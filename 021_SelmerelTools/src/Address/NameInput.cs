/*
 * Carries the caller's name parsing settings into NameComponents; Capitalization defaults to Mixed
 * and GenderConfidencePercentage to 0.
 */
namespace Selmerel.Tools.Address
{
    public class NameInput
    {
        public string Name { get; set; }

        string _Capitalization = "Mixed";

        public string Capitalization { get { return _Capitalization; } set { _Capitalization = value; } }

        public int GenderConfidencePercentage { get; set; }

        public bool CompanyCheck { get; set; }

        public string NameStyle { get; set; }

        public bool CheckForMultipleNames { get; set; }
    }
}
