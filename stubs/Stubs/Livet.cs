// Stand-in for Livet (the MVVM library): only ViewModel and LivetCompositeDisposable, as QuaroLin uses them.
using System;
using System.Collections.Generic;

namespace Livet
{
    /// <summary>Holds disposables and disposes each of them once when it is disposed.</summary>
    public class LivetCompositeDisposable : IDisposable
    {
        private readonly List<IDisposable> items = new List<IDisposable>();
        private bool disposed;

        /// <summary>Adds an item; after Dispose the item is disposed at once.</summary>
        public void Add(IDisposable item)
        {
            lock (items)
            {
                if (!disposed)
                {
                    items.Add(item);
                    return;
                }
            }
            item.Dispose();
        }

        public void Dispose()
        {
            IDisposable[] toDispose;
            lock (items)
            {
                if (disposed)
                {
                    return;
                }
                disposed = true;
                toDispose = items.ToArray();
                items.Clear();
            }
            foreach (var item in toDispose)
            {
                item.Dispose();
            }
        }
    }

    /// <summary>Base of the view models: disposing it disposes its CompositeDisposable.</summary>
    public abstract class ViewModel : IDisposable
    {
        protected LivetCompositeDisposable CompositeDisposable { get; } = new LivetCompositeDisposable();

        public void Dispose()
        {
            CompositeDisposable.Dispose();
        }
    }
}
