using System.Windows.Media;
using Selmerel.WindowsControls;

namespace Selmerel.Lorlavia
{
	/// <summary>
	/// The splash that a client's own splash derives from: the studio's <see cref="Splash"/>, whose background image
	/// and copyright line the client sets from its settings (WPF images, as ApplicationDifferentiatorSettings holds them).
	/// </summary>
	public class SplashScreen : Splash
	{
		private ImageSource _BackgroundImage;

		public new ImageSource BackgroundImage
		{
			get { return _BackgroundImage; }
			set
			{
				_BackgroundImage = value;
				base.BackgroundImage = WinFormsIconManager.ToImage(value);
			}
		}

		public string CopyrightText
		{
			get { return labelCopyright.Text; }
			set { labelCopyright.Text = value; }
		}
	}
}
