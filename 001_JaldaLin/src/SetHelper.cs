/*
 * Manages the four set slots each light has, each slot holding an address, size, position,
 * obsolete flag and a primary index. Solo sets are made by taking a new address from DataService
 * and first deleting any existing set at that address on all lights. A target is then registered,
 * and setup commands are produced that pick a slot on each light. The list-based overloads pair
 * lights with addresses by position, so the lists must come from the same enumeration order. Most
 * methods return commands, while DeleteSet, RemoveLightsFromSet and SetPrimarySet send at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace JaldaLin
{
    public static class SetHelper
    {
        public static ITarget CreateSoloTarget(ILight light)
        {
            // CreateForAdd already cleared the address on every light before this target is
            // registered.
            var target = CreateForAdd();
            target.Name = light.Name;
            target.SetSize = 1;
            target.ProdId = light.ProdId;
            target.LightUuid = light.Uuid;
            DataService.Instance.AddSetTarget(target);
            return target;
        }

        public static List<int> CreateSoloTargets(IEnumerable<ILight> lights)
        {
            var addresses = new List<int>();

            foreach (var light in lights)
            {
                var target = CreateSoloTarget(light);
                // Addresses are returned in the same order as the lights, which the index-based
                // overloads below depend on.
                addresses.Add(target.SetAddress);
            }

            return addresses;
        }

        public static ITarget CreateForAdd()
        {
            var target = TargetFactory.Create();
            SetNextFreeAddress(target);
            return target;
        }

        public static void SetNextFreeAddress(ITarget target)
        {
            var address = DataService.Instance.GetAddressForNewSet();
            // Deletes any set already using the address before handing it out, both on the lights
            // and in local data.
            DeleteSet(address);            
            target.SetAddress = address;
        }

        public static void CleanLights(IEnumerable<ILight> lights, List<int> addresses)
        {
            int i = 0;
            foreach (var light in lights)
                CleanLights(new[] {light}, addresses[i++]);
        }

        public static void CleanLights(IEnumerable<ILight> lights, int address)
        {
            foreach (var light in lights)
            {
                for (int i = 0; i < 4; ++i)
                {
                    // A slot is cleared when its set no longer exists or when it holds the address
                    // being reassigned, and it is then marked obsolete.
                    if (light.SetAddr[i] != 0)
                    {
                        bool clean = !IsSetExists(light.SetAddr[i]);
                        if (!clean)
                            clean = light.SetAddr[i] == address;

                        if (clean)
                        {
                            light.SetAddr[i] = 0;
                            light.SetIsObsolete[i] = true;
                        }
                    }
                }
            }
        }

        private static bool IsSetExists(int address)
        {
            return DataService.Instance.IsSetExists(address);
        }

        public static string CheckLights(IEnumerable<ILight> lights)
        {
            int binLimit = 0;
            int scans = 0;

            foreach (var light in lights)
            {
                // scans counts lights whose primary slot is already used. binLimit counts lights
                // with all four slots full, where a new set must overwrite one.
                if (light.SetAddr[light.SetPrimary] != 0) scans++;
                if (light.SetAddr[0] != 0 && light.SetAddr[1] != 0 && light.SetAddr[2] != 0 && light.SetAddr[3] != 0) binLimit++;
            }

            // all ok
            if (binLimit == 0 && scans == 0)
                return null;

            // Builds a warning with both counts, ending with the proceed prompt. The result is
            // null only when neither case occurs.
            var sb = new StringBuilder();
            if (binLimit > 0)
            {
                sb.AppendLine(Localization.Current.targets_edit_flow_max_4_sets);
                sb.AppendLine($"{binLimit} {Localization.Current.targets_edit_flow_light_get_overwritten}");
            }

            if (scans > 0)
            {
                sb.AppendLine($"{scans} {Localization.Current.targets_edit_flow_primary_set_already_assigned}");
            }

            sb.AppendLine(Localization.Current.edit_flow_proceed);
            return sb.ToString();
        }


        /// <summary>
        /// Creates solo set commands for a single light
        /// </summary>
        /// <param name="light">the light</param>
        /// <param name="address">the address to configure</param>
        /// <returns>the commands</returns>
        public static List<BoxCommand> CreateSoloSetCommands(ILight light, int address)
        {
            // Size 1 at position 0, which is encoded as position 1.
            return CreateSetupSetsCommands(new[] {light}, address, 1, 0); // "set setup" command with size = 1
        }

        /// <summary>
        /// Creates solo set commands for multiple lights
        /// </summary>
        /// <param name="lights">the lights</param>
        /// <param name="addresses">the addressed to configure</param>
        /// <returns>the commands</returns>
        public static List<BoxCommand> CreateSoloSetCommands(IEnumerable<ILight> lights, List<int> addresses)
        {
            var result = new List<BoxCommand>();
            
            int index = 0;
            foreach (var light in lights)
            {
                int address = addresses[index++];
                var commands = CreateSoloSetCommands(light, address);
                result.AddRange(commands);
            }

            return result;
        }

        /// <summary>
        /// Sets size for multiple lights in group
        /// </summary>
        public static List<BoxCommand> CreateSetupSetsCommands(IEnumerable<ILight> lights, int address, int size)
        {
            var result = new List<BoxCommand>();

            int pos = 0;
            foreach (var light in lights)
            {
                // Positions 0, 1, 2 and so on follow the enumeration order, and every command
                // marks the set as primary.
                var command = CreateSetupSetsCommand(light, address, size, pos++, true);
                result.Add(command);
            }

            return result;
        }

        public static List<BoxCommand> CreateSetupSetsCommands(IEnumerable<ILight> lights, int address, int size, int pos)
        {
            var result = new List<BoxCommand>();

            foreach (var light in lights)
            {
                // Every light gets the same position, unlike the overload above.
                var command = CreateSetupSetsCommand(light, address, size, pos, true);
                result.Add(command);
            }

            return result;
        }

        /// <summary>
        /// Sets size for the light. The slot is determined based on the address. If a new address is given or generating a command for added light, light will autogenerate slot if available.
        /// </summary>
        public static BoxCommand CreateSetupSetsCommand(ILight light, int address, int size, int pos, bool primary)
        {
            // A size of 0 breaks into an attached debugger, but a command is still built.
            if (size == 0)
                System.Diagnostics.Debugger.Break();

            // Reuses the slot already holding this address, otherwise the first empty slot
            // (address 0). If all four are taken, it overwrites slot 1 when the primary is 0, else
            // slot 0, so the primary slot is never overwritten. Example: SetAddr {5,7,9,11},
            // primary 0, address 3 gives slot 1.
            int slot = GetSlot(light, address);

            if (slot < 0) // new address
            {
                slot = GetSlot(light, 0);
                if (slot < 0) // no free slots
                    slot = light.SetPrimary == 0 ? 1 : 0;
            }

            // The chosen slot counts as current again, even if CleanLights marked it obsolete.
            light.SetIsObsolete[slot] = false;
            return CreateSetupSetsCommand(light, slot, address, size, pos, primary);
        }

        /// <summary>
        /// Sets size for the light and gives it the slot
        /// </summary>
        public static BoxCommand CreateSetupSetsCommand(ILight light, int slot, int address, int size, int pos, bool primary)
        {
            var target = TargetFactory.Create(light.Uuid);
            var command = new BoxCommand();
            command.AddTarget(target);
            // Hex fields: slot (2), address (2), size (8), pos+1 (8) and primary flag (2). For
            // example, slot 1, address 0x12, size 3, pos 0, primary gives
            // "0112000000030000000101". X2 is only a minimum width, so an address above 0xFF adds
            // digits.
            string text = $"{slot:X2}{address:X2}{size:X8}{pos + 1:X8}{(primary ? 1 : 0):X2}";
            command.AddParam(BoxCommandParam.SETUP_SETS, text);
            // 13 is formatted as "0D".
            command.AddParam(BoxCommandParam.BluetoothFeatures, $"{13:X2}");
            return command;
        }

        private static void DeleteSet(int address)
        {
            var command = new BoxCommand();
            command.AddTarget(TargetFactory.Create(TargetTypes.All, 0));
            // A fixed four-digit prefix followed by the two-digit address.
            command.AddParam(BoxCommandParam.DELETE_SET, $"{0x8C9A:X4}{address:X2}");
            CoreService.Current.SendCommand(command);
            // Local light data is reset to match what the command just broadcast.
            DataService.Instance.ResetLightsSetAddress(address);
        }

        public static async Task RemoveLightsFromSet(ILight light, int address)
        {
            var slot = GetSlot(light, address);
            if (slot < 0) // not in group
                return ;

            var commands = new List<BoxCommand>();
            // Address 0, size 0, pos -1 (encoded as 0) and primary false empty the slot holding
            // the set.
            var command = CreateSetupSetsCommand(light, slot, 0, 0, -1, false);
            commands.Add(command);

            await MultiUuidSenderAsync.SendCommands(commands);
        }

        public static async Task SetPrimarySet(ILight light, int address)
        {
            var slot = GetSlot(light, address);
            if (slot < 0) // not in group
                return;

            var commands = new List<BoxCommand>();
            var command = new BoxCommand();

            // Sends the slot's current address, size and position again with the primary flag set.
            command = CreateSetupSetsCommand(light, slot, light.SetAddr[slot], light.SetSize[slot], light.SetPos[slot], true);

            commands.Add(command);

            await MultiUuidSenderAsync.SendCommands(commands);
        }


        public static int GetSlot(ILight light, int address)
        {
            // Returns -1 when the address is not in any slot. Passing 0 finds the first empty
            // slot.
            return Array.IndexOf(light.SetAddr, address);
        }
    }
}
