/*
 * A Windows Forms button that shows an image looked up by name through WinFormsIconManager, and a
 * second image when it is disabled. Setting Image or DisabledImage resolves the name once and
 * caches the result in _Icon or _DisabledIcon. The EnabledChanged handler hooked in the
 * constructor then swaps base.Image between the two caches each time Enabled flips. The three
 * resource lookups work on their own and read named icons or bitmaps from Common.ResMgr.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Common = Selmerel.Resources.Common;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Summary description for BitmapButton.
	/// </summary>
	public class BitmapButton : System.Windows.Forms.Button
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private readonly System.ComponentModel.Container components;
		/// <summary>
		/// Image for the disabled state, or null if the name was null. EnabledChanged shows it
		/// while the button is disabled.
		/// </summary>
		private Image _DisabledIcon;
		private string _DisabledImage;

		/// <summary>
		/// Image for the enabled state, kept so it can be shown again when Enabled turns back on.
		/// </summary>
		private Image _Icon;
		private string _ImageName;

		public BitmapButton()
		{
			components = new System.ComponentModel.Container();

			this.EnabledChanged += new EventHandler(BitmapButton_EnabledChanged);
		}

		[Description(
             "Name of the image that will be displayed on the face of the control"
             )]
		public string Image
		{
			get { return _ImageName; }
			set
			{
				_ImageName = value;

				//Dont do any of this if in design mode, otherwise the form designer fails miserably.
				if (!DesignMode)
				{
					// A null name clears the image on screen but leaves _Icon as it was. An empty
					// name changes nothing except the stored name.
					if (value != null)
					{
						if (!value.Equals(""))
						{
							try
							{
								_Icon = WinFormsIconManager.GetImage(value);
								// If the lookup finds an image, the image sits at the left and the
								// text at the right. Otherwise the text is centred and no image is
								// shown.
								if (_Icon != null)
								{
									base.Image = _Icon;
									ImageAlign = ContentAlignment.MiddleLeft;
									TextAlign = ContentAlignment.MiddleRight;
								}
								else
								{
									base.Image = null;
									TextAlign = ContentAlignment.MiddleCenter;
								}
							}
							catch (Exception exception)
							{
								throw exception;
							}
						}
					}
					else
					{
						base.Image = null;
					}
				}
			}
		}

		[Description(
             "Name of the image that will be displayed on the face of the control when the button is in disabled state"
             )]
		public string DisabledImage
		{
			get { return _DisabledImage; }
			set
			{
				_DisabledImage = value;

				// Unlike Image, this lookup also runs in design mode. An empty name leaves the
				// previous _DisabledIcon in place.
				if (value != null)
				{
					if (!value.Equals(""))
					{
						_DisabledIcon = WinFormsIconManager.GetImage(value);
					}
				}
				else
				{
					_DisabledIcon = null;
				}
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Returns null when there is no resource manager or the trimmed name is empty. Otherwise
		/// it casts what Common.ResMgr returns to Icon, so a resource of another type throws on the
		/// cast and a null imageName throws on Trim.
		/// </summary>
		public Icon GetResourceImage(string imageName)
		{
			if (Common.ResMgr == null || string.IsNullOrEmpty(imageName.Trim()))
			{
				return null;
			}
			return (Icon) Common.ResMgr.GetObject(imageName);
		}

		/// <summary>
		/// Static version of GetResourceImage, with the same checks and the same cast to Icon.
		/// </summary>
		public static Icon FindResourceImage(string imageName)
		{
			if (Common.ResMgr == null || string.IsNullOrEmpty(imageName.Trim()))
			{
				return null;
			}
			return (Icon) Common.ResMgr.GetObject(imageName);
		}

		/// <summary>
		/// Same checks, but the resource is cast to Bitmap, so the named resource must be a bitmap.
		/// </summary>
		public static Bitmap FindResourceBitmap(string imageName)
		{
			if (Common.ResMgr == null || string.IsNullOrEmpty(imageName.Trim()))
			{
				return null;
			}
			return (Bitmap) Common.ResMgr.GetObject(imageName);
		}

		/// <summary>
		/// Enabled shows _Icon and disabled shows _DisabledIcon. If the matching cache is null, the
		/// button shows no image.
		/// </summary>
		private void BitmapButton_EnabledChanged(object sender, EventArgs e)
		{
			if (Enabled)
			{
				if (_Icon != null)
				{
					var converter = TypeDescriptor.GetConverter(typeof (Icon));

					base.Image = _Icon;
				}
				else
				{
					base.Image = null;
				}
			}
			else
			{
				if (_DisabledIcon != null)
				{
					var converter = TypeDescriptor.GetConverter(typeof (Icon));

					base.Image = _DisabledIcon;
				}
				else
				{
					base.Image = null;
				}
			}
		}
	}
}
