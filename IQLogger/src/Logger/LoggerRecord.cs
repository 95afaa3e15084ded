/*
 * A log entry that ties a drillhole, its configuration and an orientation feature to device
 * details, notes and canvas placement. SyncStatusImage and IsUnSynced are worked out from IsSynced
 * and left out of BSON and JSON serialization. Recalculate writes the new dip and azimuth into
 * Config, then has the orientation feature recompute from that config.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using LiteDB;
using Newtonsoft.Json;

namespace IQLogger.Logger
{
    public class LoggerRecord : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public string Id { get; set; }
        public Drillhole Drillhole { get; set; }
        public string DateTime { get; set; }
        public int RowNumber { get; set; }
        public Config Config { get; set; }
        public OrientationFeature OrientationFeature { get; set; }
        public string Notes { get; set; }

        public Point CanvasCoordinates { get; set; }
        public bool IsVisible { get; set; }
        public string CustomList1Item { get; set; }
        public string CustomList2Item { get; set; }

        public double BatteryStatus { get; set; }
        public string Firmware { get; set; }
        public string serialNumber { get; set; }

        private bool _isSelected;

        [BsonIgnore]
        [JsonIgnore]
        public string SyncStatusImage => IsSynced ? "../Resources/green.png" : "../Resources/red.png";
        [BsonIgnore]
        [JsonIgnore]
        public bool IsUnSynced => !IsSynced;

        public bool IsSynced { get ; set ; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                // CallerMemberName supplies "IsSelected" as the property name; the other setters
                // raise no change notification.
                OnPropertyChanged();
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public void Recalculate(double dip, double azimuth)
        {
            this.Config.Dip = dip;
            this.Config.Azimuth = azimuth;
            // Runs after both values are stored so the calculation sees them; Config and
            // OrientationFeature must be non-null.
            this.OrientationFeature.Calculate(Config);

        }

    }

}
