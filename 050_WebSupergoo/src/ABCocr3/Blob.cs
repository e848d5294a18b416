using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;

namespace WebSupergoo.ABCocr3
{
	/// <summary>
	/// An object encapsulating a small part of a word such as a character.
	/// </summary>
	[Category("Component")]
	[Description("An object encapsulating a small part of a word such as a character.")]
	[DebuggerDisplay("Text = {Text}")]

	public class Blob
	{
		[DebuggerBrowsable (DebuggerBrowsableState.Never)] internal double ConfidencePercentage;
		[DebuggerBrowsable (DebuggerBrowsableState.Never)] internal string TextInternal;
		[Category("Settings")]
		[Description("The bounds of the chunk.")]
		public readonly Rectangle Bounds;


		internal Blob(String match, int top, double scale)
		{
			// When the separator is absent the index becomes 0, so the text is empty and the whole
			// match is parsed as coordinates.
			int index = match.IndexOf (Obfuscator.S(146977632));
			if (index < 0) index = 0;
			TextInternal = match.Substring (0, index);
			String sub2 = match.Substring (index);
			sub2 = sub2.Trim();
			String[] split2 = sub2.Split (new char[] {' '});
			// Field 0 after the separator is skipped; fields 1 to 4 are x, y, width and height in
			// engine units, divided by scale to give image units. Fewer than five fields throws.
			int x = (int)(Convert.ToDouble (split2[1]) / scale);
			int y = (int)(Convert.ToDouble (split2[2]) / scale);
			int w = (int)(Convert.ToDouble (split2[3]) / scale);
			int h = (int)(Convert.ToDouble (split2[4]) / scale);
			// The engine measures y upward from the bottom, so it is flipped against the scaled
			// top. For example, top 1000, scale 2, y 100 and h 50 give 500 - 100 - 50 = 350.
			Bounds = new Rectangle (
				x, 
				(int)(top / scale) - y - h, 
				w,
				h
				);
		}

		/// <summary>
		/// The text of the chunk.
		/// </summary>
		[Category("Settings")]
		[Description("The text of the chunk.")]
		public String Text
		{
			get { return TextInternal;  }
		}

		/// <summary>
		/// The confidence of the match as a percentage.
		/// </summary>
		[Category("Settings")]
		[Description("The confidence of the match as a percentage.")]
		internal int Confidence
		{
			get { return (int)ConfidencePercentage; }
		}
	}


}
