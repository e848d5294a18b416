namespace JaldaLin
{
    /// <summary>
    /// The DMX settings of the lights on the blackout configuration page, each combined across
    /// the lights (Same tells whether they agree) with the received configuration laid on top
    /// through SetValue.
    /// </summary>
    public class BlackoutData
    {
        public Accumulator<int> Address;
        public Accumulator<DmxPixels> Pixels;
        public Accumulator<DmxStrobe> Strobe;
        public Accumulator<DmxTable> Table;
        public Accumulator<DmxFailure> Failure;
        public Accumulator<DmxDimmerCurve> DimmerCurve;
        public Accumulator<DmxAcFailure> AcFailure;
        public Accumulator<int> Runtime;

        public Accumulator<int> PixelCountQuarter;
        public Accumulator<int> PixelCountHalf;
        public Accumulator<int> PixelCountAll;
        public Accumulator<bool> HasXlr;

        public BlackoutData()
        {
            Clear();
        }

        /// <summary>
        /// Empties every value, with the same defaults as MultiLightData: -1 or UNDEFINED, pixel
        /// counts 1, no XLR.
        /// </summary>
        public void Clear()
        {
            Address = -1;
            Pixels = DmxPixels.UNDEFINED;
            Strobe = DmxStrobe.UNDEFINED;
            Table = DmxTable.UNDEFINED;
            Failure = DmxFailure.UNDEFINED;
            DimmerCurve = DmxDimmerCurve.UNDEFINED;
            AcFailure = DmxAcFailure.UNDEFINED;
            Runtime = -1;

            PixelCountQuarter = 1;
            PixelCountHalf = 1;
            PixelCountAll = 1;
            HasXlr = false;
        }
    }
}
