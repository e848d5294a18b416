using System.Linq;

namespace JaldaLin
{
    /// <summary>
    /// Minimum runtime values (hours on battery) and their labels: -1 is MAX, -2 not set.
    /// </summary>
    public static class Runtime
    {
        public const int NOT_SET = -2;
        public const int MAX = -1;

        public static string GetString(int runtime)
        {
            switch (runtime)
            {
                case NOT_SET:
                    return "--";
                case MAX:
                    return Localization.Current.lights_runtime_max;
                default:
                    return runtime + Localization.Current.lights_runtime_hour;
            }
        }

        /// <summary>
        /// With seamless runtime the lights adjust their output to the hours given, 1 to 20.
        /// </summary>
        public static int[] GetRuntimeValuesSeamless()
        {
            return Enumerable.Range(1, 20).ToArray();
        }

        /// <summary>
        /// Without it, MAX (full output) comes first, then 1 to 20 hours.
        /// </summary>
        public static int[] GetRuntimeValuesOld()
        {
            return new[] { MAX }.Concat(Enumerable.Range(1, 20)).ToArray();
        }
    }
}
