namespace JaldaLin {
    /// <summary>
    /// Tile label for a program's function.
    /// </summary>
    public static class ProgramExtensions {
        public static string GetFunctionName(this IProgram program) {
            switch (program.FunctionType) {
                case ProgramFunction.Blackout:
                    return Localization.Current.program_tile_blackout;
                case ProgramFunction.TapSync:
                    // The tap-sync label carries the current BPM on a second line. Other
                    // functions give an empty label.
                    return Localization.Current.program_tile_tapsync + "\n" + TapSyncHelper.GetBPM();

                case ProgramFunction.StrobeFlash:
                    return Localization.Current.program_tile_strobeflash;
                default:
                    return string.Empty;
            }
        }
    }
}
