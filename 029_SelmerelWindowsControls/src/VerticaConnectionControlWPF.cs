/*
 * Reuses the DB2 connection control as it is, changing only its provider type to Vertica.
 */
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public class VerticaConnectionControlWPF : DB2ConnectionControlWPF
    {
        public VerticaConnectionControlWPF() 
        {
            ProviderType = DataProviderType.Vertica;
        }
    }

}
