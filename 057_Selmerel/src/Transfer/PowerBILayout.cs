using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents the layout definition of PowerBI files.
    /// </summary>
    /// <remarks>
    /// This class contains all the information needed to write PowerBI files.
    /// </remarks>
    [System.Serializable]
    public class PowerBILayout : RecordLayout
    {
        /// <summary>
        /// Reports the generic record type, not a file type, since this layout derives from
        /// RecordLayout.
        /// </summary>
        public override RecordType RecordType => RecordType.Record;

        public override BaseLayout Clone()
        {
            // Copies through Fill into a fresh instance; the class adds no state of its own.
            PowerBILayout copy = new PowerBILayout();
            copy.Fill(this);
            return copy;
        }

        public override BaseField CreateField()
        {
            return new PowerBILayoutField();
        }

        public override BaseLayout CreateLayout()
        {
            return new PowerBILayout();
        }
    }
}
