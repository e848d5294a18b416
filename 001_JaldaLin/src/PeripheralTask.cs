namespace JaldaLin
{
    /// <summary>
    /// One queued peripheral operation: its type, the bytes it carries (for Write) and the completion
    /// source that TaskFinished resolves.
    /// </summary>
    public class PeripheralTask
    {
        public PeripheralTask(PeripheralTaskType type, byte[] data, object tcs)
        {
            Type = type;
            Data = data;
            Tcs = tcs;
        }

        public PeripheralTaskType Type { get; }
        public byte[] Data { get; }
        public object Tcs { get; }

        public override string ToString() => $"{nameof(PeripheralTask)}:: Type:{Type}, Data:{Data?.Length}";
    }
}
