/*
 * Builds and sends the payload that asks a light to change its name: a hex string of uuid, master
 * PIN, flag byte and the name's bytes, sent as parameter 0x0258 on a command with no target.
 */
using System.Text;

namespace JaldaLin
{
    public static class LightNameHelper
    {
        public static void SendChangeLightNameCommand(long uuid, string name, long masterPin, bool locked, bool isTemporaryName = false)
        {
            var payload = GetChangeLightNamePayload(uuid, name, masterPin, locked, isTemporaryName);
            var command = new BoxCommand() { IsNoTargetCommand = true };
            command.AddParam(0x0258, payload);
            CoreService.Current.SendCommand(command);
        }

        public static string EncodeLightName(string name)
        {
            // Each code page 850 byte becomes two lowercase hex digits, so "A" gives "41".
            byte[] bytes = Encoding.GetEncoding(850).GetBytes(name);
            var builder = new StringBuilder();
            foreach (var value in bytes)
                builder.AppendFormat("{0:x2}", value);
            return builder.ToString();
        }

        public static string GetChangeLightNamePayload(long uuid, string name, long masterPin, bool locked, bool isTemporaryName)
        {
            var encodedName = EncodeLightName(name);
            byte lockedBit = 0;
            if (locked)
            {
                lockedBit = BitUtils.SetBit(lockedBit, 0);
            }
            if (isTemporaryName)
            {
                lockedBit = BitUtils.SetBit(lockedBit, 1);
            }
            // x8 pads to at least eight hex digits without truncating, so uuid 6699 gives
            // "00001a2b"; SetBit index 0 marks locked and index 1 marks a temporary name.
            return $"{uuid:x8}{masterPin:x8}{lockedBit:x2}{encodedName}";
        }

    }
}
