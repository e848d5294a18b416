/*
 * Forwards deletion to the Windows SilentFileDeleter, passing the path unchanged.
 */
using WebSupergoo.TaskGarden.Windows;

namespace WebSupergoo.TaskGarden.EnvironmentSpecific {
	internal static class SilentFileDeleter {	
		public static void Delete(string path) {
			WebSupergoo.TaskGarden.Windows.SilentFileDeleter.Delete(path);
		}
	}
}
