namespace JaldaLin
{
    /// <summary>
    /// Program effect values that the processor treats specially. The firmware value of the
    /// run/freeze effect is not in the app (no effect group lists it), so SET_RUN lies outside every
    /// effect value the app uses and the run-step inversion stays unreached until it is known.
    /// </summary>
    public enum SmoothEffect
    {
        SET_RUN = -1
    }
}
