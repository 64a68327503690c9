/*
 * Registers any IDisposable in a LivetCompositeDisposable so it is disposed with the rest.
 */
using System;
using Livet;

namespace QuaroLin.ViewModels.ETC
{
    public static class CompositeDisposableExtensions
    {
        public static void AddCompsiteDisposable(this IDisposable self,LivetCompositeDisposable compositeDisposable)
        {
            compositeDisposable.Add(self);
        }
    }
}
