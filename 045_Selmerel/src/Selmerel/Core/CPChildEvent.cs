/*
 * Handler signature taking the sending CPTopObject and its CPChildEventArgs.
 */
namespace Selmerel.Core
{
	public delegate void CPChildEvent(CPTopObject sender, CPChildEventArgs args);
}
