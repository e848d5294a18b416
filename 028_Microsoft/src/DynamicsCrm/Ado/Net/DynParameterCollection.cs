using Selmerel.Oql.Ado;

namespace DynamicsCrm.Ado.Net
{
    /// <summary>
    /// Exists so commands have a parameter collection of the provider's own type.
    /// </summary>
    public class DynParameterCollection : BaseParameterCollection
    {
    }
}
