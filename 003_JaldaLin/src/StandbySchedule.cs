/*
 * Holds a standby time; Mode reads Active as 1 or 0, and any positive value sets it.
 */
namespace JaldaLin {
	public class StandbySchedule{
		public bool Active { get; set; }
		public int Hour { get; set; }
		public int Minute { get; set; }

		public int Mode {
			get { return Active ? 1 : 0; }
			set { Active = (value > 0); }
		}
	}
}
