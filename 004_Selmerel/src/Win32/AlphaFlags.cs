using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;


namespace Selmerel.Win32
{
	/// <summary>
	/// Values for the fuAlphaFormat member of the used BLENDFUNCTION structure.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores"),
		SuppressMessage("Microsoft.Naming", "CA1712:DoNotPrefixEnumValuesWithTypeName"),
		SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames")]
	public enum AlphaFlags : byte
	{
		/// <summary>
		/// AC_SRC_OVER is the only blend operation. AC_SRC_ALPHA says the source bitmap has
		/// per-pixel alpha.
		/// </summary>
		AC_SRC_OVER = 0x00,
		AC_SRC_ALPHA = 0x01
	}

}
