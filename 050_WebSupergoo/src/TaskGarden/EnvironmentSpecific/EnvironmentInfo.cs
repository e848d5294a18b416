/*
 * Holds one shared instance, built by the static constructor, whose OperatingSystem is always
 * Windows; Get returns that instance.
 */
namespace WebSupergoo.TaskGarden.EnvironmentSpecific {
	internal class EnvironmentInfo {		
		public readonly OperatingSystem OperatingSystem;
		private static EnvironmentInfo s_environmentInfo;

		static EnvironmentInfo() {
			s_environmentInfo = new EnvironmentInfo();
		}

		private EnvironmentInfo() {
			this.OperatingSystem = EnvironmentSpecific.OperatingSystem.Windows;
		}

		public static EnvironmentInfo Get() {
			return s_environmentInfo;
		}
	}
}
