/*
 * Handler signature taking the sending CPTopObject and its CPReferencedEventArgs.
 */
namespace Selmerel.Core
{
	public delegate void CPReferencedEvent(CPTopObject sender, CPReferencedEventArgs args);
}
