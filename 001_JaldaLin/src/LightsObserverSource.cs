/*
 * Selects lights from DataService that still need data and turns them into Items whose flags say
 * which ack types to request. FindItems resumes after the light whose uuid equals LastUuid, which
 * lets LightsObserver walk the list in chunks across passes. ProcessUpdates2 then reports the
 * retry counts of the items the observer marked ToUpdate.
 */
using System.Collections.Generic;
using System.Linq;

namespace JaldaLin;

public class LightsObserverSource
{
    private const string TAG = "Acks/LightsObserverSource";

    public long LastUuid;
    
    public IEnumerable<Item> FindItems()
    {
        var list = new List<Item>();
        // A light is left out only when it is rebooting, or when it has sets, info and name and
        // its UpdateNow is not 1.
        var lights = DataService.Instance.FindLights(l => !((l.SetsReceived && l.InfoReceived && l.NameReceived && l.UpdateNow != 1) || l.Rebooting)).ToList();

        Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
        Logger.Info(TAG, $"lights.count:{lights.Count}");
        foreach (var light in lights)
        {
            Logger.Info(TAG, $"LIGHT: uuid:{light.Uuid}, name:{light.Name}, retries:{light.Retries}, update_now:{light.UpdateNow}");
        }
        Logger.Info(TAG, "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
        // FindIndex gives -1 when LastUuid matches no light, so scanning starts at 0. Otherwise it
        // starts just after the match.
        var n = lights.FindIndex(l => l.Uuid.Equals(LastUuid)) + 1;
        for (int i = n; i < lights.Count; i++)
        {
            var item = new Item(lights[i]);
            // Items with no ack flag set are dropped.
            if (item.Process)
            {
                list.Add(item);
            }
        }
        return list;
    }

    public static void ProcessUpdates2(IEnumerable<Item> items)
    {
        if (items.Any(i => i.TolDelete))
        {
            System.Diagnostics.Debugger.Break();
        }
        
        var updates = items
            .Where(i => i.ToUpdate)
            .ToDictionary(item => item.Uuid, item => item.Retries);
        // DataService is not called when no item is marked.
        if (!updates.Any())
        {
            return;
        }
        DataService.Instance.IncreaseLightsRetries(updates);
    }
    
    public class Item
    {
        public readonly long Uuid;
        public readonly int Retries;
        public readonly bool NameReceived;
        public readonly bool Ack1;
        public readonly bool Ack2;
        public readonly bool Ack13;
        public readonly bool Ack14;
        public bool TolDelete;
        public bool ToUpdate;

        public bool Process => Ack1 || Ack2 || Ack13 || Ack14; 

        public Item(ILight light)
        {
            Uuid = light.Uuid;
            Retries = light.Retries;

            var infoReceived = light.InfoReceived;
            NameReceived = light.NameReceived;
            var setsReceived = light.SetsReceived;
            var updateNow = light.UpdateNow;

            // Info (ack 1) is requested whenever it is missing or UpdateNow is positive, whatever
            // the retry count. Acks 2, 13 and 14 are requested only while Retries is 0.
            Ack1 = !infoReceived || updateNow > 0;
            Ack2 = !NameReceived && Retries == 0;
            Ack13 = !setsReceived && Retries == 0;
            Ack14 = updateNow > 0 && Retries == 0;
        }
    }
}
