/*
 * Supplies the service UUID an adapter works with, one factory per device type, each stored as a
 * lower-case 128-bit string.
 */
using System;

namespace JaldaLin
{
    // 蓝牙适配器
    public class BluetoothAdminContext
    {
        // 广播的服务
        public string ServiceId;


        // 广播的服务
        public static BluetoothAdminContext CreateForBridge()
        {
            return new BluetoothAdminContext()
            {
                ServiceId = "00002A8C-0000-1000-8000-00805f9b34fb".ToLower()
            };
        }

        public static BluetoothAdminContext CreateForPassControl()
        {
            // GetUuid("39F4") gives the same string as BleContext.CreateForPassOnControl.
            return new BluetoothAdminContext()
            {
                ServiceId = BleUuid.GetUuid("39F4")
            };
        }
    }
}
