using System.Drawing;
using Selmerel.UserInterface;
using Selmerel.UserInterface.WPFWrappers.Helper;

namespace Selmerel.WindowsControls.Properties
{
	/// <summary>
	/// The grid filter and sort images. No image files ship, so each is a blank 16x16 placeholder.
	/// </summary>
	internal static class Resources
	{
		private static Bitmap Blank() => new Bitmap(16, 16);

		internal static Bitmap AddFilter => Blank();
		internal static Bitmap ASC => Blank();
		internal static Bitmap DESC => Blank();
		internal static Bitmap Filter => Blank();
		internal static Bitmap FilterASC => Blank();
		internal static Bitmap FilterDESC => Blank();
		internal static Bitmap FilterMenu => Blank();
		internal static Bitmap ASCbool => Blank();
		internal static Bitmap DESCbool => Blank();
		internal static Bitmap ASCnum => Blank();
		internal static Bitmap DESCnum => Blank();
		internal static Bitmap ASCtxt => Blank();
		internal static Bitmap DESCtxt => Blank();
		internal static Bitmap delete_16x => Blank();
	}
}

namespace Selmerel.WindowsControls
{
	public static class ImageExtensions
	{
		public static SelmerelDynamicImage ToWpfImage(this Image image) => WPFUIHelper.ToWpfImage(image);
	}
}
