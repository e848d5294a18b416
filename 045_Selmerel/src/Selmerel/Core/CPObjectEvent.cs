/*
 * Handler signature taking the sending CPTopObject and its CPObjectEventArgs.
 */
namespace Selmerel.Core
{
	public delegate void CPObjectEvent (CPTopObject sender, CPObjectEventArgs args);
}
