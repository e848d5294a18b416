/*
 * Holds a fixed set of simulated lights and turns them into the 65-byte ack frames the server
 * returns for the data-received command. The constructor fills a dictionary keyed by uuid with 20
 * lights in ten batches. Each light carries a SimAck flag marking it as still owing acks. GetAcks
 * drains up to four flagged lights per poll, producing three frames for each. When none are left
 * it flags them all again, so repeated polls cycle through the whole set.
 */
using System.Diagnostics;
using System.Text;

namespace JaldaLin;

/// <summary>
/// One simulated light; the public fields feed the ack builders directly.
/// </summary>
public class SimLight
{
    public uint Uuid;
    public int ProdId;
    public int HwRev;
    public string Name;
    public int BatteryLevel;
    public byte[] FirmwareVersion;
    public intext_batt_type_e ExtBatteryType;
    public intext_batt_mode_e ExtBatteryMode;
    public fan_ctrl_mode_e FanCtrlMode;
    /// <summary>
    /// True while this light still owes acks in the current GetAcks round; it starts false.
    /// </summary>
    public bool SimAck;

    public SimLight(uint uuid, int prodId, int hwRev, byte[] firmwareVersion,
        intext_batt_type_e extBatteryType = intext_batt_type_e.UNDEFINED, 
            intext_batt_mode_e extBatteryMode = intext_batt_mode_e.UNDEFINED, 
            fan_ctrl_mode_e fanCtrlMode = fan_ctrl_mode_e.UNDEFINED)
    {
        Uuid = uuid;
        ProdId = prodId;
        HwRev = hwRev;
        FirmwareVersion = firmwareVersion;

        ExtBatteryMode = extBatteryMode;
        ExtBatteryType = extBatteryType;
        FanCtrlMode = fanCtrlMode;
    }

    /// <summary>
    /// Uses sequence number 1, RSSI value 1000 and an Environment.TickCount timestamp. ProdId,
    /// HwRev and BatteryLevel are cast to byte, so only their low 8 bits are kept.
    /// </summary>
    public static byte[] CreateAck_001(SimLight light)
    {
        var ack001 = new ack_001_general_info_t
        {
            type = (byte)sch_ack_type.LSPROTO_ACK_GENERAL_INFO,
            prod_id = (byte)light.ProdId,
            hw_rev = (byte)light.HwRev,
            serial_number = light.Uuid,
            battery_percent = (byte)light.BatteryLevel,
            firmware_version = light.FirmwareVersion,
            // Bit 16 is the powered-on flag that AckParser reads; name and battery level always
            // come with this version's acks, so they have no flag bits.
            flags = 1u << 16
        };

        return CreateAckResponse(Environment.TickCount, light.Uuid, 1, 1000, ack001);
    }

    public static byte[] CreateAck_002(SimLight light)
    {
        // Encodes the name with code page 850 and copies it into a fixed 45-byte field, leaving
        // the rest zero. A name longer than 45 bytes makes Array.Copy throw ArgumentException.
        var n = Encoding.GetEncoding(850).GetBytes(light.Name);
        var ack002 = new ack_002_light_name_t
        {
            type = (byte)sch_ack_type.LSPROTO_ACK_LIGHT_NAME,
            name = new byte[45]
        };

        Array.Copy(n, ack002.name, n.Length);
        
        return CreateAckResponse(Environment.TickCount, light.Uuid,1, 1000, ack002);
    }

    public static byte[] CreateAck_014(SimLight light)
    {
        var ack014 = new ack_014_more_info_t
        {
            type = (byte)sch_ack_type.LSPROTO_ACK_MORE_INFO,
            ext_batt_status = light.ExtBatteryType,
            intext_batt_mode = light.ExtBatteryMode,
            fan_mode = light.FanCtrlMode,
        };


        return CreateAckResponse(Environment.TickCount, light.Uuid,1, 1000, ack014);
    }

