using System;

namespace Abfallratgeber.Models
{
    /// <summary>The marker an info window belongs to.</summary>
    public class MapEventArgs : EventArgs
    {
        public string Label { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
