/*
 * Holds one discovered device as a name, a 64-bit address, a three-way IsIQLogger flag and a
 * connection flag, built either from plain values or from an InTheHand discovery record. Equality
 * is by address, falling back to the name when both addresses are zero.
 */
using InTheHand.Net;
using InTheHand.Net.Sockets;

namespace IQLogger.Hardware
{
    public class BluetoothDevice
    {
        public enum IsIQLogger { YES, NO, MAYBE }

        public BluetoothDevice(string name, long address, IsIQLogger isIqLogger)
        {
            Name = name;
            Address = address;
            IsIqLogger = isIqLogger;
            IsConnected = false;
        }

        public BluetoothDevice(BluetoothDeviceInfo bluetoothDeviceInfo, IsIQLogger isIqLogger)
        {
            Name = bluetoothDeviceInfo.DeviceName;
            Address = bluetoothDeviceInfo.DeviceAddress.ToInt64();
            IsIqLogger = isIqLogger;
            IsConnected = bluetoothDeviceInfo.Connected;
        }

        public bool Equals(BluetoothDevice rhs)
        {
            // A null rhs makes rhs?.Address null, which never equals a long, so the result is
            // false.
            if (Address == rhs?.Address)
            {
                // There are scenarios where serial ports are
                // added after bluetooth devices and the address
                // is never set
                if (Address == 0)
                {
                    return Name == rhs?.Name;
                }
                return true;
            }
            return false;
        }

        public string Name { get; }

        public long Address { get; }

        public IsIQLogger IsIqLogger { get; }

        public bool IsConnected { get; }

        public string DisplayName
        {
            // The address prints as uppercase hex, e.g. name Logger with address 0x1A2B gives
            // "Logger - 1A2B".
            get { return $"{Name} - {Address:X}"; }
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
