/*
 * Handler signature taking the sending CPTopObject and its CPElementEventArgs.
 */
namespace Selmerel.Core
{
    public delegate void CPElementEvent(CPTopObject sender, CPElementEventArgs args);
}
