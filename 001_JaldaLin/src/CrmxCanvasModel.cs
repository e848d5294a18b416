/*
 * Holds the coexistence map: 79 one-MHz channels and 14 overlapping Wi-Fi channels, each with a
 * Blocked flag. It also offers lookups from a frequency to a channel, and pushes a Wi-Fi channel's
 * flag onto the channels it covers.
 */
namespace JaldaLin;

public class CrmxCanvasModel
{
    public List<BlockedChannel> BlockedChannels;
    public List<WifiChannel> WifiChannels;

    public CrmxCanvasModel()
    {
        BlockedChannels = [];
        // Yields 79 channels in ascending Freq: i = 0 is Number 2 at 2402, and i = 78 is Number 80
        // at 2480.
        for (var i = 0; i <= 78; i++)
        {
            BlockedChannel bl = new()
            {
                Number = i + 2,
                Freq = i + 2402
            };
            BlockedChannels.Add(bl);
        }

        // In every entry Low is F0 - 11 and High is F0 + 11.
        WifiChannels =
        [
            new WifiChannel(1, 2412, 2401, 2423),
            new WifiChannel(2, 2417, 2406, 2428),
            new WifiChannel(3, 2422, 2411, 2433),
            new WifiChannel(4, 2427, 2416, 2438),
            new WifiChannel(5, 2432, 2421, 2443),
            new WifiChannel(6, 2437, 2426, 2448),
            new WifiChannel(7, 2442, 2431, 2453),
            new WifiChannel(8, 2447, 2436, 2458),
            new WifiChannel(9, 2452, 2441, 2463),
            new WifiChannel(10, 2457, 2446, 2468),
            new WifiChannel(11, 2462, 2451, 2473),
            new WifiChannel(12, 2467, 2456, 2478),
            new WifiChannel(13, 2472, 2461, 2483),
            new WifiChannel(14, 2484, 2473, 2495)
        ];
    }

    public BlockedChannel FindBlockedChannel(int freq)
    {
        // Returns the first channel at or above freq, so 2400 gives Number 2 and anything above
        // 2480 gives null.
        return BlockedChannels.FirstOrDefault(c => c.Freq >= freq);
    }

    public WifiChannel FindWifiChannel(int freq)
    {
        // Returns the last channel whose Low is below freq: 2430 gives channel 6, since channel 7
        // starts at 2431.
        return WifiChannels.LastOrDefault(c => c.Low < freq);
    }

    public WifiChannel FindWifiChannelFromF0(int f0)
    {
        // The nearest centre wins; OrderBy is stable, so 2478, which is 6 from both 13 and 14,
        // picks 13.
        return WifiChannels.OrderBy(c => Math.Abs(c.F0 - f0)).FirstOrDefault();
    }

    public List<BlockedChannel> FindChannelsByWifiChannel(WifiChannel wifi)
    {
        // Uses the half-open range [Low, High): channel 1 yields 2402..2422 (21 channels), and
        // channel 14 only 2473..2480.
        return BlockedChannels.Where(c => c.Freq >= wifi.Low && c.Freq < wifi.High).ToList();
    }

    public void UpdateBlockedChannels(WifiChannel wifi)
    {
        // Banned channels keep their own Blocked flag.
        foreach (var channel in FindChannelsByWifiChannel(wifi).Where(ch => !ch.Banned))
        {
            channel.Blocked = wifi.Blocked;
        }
    }

    public class BlockedChannel
    {
        public bool Banned;
        public bool Blocked;
        public int Freq;
        public int Number;
    }

    public class WifiChannel
    {
        public bool Blocked;
        public int F0;
        public int High;
        public int Index;
        public int Low;

        public WifiChannel(int index, int f0, int low, int high)
        {
            Index = index;
            F0 = f0;
            Low = low;
            High = high;
        }
    }
}
