using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace JaldaLin;

public class AppInstanceBle
{
    public string Id { get; set; }
    public string Name { get; set; }
    public int TimeStamp { get; set; }

    public IBlePeripheral Peripheral { get; set; }
}

public class AppInstanceBleFinder
{
    private Timer _timer;
    private readonly object _lock = new object();

    public List<AppInstanceBle> Items { get; private set; }

    public event Action ItemsChanged;

    private void OnItemsChanged()
    {
        ItemsChanged?.Invoke();
    }

    public AppInstanceBleFinder()
    {
        Items = new List<AppInstanceBle>();
    }

    public void Start()
    {
        if (_timer != null)
            return;

        _timer = new Timer(OnRefresh, 0, 0, 1000);
    }
    
    public void Stop()
    {
        OnRefresh();

        _timer?.Change(-1, -1);
        _timer = null;
    }

    public void ReceiveHandler(BridgeScan payload)
    {
        try
        {
            lock (_lock)
                OnReceiveAppInstance(payload);
        }
        catch (Exception)
        {
#if DEBUG
            System.Diagnostics.Debugger.Break();
#endif
        }
    }

    public void OnRefresh(object state = null)
    {
        lock (_lock)
            CleanItems();
    }

    private void OnReceiveAppInstance(BridgeScan payload)
    {
        var app = Items.FirstOrDefault(a => a.Id.Equals(payload.Id));
        if (app != null)
        {
            app.Name = payload.Name;
            app.TimeStamp = Environment.TickCount;
            CleanItems();
            return;
        } 
        
        if (app == null)
        {
            app = new AppInstanceBle()
            {
                Id = payload.Id,
            };
            Items.Add(app);
        }
        
        app.Name = payload.Name;
        app.TimeStamp = Environment.TickCount;

        OnItemsChanged();
    }

    private void CleanItems()
    {
        var toDelete = Items.Where(x => Environment.TickCount - x.TimeStamp > 10000).ToList();
        Items = Items.Except(toDelete).ToList();

        if (toDelete.Any())
            OnItemsChanged();
    }
}
