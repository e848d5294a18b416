namespace QuaneniaSoftware.Products.Text.Addons.Python {
    /// <summary>Provides string resources for the assembly.</summary>
    public sealed class SR : SRTextBase {
        
        private static volatile SR _instance;
        
        /// <summary>
        /// Private so the only instance is the one the Instance property creates; callers use the
        /// static members.
        /// </summary>
        private SR() {
        }
        
        /// <summary>
        /// Creates the shared instance the first time any static member needs it.
        /// </summary>
        private static SR Instance {
            get {
                if ((_instance == null)) {
				    _instance = new SR();
                }
                return _instance;
            }
        }

        /// <summary>Clears any custom string overrides for the project.</summary>
        public static void ClearCustomStrings() {
            Instance.ClearCustomStringsCore();
        }

        /// <summary>Gets whether a custom string exists with the specified name.</summary>
        /// <param name="name">The name of the resource.</param>
        public static bool ContainsCustomString(string name) {
            return Instance.ContainsCustomStringCore(name);
        }
        
        /// <summary>Gets the custom string with the specified name.</summary>
        /// <param name="name">The name of the resource.</param>
        /// <returns>The localized string if the resource exists; otherwise <see langword="null"/>.</returns>
        public static string GetCustomString(string name) {
            return Instance.GetCustomStringCore(name);
        }
        
        /// <summary>Gets the string resource with the specified name.</summary>
        /// <param name="name">The name of the resource.</param>
        /// <returns>The localized string if the resource exists; otherwise <see langword="null"/>.</returns>
        public static string GetString(string name) {
            // Passing null arguments returns the resource text as stored, with no format
            // substitution.
            return Instance.GetStringCore(name, null);
        }
        
        /// <summary>Gets the string resource with the specified name.</summary>
        /// <param name="name">The name of the resource.</param>
        /// <returns>The localized string if the resource exists; otherwise <see langword="null"/>.</returns>
        public static string GetString(SRName name) {
            // The enum member's name is used as the resource key, so each SRName member must be
            // spelled exactly like its resource entry.
            return SR.GetString(name.ToString());
        }

        /// <summary>Gets the string resource with the specified name and uses the specified arguments to format the string.</summary>
        /// <param name="name">The name of the resource.</param>
        /// <param name="args">An array of objects to write using format.</param>
        /// <returns>The localized string if the resource exists; otherwise <see langword="null"/>.</returns>
        public static string GetString(string name, params object[] args) {
            return Instance.GetStringCore(name, args);
        }
        
        /// <summary>Gets the string resource with the specified name and uses the specified arguments to format the string.</summary>
        /// <param name="name">The name of the resource.</param>
        /// <param name="args">An array of objects to write using format.</param>
        /// <returns>The localized string if the resource exists; otherwise <see langword="null"/>.</returns>
        public static string GetString(SRName name, params object[] args) {
            // Uses the same name-to-key rule as the overload without arguments, then formats the
            // text with the arguments.
            return SR.GetString(name.ToString(), args);
        }
        
        /// <summary>Removes a custom string override with the specified name.</summary>
        /// <param name="name">The name of the resource.</param>
        public static void RemoveCustomString(string name) {
            Instance.RemoveCustomStringCore(name);
        }
        
        /// <summary>Gets the resource manager.</summary>
        /// <value>The resource manager.</value>
        public override System.Resources.ResourceManager ResourceManager {
            get {
                // Points the base lookup at the generated Resources manager, so both classes read
                // the same resource set.
                return Resources.ResourceManager;
            }
        }
        
        /// <summary>Sets a custom string override with the specified name and value.</summary>
        /// <param name="name">The name of the resource.</param>
        /// <param name="value">The custom value.</param>
        public static void SetCustomString(string name, string value) {
            // Stored on the shared instance, so the override applies to every caller of SR until
            // it is removed or cleared.
            Instance.SetCustomStringCore(name, value);
        }
    }
}
