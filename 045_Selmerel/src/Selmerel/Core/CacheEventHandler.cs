/*
 * Generic handler taking an untyped sender and CacheEventArgs typed by key and value.
 */
namespace Selmerel.Core
{
	public delegate void CacheEventHandler <TKey, TValue>(object sender, CacheEventArgs <TKey, TValue> args);
}
