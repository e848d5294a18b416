/*
 * Exposes process-wide brightness values (current master, master for submasters, maximum program
 * brightness) read from a Configuration that Refresh installs. Refresh must run before any read.
 * Otherwise Config breaks into the debugger and returns null, and the property access then throws.
 */
namespace JaldaLin {
    public static class TargetsObserver {

        public class Configuration {

            public double CurrentMaster;
            public double MasterForSubmasters;
            public double MaxProgramBrightness;


            public Configuration() {
                CurrentMaster = 1;
                MasterForSubmasters = 1;
                MaxProgramBrightness = 1f;
            }
        }

        static Configuration _config;

        static Configuration Config {
            get {
                if (_config == null) {
                    System.Diagnostics.Debugger.Break();
                }
                return _config;
            }
        }

        public static double CurrentMaster => Config.CurrentMaster;

        public static double MasterForSubmasters => Config.MasterForSubmasters;

        public static double MaxProgramBrightness => Config.MaxProgramBrightness;

        /// <summary>
        /// Kept apart from Configuration, so Refresh does not change it.
        /// </summary>
        public static float PrefMasterBrightness { get; set; }


        public static void Refresh(Configuration config) {
            // Stores the reference, not a copy, so later changes to the passed object show through
            // the properties.
            _config = config;
        }
    }
}
