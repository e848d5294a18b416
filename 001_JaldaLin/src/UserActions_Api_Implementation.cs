/*
 * Serves the remote API: status, program tile images, program and target listings, launching
 * programs, selecting targets, brightness, power, developer commands and the log. Programs and
 * targets are found by one of three keys in priority order. A non-empty id comes first, then a
 * case-insensitive substring of the localized name, then page and tile position. SelectTarget and
 * SetBrightness send a ReloadData message afterwards. Failed lookups throw, except in GetTarget,
 * which returns a string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using Microsoft.Maui.ApplicationModel;

namespace JaldaLin
{
    public class UserActions_Api_Implementation : IUserActions_Api
    {
        public object GetStatus()
        {
            return DtoFactory.CreateStatus();
        }
        /// <summary>
        /// Static, so tile rendering is serialized across every instance of this class.
        /// </summary>
        private static readonly object _locker = new object();
        public Task GetProgramTile(Guid uuid, int size, Stream httpStream)
        {
            // A size of 0 means 64, giving a 64 by 64 PNG.
            if (size == 0) size = 64;
            lock (_locker)
            {
                using SkiaSharp.SKSurface surface = SkiaSharp.SKSurface.Create(new SkiaSharp.SKImageInfo(size, size));
                // The caller's httpStream is wrapped in a using below, so it is disposed once the
                // PNG bytes are written.
                SkiaEffectIcon.DrawProgram(surface.Canvas, uuid, size);
                using SkiaSharp.SKImage image = surface.Snapshot();
                using SkiaSharp.SKData data = image.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100);
                using Stream stream = httpStream;
                // save the data to a stream
                data.SaveTo(stream);
            }
            // All the work is synchronous, so an already completed task is returned.
            return Task.CompletedTask;
        }
        public object GetPrograms()
        {
            return DataService.Instance.GetPrograms().Select(ProgramDto.FromProgram);
        }
        public object Launch(Guid uuid, string name, int page, int tile)
        {
            IProgram program = null;
            if (!Guid.Empty.Equals(uuid))
            {
                program = DataService.Instance.GetProgram(uuid);
            }
            else if (!string.IsNullOrEmpty(name))
            {
                // Takes the first program whose localized name contains the text, ignoring case,
                // so red finds Deep Red.
                program = DataService.Instance.GetPrograms().FirstOrDefault(p => Localization.Localize(p.Name).IndexOf(name, 0, StringComparison.CurrentCultureIgnoreCase) != -1);
            }
            else
            {
                program = DataService.Instance.GetPrograms().FirstOrDefault(p => p.PagePosition == page && p.TilePosition == tile);
            }
            if (program == null) throw new Exception("program not found");
            Launch(program);
            return ProgramDto.FromProgram(program);
        }
        public void Launch(IProgram program)
        {
            if (program.IsFlash)
            {
                if (program.FunctionType == ProgramFunction.Program)
                    TransmitProgramHelper.TransmitProgram(program);
                else if (program.FunctionType == ProgramFunction.StrobeFlash)
                    TransmitProgramHelper.TransmitStrobe(program.Strobe);
                // Every flash program gets the release call, whatever its function type.
                TransmitProgramHelper.TransmitReleaseFlash(program, 0);
            }
            else if (program.FunctionType is ProgramFunction.TapSync or ProgramFunction.Blackout or ProgramFunction.Scene)
            {
                TransmitProgramHelper.RunTileFunction(program);
            }
            else
            {
                TransmitProgramHelper.TransmitProgram(program);
            }
        }
        public object GetTargets()
        {
            return DataService.Instance.GetTargets().Select(target => TargetDto.FromTarget(target, SkiaTargetIcon.GetTargetImageName(target)));
        }
        public object GetTarget(int id, string name, int page, int tile)
        {
            var target = GetTargetInternal(id, name, page, tile);
            // Unlike SelectTarget and SetBrightness, a missing target yields a string rather than
            // an exception.
            if (target == null) return "not found";
            return TargetDto.FromTarget(target, SkiaTargetIcon.GetTargetImageName(target));
        }
        public object SelectTarget(int id, string name, int page, int tile)
        {
            var target = GetTargetInternal(id, name, page, tile);
            if (target == null) throw new Exception("target not found");
            DataService.Instance.SelectTarget(target);
            SelmerelMessaging.Current.Send(new Messages.ReloadData());
            return TargetDto.FromTarget(target, SkiaTargetIcon.GetTargetImageName(target));
        }
        public object SetBrightness(int id, string name, int page, int tile, int brightness)
        {
            var target = GetTargetInternal(id, name, page, tile);
            if (target == null) throw new Exception("target not found");
            // The API takes 0 to 100, so 75 becomes 0.75.
            var value = brightness / 100f;
            // Logogram targets set the master level. All other targets go through the
            // master-or-submaster helper.
            if (target.Type == TargetTypes.Logogram)
            {
                MasterBrightnessHelper.SetMaster(value, false);
            }
            else
            {
                MasterBrightnessHelper.SetMasterOrSubMaster(target, value);
            }
            SelmerelMessaging.Current.Send(new Messages.ReloadData());
            return TargetDto.FromTarget(target, SkiaTargetIcon.GetTargetImageName(target));
        }

        public object SetPower(int value)
        {
            // Only 0 powers down. Any other value, including a negative one, powers up.
            if (value == 0)
                PowerSchemeSender.SetPowerDown();
            else
                PowerSchemeSender.SetPowerUp();
            return "OK";
        }
        public object DevAction(string command)
        {
            // Queued to the main thread, so OK is returned before the command runs. OK is also
            // returned for an unknown command, which does nothing.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (command == "offline")
                    BridgeService.Current.Disconnect(offline: true, "remote");
                else if (command == "disconnect")
                    BridgeService.Current.Disconnect(offline: false, "remote");
                else if (command == "clearlog")
                    Logger.Clear();
            });
            return "OK";
        }
        public object GetLog()
        {
            return Logger.GetContent();
        }
        public void ClearLog()
        {
            Logger.Clear();
        }
        public object GetBrightnessTargets()
        {
            var list = new List<TargetDto>();
            // Rounded to two places before scaling, so 0.756 becomes 0.76 and then 76.
            var brightness = (float)Math.Round(MasterBrightnessHelper.GetMasterOrSubmaster(null), 2);
            var all = new TargetDto()
            {
                Id = 0,
                Name = Localization.Current.target_all_lights,
                NameLocalized = Localization.Localize(Localization.Current.target_all_lights),
                Brightness = (int)(100 * brightness)
            };
            list.Add(all);
            // Individual targets are listed only when only set targets are selected. Otherwise the
            // list holds just the all-lights entry.
            var targets = !DataService.Instance.IsOnlySetTargetsSelected() ? new List<ITarget>() : DataService.Instance.GetSortedSetTargets();
            list.AddRange(targets.Select(target => TargetDto.FromTarget(target, SkiaTargetIcon.GetTargetImageName(target))));
            return list;
        }
        private ITarget GetTargetInternal(int id, string name, int page, int tile)
        {
            ITarget target = null;
            // An id of 0 means no id, so the lookup falls through to the name, then to page and
            // tile. The all-lights entry also carries id 0.
            if (id != 0)
            {
                target = DataService.Instance.GetTarget(id);
            }
            else if (!string.IsNullOrEmpty(name))
            {
                target = DataService.Instance.GetTargets().FirstOrDefault(t => Localization.Localize(t.Name).IndexOf(name, 0, StringComparison.CurrentCultureIgnoreCase) != -1);
            }
            else
            {
                target = DataService.Instance.GetTargets().FirstOrDefault(t => t.PagePosition == page && t.TilePosition == tile);
            }
            return target;
        }
    }
}