    /// <summary>
    /// Uses BitConverter, so multi-byte fields follow the machine's byte order. The int timestamp
    /// from the ack builders widens to long and fills all 8 bytes.
    /// </summary>
    public static byte[] CreateAckResponse<T>(long timestamp, uint uuid, int sequenceNumber, uint rssi, T ack)
        where T:struct
    {
        // The 4-byte RSSI field at offset 61 ends at byte 64, hence the 65-byte length.
        const int ackLength = 65;
        const int ackBodyOffset = 8;
        const int ackUuidOffset = 56;
        const int ackSeqNumOffset = 60;
        const int ackRssiOffset = 61;
        
        var response = new byte[ackLength];
        
        // First 8 bytes are timestamp
        var bytes = BitConverter.GetBytes(timestamp);
        Array.Copy(bytes, 0, response, 0, bytes.Length);
        
        // Next 48 bytes are ack body (sequential struct of the target ack type)
        bytes = SequentialStructParser.GetBytes(ack);
        Array.Copy(bytes, 0, response, ackBodyOffset, bytes.Length); 
        
        // Offset 56, 4 bytes are uuid
        bytes = BitConverter.GetBytes(uuid);
        Array.Copy(bytes, 0, response, ackUuidOffset, bytes.Length);
        
        // Offset 60, 1 byte is sequence number
        response[ackSeqNumOffset] = (byte)sequenceNumber;
        
        // Offset 61, 4 bytes are "RSSI"
        bytes = BitConverter.GetBytes(rssi);
        Array.Copy(bytes, 0, response, ackRssiOffset, bytes.Length);

        return response;
    }    
}

internal class SimLightsComponent : SimComponent
{
    #region private members and constants

    // key is uuid
    private readonly Dictionary<long, SimLight> _lights;

    private void AddLights()
    {
        uint uuid = 10000;
        var random = new Random();
        for (var i = 0; i < 50; i++)
        {
            var battLevel = random.Next(0, 100);
            var version = i % 2 == 0 ? new byte[] { 4, 5, 5 } : new byte[] { 5, 12, 96 };
            version = i % 3 == 0 ? new byte[] { 4, 5, 7 } : version;

            AddLight(new SimLight(++uuid, 27, 2, version)
            {
                Name = $"AX3_{uuid}_{i}",
                BatteryLevel = battLevel
            });

            AddLight(new SimLight(++uuid, 38, 1, version)
            {
                Name = $"TITAN_{uuid}_{i}",
                BatteryLevel = battLevel
            });

            AddLight(new SimLight(++uuid, 46, 3, version)
            {
                Name = $"NYX_{i}",
                BatteryLevel = battLevel
            });
        }
    }

    /// <summary>
    /// Numbering starts at 10000 plus the current count, so while earlier lights hold 10001 upward
    /// without gaps, the new uuids do not collide. Every light in the batch gets the same random
    /// battery level and the name "0".
    /// </summary>
    private void AddFreeLights(int prodId, int hwRev, byte[] version, int count)
    {
        uint uuid = (uint)(10000 + _lights.Count);
        var battLevel = new Random().Next(0, 100);
        for (var i = 0; i < count; i++)
        {
            // Even indexes get battery_4V5, odd multiples of three get battery_8V8 and the rest
            // get battery_11V4; e.g. i = 0, 1, 2, 3 gives 4V5, 11V4, 4V5, 8V8.
            var extBatt = i % 2 == 0 ? intext_batt_type_e.battery_4V5 :
                i % 3 == 0 ? intext_batt_type_e.battery_8V8 : intext_batt_type_e.battery_11V4;

            AddLight(new SimLight(++uuid, prodId, hwRev, version)
            {
                Name = $"0",
                BatteryLevel = battLevel,
                ExtBatteryType = extBatt
            });
        }
    }

