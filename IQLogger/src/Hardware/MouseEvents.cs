/*
 * Declares the device events a Mouse raises, each with one public Fire method that invokes its
 * handlers synchronously and does nothing when none are subscribed. Handlers therefore run on
 * whichever thread calls Fire, such as the Mouse reader or reconnect task.
 */
using System.Windows;
using System.Windows.Media.Media3D;
using IQLogger.Hardware.Prototype.Packets;
using Quaternion = System.Windows.Media.Media3D.Quaternion;


namespace IQLogger.Hardware
{
    public class MouseEvents
    {
        public delegate void ConnectedHandler(BluetoothDevice bluetoothDevice);

        /// <summary>
        /// Raised by Mouse on the first packet after each connect, not when the port opens.
        /// </summary>
        public event ConnectedHandler Connected;

        public void FireConnectedEvent(BluetoothDevice bluetoothDevice)
        {
            Connected?.Invoke(bluetoothDevice);
        }

        public delegate void DisconnectedHandler(BluetoothDevice bluetoothDevice);

        /// <summary>
        /// Raised by every Mouse disconnect, failed connect attempts included, so it can repeat
        /// every three seconds while a device stays unreachable.
        /// </summary>
        public event DisconnectedHandler Disconnected;

        public void FireDisconnectedEvent(BluetoothDevice bluetoothDevice)
        {
            Disconnected?.Invoke(bluetoothDevice);
        }

        public delegate void ConnectionStatusHandler(string status, string additionlInfo);

        public event ConnectionStatusHandler ConnectionStatus;

        /// <summary>
        /// Mouse passes null as additionlInfo for progress messages, an empty string for the
        /// timeout message and the exception text after a failed connect.
        /// </summary>
        public void FireConnectionStatusEvent(string status, string additionlInfo)
        {
            ConnectionStatus?.Invoke(status, additionlInfo);
        }

        public delegate void SensorContactHandler();

        public event SensorContactHandler SensorContact;

        public void FireSensorContactEvent()
        {
            SensorContact?.Invoke();
        }


        public delegate void SensorLostContactHandler();
        public event SensorLostContactHandler SensorLostContact;

        public void FireOnSensorLostContactEvent()
        {
            SensorLostContact?.Invoke();
        }

        public delegate void LeftClickHandler();

        public event LeftClickHandler LeftClick;

        public void FireLeftClickEvent()
        {
            LeftClick?.Invoke();
        }

        public delegate void LeftDoubleClickHandler();

        public event LeftDoubleClickHandler LeftDoubleClick;

        public void FireLeftDoubleClickEvent()
        {
            LeftDoubleClick?.Invoke();
        }


        public delegate void RearClickHandler();

        public event RearClickHandler RearClick;

        /// <summary>
        /// Raises RearClick; likewise FireRightDoubleClickEvent raises RearDoubleClick.
        /// </summary>
        public void FireRightClickEvent()
        {
            RearClick?.Invoke();
        }

        public delegate void RearDoubleClickHandler();

        public event RearDoubleClickHandler RearDoubleClick;

        public void FireRightDoubleClickEvent()
        {
            RearDoubleClick?.Invoke();
        }

        public delegate void SurfacePositionHandler(Point current, Point? previous);

        public event SurfacePositionHandler SurfacePositionReading;

        public void FireSurfacePositionEvent(Point current, Point? previous)
        {
            SurfacePositionReading?.Invoke(current, previous);
        }

        public delegate void OrientationQuaternionHandler(Quaternion current, Quaternion? previous);

        public event OrientationQuaternionHandler OrientationQuaternionReading;

        public void FireOrientationQuaternionEvent(Quaternion current, Quaternion? previous)
        {
            OrientationQuaternionReading?.Invoke(current, previous);
        }

        public delegate void BatteryStatusHandler(int? percentageRemaining);

        public event BatteryStatusHandler BatteryStatusReading;
        /// <summary>
        /// PrototypeMouse raises this every 100 ms from its own task.
        /// </summary>
        public void FireBatteryStatusEvent(int? percentageRemaining)
        {
           BatteryStatusReading?.Invoke(percentageRemaining);
        }


        public delegate void ErrorHandler(int messageId, string messageBoxText);

        public event ErrorHandler MessageBox;
        /// <summary>
        /// Raises the MessageBox event with an id and text for handlers to show.
        /// </summary>
        public void MessageBoxEvent(int messageId, string messageBoxText)
        {
            MessageBox?.Invoke(messageId,messageBoxText);
        }

        public delegate void ReadingTakenHandler(ushort featureIndex, double depth, Quaternion currentQuaternion, Quaternion initialQuaternion, byte Questionable);

        public event ReadingTakenHandler ReadingTaken;

        public void FireReadingTakenEvent(ushort featureIndex, double depth, Quaternion currentQuaternion, Quaternion initialQuaternion, byte Questionable)
        {
            ReadingTaken?.Invoke(featureIndex, depth, currentQuaternion, initialQuaternion, Questionable);
        }

        public delegate void FeatureIndexHandler(ushort featureIndex);

        public event FeatureIndexHandler FeatureIndex;

        public void FireFeatureIndexEvent(ushort featureIndex)
        {
            FeatureIndex?.Invoke(featureIndex);
        }
}
}
