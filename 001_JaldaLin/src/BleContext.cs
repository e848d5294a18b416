/*
 * Holds the lower-case service, characteristic and descriptor UUIDs for one device type. Each UUID
 * is set either through ToLower or through BleUuid.GetUuid. The two factory methods below fill in
 * a fixed set of UUIDs for each device.
 */
using System;

namespace JaldaLin
{
    // 管理蓝牙的服务、特征的context
    public class BleContext
    {
        // 广播的服务
        public string ServiceId;
        public string SendCharacteristicId;     // 发送特征Id
        public string ReceiveCharacteristicId;  // 响应特征Id
        public string StatusCharacteristicId;   // 状态特征id
        public string DescriptorId;             // 描述id  2902

        // 广播服务
        public static BleContext CreateForBridge()
        {
            return new BleContext()
            {
                ServiceId = "0A6C6C72-9CA6-FFAF-3440-B2DAE8C86A65".ToLower(),
                SendCharacteristicId = "0A6C6C72-9CA6-FFAF-3440-B2DAE8C86A66".ToLower(),
                ReceiveCharacteristicId = "0A6C6C72-9CA6-FFAF-3440-B2DAE8C86A67".ToLower(),
                StatusCharacteristicId = "0A6C6C72-9CA6-FFAF-3440-B2DAE8C86A68".ToLower(),
                DescriptorId = "00002902-0000-1000-8000-00805f9b34fb".ToLower()
            };
        }

        // PassControl设备
        public static BleContext CreateForPassOnControl()
        {
            // The pass-control context has no send or status characteristic, so those fields are
            // null and callers must check for null first. Its short ids are expanded to full
            // 128-bit UUIDs.
            return new BleContext()
            {
                ServiceId = BleUuid.GetUuid("39F4"),
                SendCharacteristicId = null,
                ReceiveCharacteristicId = "08590F7E-DB05-467E-8757-72F6FAEB13D4".ToLower(),
                StatusCharacteristicId = null,
                DescriptorId = BleUuid.GetUuid("2902")
            };
        }
    }
}
