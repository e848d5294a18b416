namespace JaldaLin
{
    /// <summary>
    /// Tapping control value of a target set asked to accept a setting (see
    /// TargetFactory.GetTarget). STANDARD is the control the set-tapping pages send (1); the
    /// transport value is not in the app, so the next one is used.
    /// </summary>
    public enum TARGET_SET
    {
        STANDARD = 1,
        TRANSPORT = 2
    }
}
