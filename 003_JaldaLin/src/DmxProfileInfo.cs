/*
 * Holds one DmxProfile together with its AX, fan, pixels, strobe and table settings and its label.
 */
namespace JaldaLin {
	public class DmxProfileInfo {
		public bool AX;
		public DmxFan Fan;
		public DmxPixels Pixels;
		public DmxStrobe Strobe;
		public DmxTable Table;
		public DmxProfile Profile;
		public string Text { get; set; }
	}
}
