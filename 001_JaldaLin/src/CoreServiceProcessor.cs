/*
 * Turns a queued request into the raw command string sent to the bridge. BuildRequestRawString
 * walks the request's commands: no-target commands are copied as they are, and brightness commands
 * become one inverted-brightness line. Targeted commands have each parameter rewritten per target
 * through ProcessTarget and PostProcessParam, then are grouped by master brightness under
 * talkbackplus. OptimizeTargets collapses box addresses into per-group masks or single box
 * targets. Targets whose stored values change along the way are collected and pushed to
 * DataService once the string is built. _masterValue carries state across calls, so the processor
 * expects one build at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;


namespace JaldaLin
{
    public class CoreServiceProcessor
    {
        private readonly CoreService _service;

        public CoreServiceProcessor(CoreService service)
        {
            _service = service;
        }

        /// <summary>
        /// Merges the single command and the command list into one list, single command first. A
        /// request with neither yields an empty list.
        /// </summary>
        private IEnumerable<BoxCommand> GetRequestCommands(CoreServiceRequest request)
        {
            List<BoxCommand> list = new List<BoxCommand>();
            if (request.Command != null)
            {
                list.Add(request.Command);
            }
            if (request.Commands != null)
            {
                list.AddRange(request.Commands);
            }
            return list;
        }

        public void BuildRequestRawString(CoreServiceRequest request)
        {
            var updatedTargets = new List<ITarget>();

            bool commandSent = false;

            var commands = GetRequestCommands(request);
            var commandsCount = commands.Count();

            var commandBuffer = new BoxCommandBuffer();

            // Targeted commands other than brightness and lights-observer ones hold off the lights
            // observer before anything is sent.
            if (commands.Any(command => !command.IsNoTargetCommand && !command.IsSetBrightnessCommand && !command.IsLightsObserverCommand))
            {
                AckReceiver.Current.DelayLightsObserver();
            }

            // Param 7007 anywhere in the request forces a current-slot set for every targeted
            // command below.
            var keyCmdProcessing = commands.Any(command => command.Params.ContainsKey(7007));

            // Any targeted command brackets the buffer. 2012=0 and 7007=0 go first here, and
            // 2012=1 is appended at the end once a targeted command has been written.
            if (commands.Any(command => !command.IsNoTargetCommand))
            {
                commandBuffer.Add(2012, 0);

                commandBuffer.Add(7007, 0);
            }

            foreach (var command in commands)
            {
                // No-target commands keep their own parameter string and skip all target handling.
                if (command.IsNoTargetCommand)
                {
                    string s = command.GetString();
                    commandBuffer.Add(s);
                    continue;
                }

                if (command.IsSetBrightnessCommand)
                {
                    // The brightness line lists every target as two hex digits of address followed
                    // by two hex digits of inverted 8-bit brightness.
                    commandBuffer.AddSetCurrentSlot(1, false);

                    var sb802 = new StringBuilder("s804=");
                    commandSent = true;
                    foreach (var target in command.TargetList)
                    {
                        int address = target.SetAddress;

                        // Flashing targets go out at full brightness and blacked-out ones at 0.
                        // Any other target goes out at its brightness scaled by its program
                        // brightness.
                        double newBr = 0.0;
                        if (target.FlashingMaster || target.FlashingSubMaster)
                        {
                            newBr = 1.0;
                        }
                        else if (!target.Blackout)
                        {
                            newBr = target.Brightness;
                            newBr = BrightnessConvert.MultiplyByDouble(newBr, target.ProgramBrightness);
                        }

                        // XOR with 255 inverts the byte. For example, address 10 with an 8-bit
                        // value of 200 appends "0A37", since 200 ^ 255 is 55.
                        sb802.Append($"{address:X2}{BrightnessConvert.DoubleToInt255(newBr) ^ 255:X2}");
                    }

                    commandBuffer.Add(sb802.ToString());
                }
                else
                {
                    commandSent = true;

                    // A command without its own targets applies to the current selection.
                    IEnumerable<ITarget> targetList = command.TargetList ?? DataService.Instance.GetSelectedTargets();

                    var hasMasterTarget = targetList.Any(t => t.Type == TargetTypes.Wtc_MasterSlot);

                    var flashingMaster = targetList.Any(t => t.FlashingMaster || t.FlashingSubMaster);

                    if (!SelmerelPref.talkbackplus)
                    {
                        // Multi-command mode is marked when more than one target or command is in
                        // play, or when the command is high-speed. For example, two commands with
                        // one target each give 1.
                        int multiCommand = (targetList.Count() > 1 || commandsCount > 1 || command.IsHighSpeedCommand) ? 1 : 0;
                        commandBuffer.Add((int)BoxCommands.MultiCommand_2003, multiCommand);
                    }
                    // The current slot is set when the request carries 7007 or when a master-slot
                    // target is addressed.
                    bool setCurrentSlot = keyCmdProcessing || hasMasterTarget;
                    commandBuffer.AddSetCurrentSlot(1, setCurrentSlot);

                    if (SelmerelPref.talkbackplus)
                    {
                        // This list is computed from the full target list before grouping. These
                        // address targets are written again ahead of the shared normal parameters
                        // at the end.
                        var masterTargets = OptimizeTargets(targetList).ToList();
                        string lastMasterValue = "";
                        var normalTargets = new List<ITarget>();
                        // Each target is run master-only to get its master brightness, and
                        // consecutive targets with the same value share one 7 param. A group is
                        // flushed only when the previous and current values are both non-empty and
                        // differ, and targets yielding an empty value join no group. For example,
                        // values 255, 255 and 128 flush the first two with 7=255 when the third
                        // arrives; the third is flushed after the loop with 7=128.
                        foreach (var target in targetList)
                        {
                            string processedValue = ProcessTarget(updatedTargets, command, target, false, true);
                            if (!processedValue.Equals(lastMasterValue) && processedValue.Length > 0 &&
                                lastMasterValue.Length > 0)
                            {
                                // The group's addresses go into the buffer ahead of its 7 param.
                                normalTargets = OptimizeTargets(normalTargets).ToList();
                                foreach (var normalTarget in normalTargets)
                                {
                                    commandBuffer.Add(BoxCommandFactory.BuildFromTarget(normalTarget));
                                }

                                normalTargets.Clear();

                                commandBuffer.Add((int)BoxCommands.MasterBrightnessParam_7, lastMasterValue);
                            }

                            if (processedValue.Length > 0)
                            {
                                normalTargets.Add(target);
                            }

                            lastMasterValue = processedValue;
                        }

                        if (normalTargets.Count > 0)
                        {
                            normalTargets = OptimizeTargets(normalTargets).ToList();
                            foreach (var normalTarget in normalTargets)
                            {
                                commandBuffer.Add(BoxCommandFactory.BuildFromTarget(normalTarget));
                            }

                            normalTargets.Clear();

                            // A flashing target anywhere in the list forces 255 only on the group
                            // flushed after the loop; earlier groups keep their own values.
                            if (flashingMaster)
                            {
                                lastMasterValue = "255"; // flashing tiles will flash on full 255
                            }

                            commandBuffer.Add((int)BoxCommands.MasterBrightnessParam_7, lastMasterValue);
                        }

                        // The normal parameters are built once, with a blank target and
                        // writeMaster off, so they carry no per-target master value. A result of
                        // one character or less adds nothing, address lines included.
                        if (targetList.Any())
                        {
                            var defaultTarget = TargetFactory.Create();
                            string processedValue = ProcessTarget(updatedTargets, command, defaultTarget, true, false);
                            if (processedValue.Length > 1)
                            {
                                foreach (var masterTarget in masterTargets)
                                {
                                    commandBuffer.Add(BoxCommandFactory.BuildFromTarget(masterTarget));
                                }

                                commandBuffer.Add(processedValue);
                            }
                        }
                    }
                    else
                    {
                        // Without talkbackplus, every target gets its own address line followed by
                        // its own full parameter string, with master and normal values together.
                        foreach (var target in targetList)
                        {
                            commandBuffer.Add(BoxCommandFactory.BuildFromTarget(target));

                            string processedValue = ProcessTarget(updatedTargets, command, target, true, true);
                            commandBuffer.Add(processedValue);
                        }
                    }
                }
            }

            if (commandSent)
            {
                commandBuffer.Add(2012, 1);
            }

            // Targets whose program brightness or auto-beat state changed during processing are
            // written back in one batch. The flag skips brightness recalculation for boxes.
            DataService.Instance.UpdateTargets(updatedTargets,
                DataService.TargetUpdateType.DontCalculateBrightnessForWtcBoxes);

            DataService.Instance.RefreshTargetObserver();

            string sendString = commandBuffer.GetSendString();

            // The raw string is stored on the request, so the queue builds it only once and
            // resends the same text.
            request.RawString = sendString;
        }

        /// <summary>
        /// Holds the master value from the last param in ProcessTarget that gave one, so the value
        /// it returns is not cleared by later parameters.
        /// </summary>
        private string _masterValue;

        /// <summary>
        /// Rewrites one command's parameters for one target into a fresh command. writeNormal emits
        /// ordinary parameters, and writeMaster yields the master brightness value and records
        /// changed targets. A master-only call returns that value; any other combination returns
        /// the rewritten parameter string. The source command's parameters are only read, but the
        /// target's auto-beat settings and program brightness, and the tap-sync mode, may be
        /// updated.
        /// </summary>
        private string ProcessTarget(List<ITarget> updatedTargets, BoxCommand requestCommand, ITarget target,
            bool writeNormal,
            bool writeMaster)
        {
            var command = new BoxCommand();

            // A missing key or a non-numeric value throws and is ignored, leaving the target's
            // auto-beat config as it was. The same holds for the fade below.
            try
            {
                target.AutoBeatConfig = int.Parse(requestCommand.Params[36]);
            }
            catch (Exception)
            {
            }

            try
            {
                target.AutoBeatFade = int.Parse(requestCommand.Params[64]);
            }
            catch (Exception)
            {
            }

            if (requestCommand.Params.ContainsKey((int)BoxCommands.AutoBeatLongPress_7006))
            {
                // SetManualBeat receives true only for an explicit "0". This runs before the
                // parameter pass, whose param 60 branch reads IsManualBeat.
                TapSyncHelper.SetManualBeat(requestCommand.Params[7006].Equals("0"));
            }

            // The value is reset per call, and the last parameter that yields a non-empty master
            // value wins.
            _masterValue = "";
            foreach (var param in requestCommand.Params)
            {
                string paramMasterValue = PostProcessParam(updatedTargets, target, command, param.Key, param.Value, writeNormal,
                    writeMaster);

                if (paramMasterValue.Length > 0)
                {
                    _masterValue = paramMasterValue;

                    // Only when both outputs are requested does the master value also go into the
                    // parameter string, as param 7.
                    if (writeMaster && writeNormal)
                    {
                        command.AddParam(7, paramMasterValue);
                    }
                }
            }

            if (SelmerelPref.talkbackplus)
            {
                command.CheckForMacro();
            }

            // Param 10002 is dropped from the output, whichever branch copied it in.
            command.Params.Remove(10002);

            if (writeMaster && !writeNormal)
            {
                return _masterValue;
            }

            return command.GetString();
        }

        /// <summary>
        /// Translates one parameter for one target. It may add params to command, and it returns a
        /// master brightness string where a branch yields one, or "" otherwise.
        /// </summary>
        private string PostProcessParam(List<ITarget> updatedTargets, ITarget target, BoxCommand command, int paramName,
            string paramValue, bool writeNormal, bool writeMaster)
        {
            string masterVal = "";

            // Transition time passes through as 805 under talkbackplus. Otherwise it is converted
            // to an 8-bit value and written as param 4.
            if (writeNormal && paramName == 805)
            {
                int val = int.Parse(paramValue);
                
                if (SelmerelPref.talkbackplus)
                {
                    command.AddParam((int)BoxCommands.TransitionTimeFor8Bit_805, val);
                }
                else
                {
                    var paramSpeed = SpeedConvert.To8bit(val);
                    command.AddParam((int)BoxCommands.TransitionTimeFor8Bit_4, (int)paramSpeed);
                }
            }
            else if (paramName == 10003) // BrightnessFor255
            {
                // Under talkbackplus this only supplies the master value: 0 when blacked out, or
                // the brightness converted by DoubleToInt255. Otherwise it only writes param 5.
                if (SelmerelPref.talkbackplus)
                {
                    if (writeMaster)
                    {
                        if (target.Blackout)
                        {
                            masterVal = "0";
                        }
                        else
                        {
                            masterVal = BrightnessConvert.DoubleToInt255(target.Brightness).ToString();
                        }
                    }
                }
                else
                {
                    //only in OFF
                    if (writeNormal)
                    {
                        if (target.Blackout)
                        {
                            int paramNumber = (int)BoxCommands.BrightnessPercent_5;
                            command.AddParam(paramNumber, "0");
                        }
                        else
                        {
                            //only in OFF
                            var newBr =
                                BrightnessConvert.MultiplyByDouble(target.Brightness, target.ProgramBrightness);
                            int paramNumber = (int)BoxCommands.BrightnessPercent_5;
                            command.AddParam(paramNumber, BrightnessConvert.ToString(newBr));
                        }
                    }
                }
            }
            else if (paramName == (int)BoxCommands.BrightnessPercent10000) // BrightnessPercent
            {
                // This is handled only with writeMaster. Normal-only calls skip it entirely, so
                // the shared talkbackplus string never carries this brightness.
                if (writeMaster)
                {
                    if (target.Blackout)
                    {
                        if (SelmerelPref.talkbackplus)
                        {
                            masterVal = "0";
                        }
                        else
                        {
                            int paramNumber = (int)BoxCommands.BrightnessPercent_5;

                            command.AddParam(paramNumber, "0");
                        }
                    }
                    else
                    {
                        bool isMaster = target.Type == TargetTypes.Wtc_Master;

                        // "-1" means keep the target's own brightness instead of the sent value.
                        var br = paramValue.Equals("-1")
                            ? target.Brightness
                            : BrightnessConvert.StringToDouble(paramValue);

                        if (!SelmerelPref.talkbackplus)
                        {
                            // Without talkbackplus, the brightness is scaled by program
                            // brightness. A master target uses the highest program brightness
                            // across all targets, and breaks into the debugger when the observer's
                            // cached maximum differs by more than 0.0001.
                            var progBr = target.ProgramBrightness;
                            if (isMaster)
                            {
                                var maxB = TargetsObserver.MaxProgramBrightness;
                                progBr = DataService.Instance.GetTargetsMaxProgramBrightness();

                                if (Math.Abs(maxB - progBr) > 0.0001)
                                {
                                    Debugger.Break();
                                }
                            }
                            br = BrightnessConvert.MultiplyByDouble(br, progBr);
                        }

                        if (SelmerelPref.talkbackplus)
                        {
                            masterVal = BrightnessConvert.DoubleToInt255(br).ToString();
                        }
                        else
                        {
                            int paramNumber = (int)BoxCommands.BrightnessPercent_5;

                            command.AddParam(paramNumber, BrightnessConvert.ToString(br));
                        }
                    }
                }
            }
            else if (paramName == 10001)
            {
                // For program brightness, a blacked-out target without talkbackplus gets param 5
                // of 0 and keeps its stored program brightness.
                if (target.Blackout && !SelmerelPref.talkbackplus)
                {
                    if (writeNormal)
                    {
                        int paramNumber = (int)BoxCommands.BrightnessPercent_5;
                        command.AddParam(paramNumber, "0");
                    }
                }
                else
                {
                    double progBrightness = BrightnessConvert.StringToDouble(paramValue);

                    bool isMaster = target.Type == TargetTypes.Wtc_Master;

                    // A master target always passes this check and pushes the value to every
                    // target, collecting the ones that changed. Any other target is collected only
                    // when its value changed, writeMaster is set and its Id is non-zero.
                    if (target.ProgramBrightness != progBrightness || isMaster)
                    {
                        target.ProgramBrightness = progBrightness;

                        if (isMaster)
                        {
                            foreach (var t in DataService.Instance.GetTargets())
                            {
                                if (t.ProgramBrightness != progBrightness)
                                {
                                    t.ProgramBrightness = progBrightness;
                                    if (writeMaster)
                                    {
                                        updatedTargets.Add(t);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (writeMaster && target.Id != 0)
                            {
                                updatedTargets.Add(target);
                            }
                        }
                    }


                    // Output brightness chains the current master, the target's submaster (only
                    // when only set targets are selected) and program brightness through
                    // MultiplyByDouble. Under talkbackplus the base becomes 1, so only program
                    // brightness counts.
                    double temp = TargetsObserver.CurrentMaster;
                    if (DataService.Instance.IsOnlySetTargetsSelected())
                    {
                        temp = BrightnessConvert.MultiplyByDouble(temp, target.Submaster);
                    }

                    if (SelmerelPref.talkbackplus)
                    {
                        temp = 1;
                    }

                    temp = BrightnessConvert.MultiplyByDouble(temp, progBrightness);

                    if (writeNormal)
                    {
                        int paramNumber = (int)BoxCommands.BrightnessPercent_5;
                        command.AddParam(paramNumber, BrightnessConvert.ToString(temp));
                    }
                }
            }
            else if ((paramName == (int)BoxCommands.RunStepRange_51) &&
                     (_service.GetCachedProgram().Effect == (int)SmoothEffect.SET_RUN))
            {
                //RunFreeze/custom2 inversion
                string outputValue = paramValue;
                // With SET_RUN, values 0 and 1 swap and so do 2 and 3, so "2" goes out as "3". Any
                // other value passes unchanged.
                if (outputValue.Equals("0"))
                {
                    outputValue = "1";
                }
                else if (outputValue.Equals("1"))
                {
                    outputValue = "0";
                }
                else if (outputValue.Equals("2"))
                {
                    outputValue = "3";
                }
                else if (outputValue.Equals("3"))
                {
                    outputValue = "2";
                }

                if (writeNormal)
                {
                    int paramNumber = (int)BoxCommands.RunStepRange_51;
                    command.AddParam(paramNumber, outputValue);
                }
            }
            else if (paramName == (int)BoxCommands.AutoBeatLongPress_7006)
            {
                // "0", non-numeric and negative values are dropped. Positive values go out one
                // lower, so "3" becomes 2.
                if (!paramValue.Equals("0"))
                {
                    try
                    {
                        int value = int.Parse(paramValue);
                        if (value > 0)
                        {
                            value--;

                            if (writeNormal)
                            {
                                command.AddParam(paramName, value);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else if (paramName == (int)BoxCommands.TapSync_60)
            {
                // 65535 marks tap sync as off, and any other value counts as on beat.
                bool onBeat = !paramValue.Equals("65535");

                if (writeMaster)
                {
                    // Tap sync counts as active only when on beat and outside manual beat.
                    // DataService decides which targets change, and those are queued for the
                    // write-back.
                    bool tapsyncActive = !TapSyncHelper.IsManualBeat && onBeat;

                    var updatedIds = DataService.Instance.GetAutoBeatTargetsUpdate(target, tapsyncActive);
                    updatedTargets.AddRange(updatedIds);
                }

                if (writeNormal)
                {
                    if (onBeat)
                    {
                        // On beat, the manual interval is sent, or 0 otherwise. A non-box bridge
                        // gets 95 in place of 0.
                        int value = (TapSyncHelper.IsManualBeat) ? TapSyncHelper.Interval10ms : 0;
                        if (value == 0 && !BridgeData.Current.IsBox())
                        {
                            value = 95;
                        }

                        command.AddParam(paramName, value);
                    }
                    else
                    {
                        command.AddParam(paramName, 65535);
                    }
                }
            }
            else
            {
                // Any other parameter is copied unchanged when normal output is on.
                if (writeNormal)
                {
                    command.AddParam(paramName, paramValue);
                }
            }

            return masterVal;
        }

        /// <summary>
        /// Collapses box targets into address groups. Addresses 1 to 256 fall into 8 groups of 32;
        /// other addresses are dropped and repeats merge, while non-box targets keep their order.
        /// Under talkbackplus, a group with more than two addresses becomes one target of type
        /// Wtc_Str100 plus the group index, carrying a bit mask; otherwise each address becomes its
        /// own box target. Each insertion goes to index 0, so later groups and higher addresses end
        /// up first, ahead of non-box targets. For example, addresses 33, 34 and 35 fall in group 1
        /// at bits 0-2, giving mask 0x7.
        /// </summary>
        private static List<ITarget> OptimizeTargets(IEnumerable<ITarget> targets)
        {
            var result = new List<ITarget>();

            const int maxMasterGroups = 8;
            const int groupSize = 32;

            var addresses = new bool[maxMasterGroups * groupSize];

            foreach (var target in targets)
            {
                if (target.Type == TargetTypes.Wtc_Box)
                {
                    if (target.SetAddress > 0 && target.SetAddress <= addresses.Length)
                    {
                        addresses[target.SetAddress - 1] = true;
                    }
                }
                else
                {
                    result.Add(target);
                }
            }

            for (int group = 0; group < maxMasterGroups; group++)
            {
                int first = group * groupSize;
                int count = 0;
                long mask = 0;

                for (int i = first; i < first + groupSize; i++)
                {
                    if (addresses[i])
                    {
                        count++;
                        // Bit i minus first of the mask marks address i plus 1, so bit 0 of group
                        // 0 is address 1.
                        mask |= 1L << (i - first);
                    }
                }

                if (count > 2 && SelmerelPref.talkbackplus)
                {
                    ITarget masterTarget = TargetFactory.Create();
                    masterTarget.Type = TargetTypes.Wtc_Str100 + group;
                    masterTarget.SetMask = mask;
                    result.Insert(0, masterTarget);
                }
                else
                {
                    for (int i = first; i < first + groupSize; i++)
                    {
                        if (addresses[i])
                        {
                            ITarget boxTarget = TargetFactory.Create();
                            boxTarget.Type = TargetTypes.Wtc_Box;
                            boxTarget.SetAddress = i + 1;
                            result.Insert(0, boxTarget);
                        }
                    }
                }
            }

            return result;
        }
    }
}
