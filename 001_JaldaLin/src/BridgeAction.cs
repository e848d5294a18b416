namespace JaldaLin
{
    /// <summary>
    /// Message sent when the user acts on a bridge in a list (tap, menu); handlers read the bridge
    /// and what was done.
    /// </summary>
    public class BridgeAction
    {
        public Bridge Bridge { get; }
        public BridgeActionType Action { get; }

        public BridgeAction(Bridge bridge, BridgeActionType action)
        {
            Bridge = bridge;
            Action = action;
        }

        public override string ToString() => $"Action:{Action}, Bridge:{Bridge}";
    }
}
