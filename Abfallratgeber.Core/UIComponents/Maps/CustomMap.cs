/*
 * Extends the Xamarin.Forms map with info-window open and close events. Calling OnInfoWindowOpen
 * or OnInfoWindowClose forwards the given MapEventArgs to any subscribers, and nothing happens
 * when there are none.
 */
using Abfallratgeber.Models;
using System;
using Xamarin.Forms.Maps;

namespace Abfallratgeber.UIComponents.Maps
{
    public class CustomMap : Map
    {
        public virtual void OnInfoWindowOpen(MapEventArgs eventArgs)
        {
            InfoWindowOpen?.Invoke(this, eventArgs);
        }

        public virtual void OnInfoWindowClose(MapEventArgs eventArgs)
        {
            InfoWindowClose?.Invoke(this, eventArgs);
        }

        public event EventHandler<MapEventArgs> InfoWindowOpen;
        public event EventHandler<MapEventArgs> InfoWindowClose;

    }
}
