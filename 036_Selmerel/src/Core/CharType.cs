/*
 * Character kinds; Both, 3, equals Unicode (1) OR Ansi (2).
 */
namespace Selmerel.Core
{
	public enum CharType
	{
		None = 0,
		Unicode = 1,
		Ansi = 2,
		Both = 3
	}
}
