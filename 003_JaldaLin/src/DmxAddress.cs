/*
 * DMX start address range 1–512, plus two negative marker values that IsValid rejects.
 */
namespace JaldaLin
{
	public static class DmxAddress
	{
		public const int Min = 1;
		public const int Max = 512;

		public const int NOT_SET_2 = -2;
		public const int UNDEFINED_1 = -1;

		public static bool IsValid(int value) => value >= Min && value <= Max;
	}
}
