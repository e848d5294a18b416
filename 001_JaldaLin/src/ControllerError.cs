namespace JaldaLin
{
    /// <summary>
    /// One failure a transport reported during a connect attempt.
    /// </summary>
    public class ControllerError
    {
        public ControllerErrorType Type { get; }
        public string Description { get; }

        public ControllerError(ControllerErrorType type, string description)
        {
            Type = type;
            Description = description;
        }

        public override string ToString() => string.IsNullOrEmpty(Description) ? $"{Type}" : $"{Type}: {Description}";
    }
}
