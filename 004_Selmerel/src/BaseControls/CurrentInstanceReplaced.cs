/*
 * Delegate for handlers given a sender and the replacing newInstance object.
 */
namespace Selmerel.BaseControls
{
    public delegate void CurrentInstanceReplaced(object sender, object newInstance);
}
