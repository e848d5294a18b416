/*
 * Keeps the known bridges as BridgeViewModel wrappers and persists them as a JSON list of Bridge
 * objects. Load rebuilds the collection from a saved string, and Save writes it back. OnConnected
 * moves or inserts a bridge at the front, while ForgetBridge and InvalidateMyBluetoothBridges
 * remove entries, and CutBridges trims the list after insertions. "Most recent" is judged by
 * SelectedAt through GetBridges, not by position in Bridges, so GetLastConnectedBridge depends on
 * SelectedAt being kept current.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace JaldaLin
{
    public class BridgeStorageCollection : BridgeCollection
    {
        public BridgeStorageCollection() : base()
        {
        }

        /// <summary>
        /// Returns null when the collection is empty. Otherwise it returns the bridge with the
        /// latest SelectedAt, which need not be the entry at index 0 of Bridges.
        /// </summary>
        public Bridge GetLastConnectedBridge()
        {
            return GetBridges().FirstOrDefault()?.Bridge;
        }

        /// <summary>
        /// Returns a new sorted list, so callers can remove from Bridges while walking it without
        /// disturbing the enumeration.
        /// </summary>
        public List<BridgeViewModel> GetBridges()
        {
            return Bridges.OrderByDescending(b => b.SelectedAt).ToList();
        }

        public void OnConnected(Bridge bridge)
        {
            bridge.SetLastConnectionMethod(bridge.Runtime.ConnectionMethod);

            var bridgeInCollection = GetById(bridge.Identifier);
            // A known bridge is only moved to the front, so the count is unchanged and no trimming
            // is needed; a new one is inserted and may push the list past ten.
            if (bridgeInCollection != null)
            {
                var i = Bridges.IndexOf(bridgeInCollection);
                Bridges.Move(i, 0);
            }
            else
            {
                Bridges.Insert(0, new BridgeViewModel(bridge));
                CutBridges();
            }
        }

        private void CutBridges()
        {
            var bridges = GetBridges();
            // Keeps the first ten by SelectedAt and removes the rest: with 12 entries, snapshot
            // indexes 10 and 11, the two oldest, are removed. Iterating the snapshot keeps indexes
            // stable while Bridges shrinks.
            for (int i = 10; i < bridges.Count; i++)
            {
                var bridgeToArchive = bridges.ElementAt(i);
                Bridges.Remove(bridgeToArchive);
            }
        }

        public void ForgetBridge(Bridge bridge)
        {
            var bridgeInCollection = GetById(bridge.Identifier);
            if (bridgeInCollection != null)
                Bridges.Remove(bridgeInCollection);
        }

        public void Load(string pairedPeripherals, string lastConnectedId, string lastConnectedName)
        {
            // A null deserialization result becomes an empty list.
            var bridges = JsonConvert.DeserializeObject<List<Bridge>>(pairedPeripherals) ?? new List<Bridge>();
            // Replaces the collection instance rather than clearing it, so any earlier entries are
            // discarded.
            Bridges = new System.Collections.ObjectModel.ObservableCollection<BridgeViewModel>();

            try
            {
                foreach (var bridge in bridges)
                {
                    if (DateTime.MinValue.Equals(bridge.SelectedAt))
                        continue; // ignore legacy item

                    if (bridge.Revision < 2 && string.IsNullOrEmpty(bridge.BluetoothAddress))
                        bridge.BluetoothAddress = bridge.Identifier; // migration from early alpha

                    // A bridge with a known method but neither a network nor a Bluetooth address
                    // is reset to the factory access-point method and network address.
                    if (bridge.LastConnectionMethod != BridgeConnectionMethod.Unknown // not unknown yet
                        && string.IsNullOrEmpty(bridge.NetworkAddress)
                        && string.IsNullOrEmpty(bridge.BluetoothAddress))
                    {
                        bridge.LastConnectionMethod = BridgeConnectionMethod.Wifi_AP; // default bridge from factory
                        bridge.NetworkAddress = "192.168.4.1"; // default bridge from factory
                    }

                    // Infers an unknown method from the stored addresses, checking Bluetooth
                    // first, so a bridge with both kinds of address becomes Bluetooth. A network
                    // address equal to the factory one means Wifi_AP, and any other means
                    // Wifi_STA.
                    if (bridge.LastConnectionMethod == BridgeConnectionMethod.Unknown)
                    {
                        if (!string.IsNullOrEmpty(bridge.BluetoothAddress))
                            bridge.LastConnectionMethod = BridgeConnectionMethod.Bluetooth;
                        else if (!string.IsNullOrEmpty(bridge.NetworkAddress))
                        {
                            if (bridge.NetworkAddress.Equals("192.168.4.1"))
                                bridge.LastConnectionMethod = BridgeConnectionMethod.Wifi_AP;
                            else
                                bridge.LastConnectionMethod = BridgeConnectionMethod.Wifi_STA;
                        }
                        else
                            continue; // no connection info, truly a legacy item
                    }

                    Bridges.Add(new BridgeViewModel(bridge));
                }
            }
            catch (Exception)
            {
                // On an exception, entries added before the failure stay in Bridges and the
                // remaining ones are skipped.
                Debugger.Break();
            }

            // Ensures the last connected bridge is present even if it is missing from the saved
            // list, by appending a stub built from its id and name with the id used as Bluetooth
            // address. The stub is appended, not placed first.
            if (!string.IsNullOrEmpty(lastConnectedId) && GetById(lastConnectedId) == null)
            {
                var lastConnectedBridge = new Bridge(
                    lastConnectedId, lastConnectedName, BridgeScanFlags.None, 0
                )
                {
                    BluetoothAddress = lastConnectedId
                };
                Bridges.Add(new BridgeViewModel(lastConnectedBridge));
            }
        }

        /// <summary>
        /// Makes the Bluetooth-capable entries match the given scans, comparing by Name rather than
        /// by identifier. A null argument leaves the collection untouched.
        /// </summary>
        public void InvalidateMyBluetoothBridges(IEnumerable<BridgeScan> adminPairedScans)
        {
            if (adminPairedScans == null)
                return;

            var myPairedAddresses = new List<Bridge>();
            foreach (var paired in adminPairedScans)
            {
                var bridge = new Bridge(paired.Id, paired.Name, BridgeScanFlags.None, 0)
                {
                    BluetoothAddress = paired.Id,
                    LastConnectionMethod = BridgeConnectionMethod.Bluetooth
                };

                // Candidates whose runtime product id is zero are not counted as paired, so stored
                // Bluetooth entries with their names are removed below.
                if (bridge.Runtime.ProdKey.ProdId == 0)
                    continue;

                myPairedAddresses.Add(bridge);
            }

            var bridges = GetBridges();
            foreach (var storageBridge in bridges)
            {
                if (!storageBridge.CanBluetooth)
                    continue;

                var name = storageBridge.Name;
                if (!myPairedAddresses.Any(b => b.Name.Equals(name)))
                {
                    Bridges.Remove(storageBridge);
                }
            }

            foreach (var bridge in myPairedAddresses)
            {
                var name = bridge.Name;
                // Checked against the snapshot taken before removals; this only skips names
                // already stored as Bluetooth-capable.
                if (!bridges.Any(b => b.Name.Equals(name) && b.CanBluetooth))
                {
                    Bridges.Add(new BridgeViewModel(bridge));
                }
            }

            // Added entries may push the count past ten, so the list is trimmed again.
            CutBridges();
        }

        public string Save()
        {
            // Serializes the wrapped Bridge objects in collection order; only Bridge data is
            // written, not view-model state such as the timer.
            return JsonConvert.SerializeObject(Bridges.Select(b => b.Bridge).ToList());
        }
    }
}
