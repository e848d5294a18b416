
/*
 * Keeps the alarm settings in SelmerelPref and turns them into BoxCommand parameters sent through
 * CoreService. SetControlPanelLock and SendTheftAlarmToAll broadcast to every light after stopping
 * the current transmit, while a per-light panel lock goes out through SendCommandForLights. Only
 * the broadcast panel lock writes the prefs. CreateTheftAlarmCommand reads those prefs back,
 * deriving an event mask and a threshold from them, so the prefs should be set before a command is
 * built.
 */
namespace JaldaLin;

public static class AlarmHelper
{
    public static bool IsControlPanelLocked()
    {
        // Locked means the siren state equals the value that SetControlPanelLock stores when
        // locking.
        return SelmerelPref.alarm_siren_state == silent_state_t.THEFT_STATE_HOST_O;
    }

    public static bool IsTheftAlarmArmed()
    {
        // A panel lock also sets alarm_armed to true, so the panel-lock siren state is excluded
        // and only a true theft arm counts.
        return SelmerelPref.alarm_armed && SelmerelPref.alarm_siren_state != silent_state_t.THEFT_STATE_HOST_O;
    }
    
    public static void SetControlPanelLock(bool locked, IEnumerable<long>? uuids = null)
    {
        // uuids == null -> command for all lights, lights will store state (radio command)
        // else          -> command for the current profile lights (profile change command)
        BoxCommand theftCommand = new BoxCommand(); 

        bool timeless = (uuids == null);
        silent_state_t state = locked ? silent_state_t.THEFT_STATE_HOST_O : silent_state_t.THEFT_STATE_OFF;
        
        // Only the broadcast form persists the new state; a per-light command leaves the prefs
        // unchanged.
        if (timeless)
        {
            SelmerelPref.alarm_siren_state = state;
            SelmerelPref.alarm_armed = locked;
        }

        // Unlocking sends ALARM_ARM 0 alone, with no ALARM_SILENT parameter.
        if (locked)
        {
            theftCommand.AddParam(BoxCommandParam.ALARM_SILENT, (int)state);
        }
        theftCommand.AddParam(BoxCommandParam.ALARM_ARM, locked ? 1 : 0);
        
        if (timeless)
        {
            CoreService.Current.StopTransmit();
            CoreService.Current.SendCommand(theftCommand);
        }
        else
        {
            CoreService.Current.SendCommandForLights(uuids, theftCommand);
        }
    }
    
    public static void SendTheftAlarmToAll(int arm)
    {
        BoxCommand theftCommand = CreateTheftAlarmCommand(arm);
        
        CoreService.Current.StopTransmit();
        CoreService.Current.SendCommand(theftCommand);
    }
    
    public static BoxCommand CreateTheftAlarmCommand(int arm)
    {    
        BoxCommand theftCommand = new BoxCommand(); 
        
        // A zero arm builds a command carrying only ALARM_ARM 0; any non-zero value adds events,
        // siren state and threshold first.
        if (arm != 0)
        {
            int theftEvents = BuildEvents();
            // This uses the siren state last stored by SetControlPanelLock, so a locked panel
            // sends THEFT_STATE_HOST_O here.
            int theftSireState = (int)SelmerelPref.alarm_siren_state;
            int theftThreshold = BuildThreshold();
            theftCommand.AddParam(BoxCommandParam.ALARM_EVENTS, theftEvents);
            theftCommand.AddParam(BoxCommandParam.ALARM_SILENT, theftSireState);
            theftCommand.AddParam(BoxCommandParam.ALARM_THRESHOLD, theftThreshold);
        }
        
        theftCommand.AddParam(BoxCommandParam.ALARM_ARM, arm);

        return theftCommand;
    }
    
    private static int BuildEvents()
    {
        bool isPermanent = SelmerelPref.alarm_permanent;
        bool isBlink = SelmerelPref.alarm_blink;
    
        int restartEvent = 0x1000;
        int resumeEvent = 0x4000;
        int permanentEvent = 0x8000;

        // This clears bits 0x1000, 0x4000 and 0x8000 from 0xFFFF, giving 0x2FFF. Permanent alone
        // gives 0xAFFF, blink alone gives 0x7FFF, and both give 0xFFFF.
        int events = 0xFFFF & ~restartEvent & ~resumeEvent & ~permanentEvent;
        
        if (isPermanent)
        {
            events |= permanentEvent;
        }
        
        if (isBlink)
        {
            events |= (resumeEvent | restartEvent);
        }
    
        return events;
    }

    private static int BuildThreshold()
    {
        int threshold = SelmerelPref.alarm_sensitivity;
        // The stored sensitivity is inverted around 1. For example, sensitivity 0 gives 1, and
        // sensitivity -3 gives 4, which the next step turns into 0x84.
        threshold = 1 - threshold;
        
        if (threshold == 4)
        {
            threshold |= 0x80;
        }
    
        return threshold;
    }
}
