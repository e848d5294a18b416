/*
 * Contract for types that provide a parameterless Fill method.
 */
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace Selmerel.BaseControls;
public interface ISupportsFill
{
    void Fill();
}
