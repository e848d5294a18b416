/*
 * Plain data holder pairing a context name with an API name.
 */
namespace Selmerel.IDE.BaseWPF
{
    public class CpContextJson
    {
        public CpContextJson()
        {
        }

        public string ContextName { get; set; }
        
        public string ApiName { get; set; }
    }
}
