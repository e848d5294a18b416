/*
 * Builds packed integer parameters for DMX tester commands and sends them untargeted through
 * CoreService.Current. Channel ranges go under 1515 and the automatic mode under 1516, while 1513
 * and 1514 are sent with null parameters.
 */
using System.Collections.Generic;

namespace JaldaLin;

public static class CrmxDmxTester
{
    private static int CreateSetChannelPayload(int start, int end, int value)
    {
        // The value sits in bits 0–7, start in bits 8–17 and end from bit 18 up; SendOpen's (1,
        // 512, 0) packs to 134217984.
        int payload = (end << 18) | (start << 8) | value;
        return payload;
    }

    public static void SendSetChannel(Dictionary<int, int> data)
    {
        List<int> values = new List<int>();

        int left = -1;
        int right = -1;
        int currentValue = -1;
        foreach (var kv in data)
        {
            // A new run starts when the value changes or the key is not one past the previous key.
            // For example, {1:10, 2:10, 3:10, 5:10, 6:20} yields the runs (1,3,10), (5,5,10) and
            // (6,6,20).
            if (kv.Value != currentValue || kv.Key != right + 1)
            {
                if (left >= 0)
                {
                    values.Add(CreateSetChannelPayload(left, right, currentValue));
                }
                left = kv.Key;
                currentValue = kv.Value;
            }
            right = kv.Key;
        }
        // The last open run is flushed after the loop.
        values.Add(CreateSetChannelPayload(left, right, currentValue));

        var command = new BoxCommand
        {
            IsNoTargetCommand = true
        };
        foreach (var v in values)
        {
            // Each run becomes its own 1515 parameter within a single command.
            command.AddParam(1515, v);
        }
        CoreService.Current.SendCommand(command);
    }

    public static void SendOpen()
    {
        int payload = CreateSetChannelPayload(1, 512, 0);
        var command = new BoxCommand
        {
            IsNoTargetCommand = true
        };
        command.AddParam(1515, payload);
        CoreService.Current.SendCommand(command);
    }

    private static int CreateAutoPayload(bool rgbChase, int speed)
    {
        // Speed is shifted above the low byte, which holds 1 for RGB chase, so speed 3 with chase
        // gives 769.
        int value = (speed << 8) | (rgbChase ? 1 : 0);
        return value;
    }

    public static void SendAuto(bool rgbChase, int speed)
    {
        var command = new BoxCommand
        {
            IsNoTargetCommand = true
        };
        int payload = CreateAutoPayload(rgbChase, speed);
        command.AddParam(1516, payload);
        CoreService.Current.SendCommand(command);
    }

    public static void SendHeartBeat()
    {
        var command = new BoxCommand
        {
            IsNoTargetCommand = true
        };
        command.AddParam(1513, null);
        CoreService.Current.SendCommand(command);
    }

    public static void SendClose()
    {
        var command = new BoxCommand
        {
            IsNoTargetCommand = true
        };
        command.AddParam(1514, null);
        CoreService.Current.SendCommand(command);
    }
}
