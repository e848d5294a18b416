/*
 * Creates job objects as the Windows IJobObject implementation.
 */
using WebSupergoo.TaskGarden.Windows;

namespace WebSupergoo.TaskGarden.EnvironmentSpecific {
	internal static class JobObject {
		public static IJobObject Create() {
			return new WebSupergoo.TaskGarden.Windows.JobObject();
		}
	}
}
