/*
 * Groups the disposable handles from property subscriptions by control, so all the subscriptions
 * made for one control can be disposed together. Subscribe attaches the action to the property's
 * observable, which calls it with the current value at once and again on later changes. It then
 * records the handle under the control. UnsubscribeAll disposes and clears that control's list.
 */
using Avalonia;
using Avalonia.Controls;
using System;
using System.Collections.Generic;

namespace ALRATO.Views.AvaloniaUI
{
    public class ControlSubscribeManager<TControl, TValue> where TControl : Control
    {
        public void Subscribe(TControl control, AvaloniaProperty<TValue> property, Action<TValue> action)
        {
            var f = control.GetObservable(property);

            var handle = f.Subscribe(new Avalonia.Reactive.AnonymousObserver<TValue>(action));
            if (!mSubscriptions.TryGetValue(control, out var subscriptions))
            {
                subscriptions = new();
                mSubscriptions.Add(control, subscriptions);
            }
            subscriptions.Add(handle);
        }

        public void UnsubscribeAll(TControl control)
        {
            // A control that never subscribed is not a key, so the call does nothing.
            if (mSubscriptions.TryGetValue(control, out var subscriptions))
            {
                foreach (var subscription in subscriptions)
                    subscription.Dispose(); 
                // The emptied list stays in the dictionary, so the control remains a key and later
                // Subscribe calls reuse the list.
                subscriptions.Clear();  
            }
        }

        private readonly Dictionary<TControl, List<IDisposable>> mSubscriptions = new();

    }
}
