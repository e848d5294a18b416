/*
 * Read-only holder for four battery readings, all set in the constructor. Level is not
 * range-checked, so any int passes through unchanged.
 */
namespace JaldaLin
{
    public class BatteryUpdateData
    {
        public bool IsOnAc { get; }
        public bool IsCharging { get; }
        public int Level { get; }
        public bool Nyx { get; }

        public BatteryUpdateData(bool isOnAC, bool isCharging, int level, bool nyx)
        {
            IsOnAc = isOnAC;
            IsCharging = isCharging;
            Level = level;
            Nyx = nyx;
        }
    }
}