    private void AddNumberedLights(int prodId, int hwRev, byte[] version, int count)
    {
        uint uuid = (uint)(10000 + _lights.Count);
        var battLevel = new Random().Next(0, 100);
        for (var i = 0; i < count; i++)
        {
            var extBatt = i % 2 == 0 ? intext_batt_type_e.battery_4V5 :
                i % 3 == 0 ? intext_batt_type_e.battery_8V8 : intext_batt_type_e.battery_11V4;

            AddLight(new SimLight(++uuid, prodId, hwRev, version)
            {
                Name = $"{_lights.Count}",
                BatteryLevel = battLevel,
                ExtBatteryType = extBatt
            });
        }
    }

    private void AddLights(string name, int prodId, int hwRev, byte[] version, int count)
    {
        // Same numbering and battery scheme as AddFreeLights, with names built from name, uuid and
        // loop index.
        uint uuid = (uint)(10000 + _lights.Count);
        var battLevel = new Random().Next(0, 100);
        for (var i = 0; i < count; i++)
        {
            var extBatt = i % 2 == 0 ? intext_batt_type_e.battery_4V5 :
                            i % 3 == 0 ? intext_batt_type_e.battery_8V8 : intext_batt_type_e.battery_11V4;

            AddLight(new SimLight(++uuid, prodId, hwRev, version)
            {
                Name = $"{name}_{uuid}_{i}",
                BatteryLevel = battLevel,
                ExtBatteryType = extBatt
            });
        }
    }

    private void AddLight(SimLight light)
    {
        // A duplicate uuid breaks into the debugger and the light is skipped, since Dictionary.Add
        // would throw on it.
        if (_lights.ContainsKey(light.Uuid))
        {
            Debugger.Break();
            return;
        }
        
        _lights.Add(light.Uuid, light);
    }

    /// <summary>
    /// Re-flags every light so the next GetAcks call begins a new round.
    /// </summary>
    private void OnConnect()
    {
        foreach (var l in _lights.Values)
        {
            l.SimAck = true;
        }
    }
    
    #endregion

    #region public SimLightsComponent

    public SimLightsComponent()
    {
        _lights = new Dictionary<long, SimLight>();
        
        // Ten batches of two give 20 lights with uuids 10001 to 10020.
        AddNumberedLights(56, 3, new byte[] { 5, 14, 96 }, 2);
        AddLights(ProductName.LEO_FRESNEL, 43, 1, new byte[] { 5, 12, 96 }, 2);
        AddLights(ProductName.PLUTO_FRESNEL, 50, 2, new byte[] { 5, 12, 96 }, 2);
        AddLights(ProductName.AX3, 27, 8, new byte[] { 5, 9, 33 }, 2);
        AddNumberedLights(43, 1, new byte[] { 5, 12, 96 }, 2);
        AddFreeLights(50, 2, new byte[] { 5, 12, 96 }, 2);
        AddNumberedLights(27, 8, new byte[] { 5, 9, 33 }, 2);
        AddFreeLights(27, 8, new byte[] { 5, 9, 33 }, 2);
        AddFreeLights(38, 1, new byte[] { 5, 12, 96 }, 2);
        AddFreeLights(39, 1, new byte[] { 5, 12, 96 }, 2);
    }

    public IEnumerable<byte[]> GetAcks()
    {
        var acks = new List<byte[]>();
        // At most four lights are taken per call, so one call returns up to 12 frames, and five
        // calls drain 20 lights.
        var lights = _lights.Values.Where(l => l.SimAck).Take(4).ToList();
        
        if (lights.Any())
        {
            foreach (var l in lights)
            {
                l.SimAck = false;
                var ack1 = SimLight.CreateAck_001(l);
                var ack2 = SimLight.CreateAck_002(l);
                var ack3 = SimLight.CreateAck_014(l);
                
                acks.Add(ack1);
                acks.Add(ack2);
                acks.Add(ack3);
            }
        }
        else
        {
              // An empty round returns no frames and re-flags every light. Because lights start
              // unflagged, the first call is empty, and with 20 lights every sixth call after it
              // is empty too.
              OnConnect();
        }

        return acks;
    }

    #endregion
}
