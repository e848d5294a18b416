/*
 * Creates one instance of each type the class loader found and indexes the instances by name, the
 * first time Items or Get is used. The first failure, whether from a constructor, from
 * OnInstantiated or from two types sharing a name, is stored and stops further instantiation. Load
 * then throws that error, and it keeps throwing it on later calls because the stored error is
 * never cleared.
 */
using System.Collections.Generic;
using Selmerel.Core;
using System;

namespace Selmerel.Transfer
{
    public abstract class LoaderAndInstantiatorBase<T> : ClassLoaderBase where T : INamed
    {
        private readonly Dictionary<string, T> _Items = new Dictionary<string, T>();

        private readonly object _Locker = new object();

        public new bool IsLoaded { get; set; }

        private ErrorInfo ErrorInfo;

        protected IEnumerable<T> Items
        {
            get
            {
                Load();
                return _Items.Values;
            }
        }

        public override void Load()
        {
            base.Load();
            // Once loading has finished, the type list is not walked again.
            if (IsLoaded)
                return;

            foreach (var type in Types)
                InstantiateType(type);


            if (ErrorInfo != null)
                throw new TransferException(ErrorInfo);

            IsLoaded = true;
        }

        protected virtual void InstantiateType(Type type)
        {
            if (ErrorInfo != null)
                return;

            T item = default(T);

            try
            {
                item = (T) Activator.CreateInstance(type);
                OnInstantiated(item);
            }
            catch (Exception ex)
            {
                ErrorInfo = new ErrorInfo(new TransferException(string.Format(Localization.Localizable.Messages.ErrorInstantiatingP0P1_P2.Text, ItemTypeName, type.Name, ex.Message), ex));
            }

            if (ErrorInfo != null)
                return;

            // Lock on the dictionary to add
            lock (_Locker)
            {
                // A duplicate name keeps the first instance and records an error, which makes Load
                // throw.
                if (!_Items.ContainsKey(item.Name))
                {
                    _Items.Add(item.Name, item);
                }
                else
                {
                    ErrorInfo = new ErrorInfo(new TransferException($"{ItemTypeName} name <{item.Name}> used by multiple templates."));
                }
            }
        }

        protected virtual void OnInstantiated(T template)
        {
        }

        public virtual T Get(string name)
        {
            // Polls every 10 ms until loading finishes or has failed. After a failure it still
            // looks up whatever was added before the error.
            while (!IsLoaded && ErrorInfo == null)
            {
                System.Threading.Thread.Sleep(10);
            }

            if (_Items.TryGetValue(name, out var template))
                return template;

            throw new TransferException($"{ItemTypeName} <{name}> not found.");
        }

        public bool Contains(string name) => _Items.ContainsKey(name);

        public void AddItem(T item) => _Items.Add(item.Name, item);

    }
}
