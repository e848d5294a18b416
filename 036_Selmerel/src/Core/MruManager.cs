/*
 * Keeps one MRU list per object name. AddInstance removes any entry with the same instance name,
 * then fetches or creates the object's group through GetMru and adds a fresh entry stamped with
 * the current time. GetListForDisplay reads a group from its last entry to its first. Only
 * AddInstance takes _Locker.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    public class MruManager
    {
        private readonly object _Locker = new object();

        public ObjectMruList Objects { get; } = new ObjectMruList();

        /// <summary>
        /// MruItemList trims at its own literal ten, so changing this constant does not change the
        /// cap.
        /// </summary>
        public const int MaxItemCount = 10;

        public void AddInstance(string objectName, string instanceName, string instanceDescription, string additionalInfo = null,
            DatabaseInfo dbInfo = null)
        {
            // Removing first makes a repeated instance replace its old entry with a new LastUsed
            // instead of appearing twice.
            lock (_Locker)
            {
                // remove it if it exists
                RemoveInstance(objectName, instanceName);

                // get object MRU
                ObjectMru ms = GetMru(objectName);

                // add and sort
                ms.Items.Add(new MruItem(instanceName, instanceDescription, DateTime.Now) {
                    AdditionalInfo = additionalInfo,
                    DbInfo = dbInfo
                });
            }
        }

        /// <summary>
        /// Goes through GetMru, so removing from an unknown object name leaves an empty group
        /// registered under that name.
        /// </summary>
        public void RemoveInstance(string objectName, string instanceName)
        {
            ObjectMru pms = GetMru(objectName);

            // if instance exists, remove it
            int itemIndex = pms.Items.IndexOf(instanceName);
            if (itemIndex >= 0)
                pms.Items.RemoveAt(itemIndex);
        }

        private ObjectMru GetMru(string objectName)
        {
            int index = Objects.IndexOf(objectName);
            ObjectMru ms;
            if (index >= 0)
            {
                ms = Objects[index];
            }
            else
            {
                ms = new ObjectMru(objectName);
                Objects[objectName] = ms;
            }

            return ms;
        }

        public IEnumerable<MruItem> GetListForDisplay(string objectName)
        {
            // Unlike GetMru this never creates a group; an unknown name yields an empty sequence.
            int index = Objects.IndexOf(objectName);
            if (index < 0) yield break;

            MruItemList list = Objects[index].Items;
            for (int i = (list.Count - 1); i >= 0; i--)
            {
                yield return list[i];
            }
        }
    }
}
