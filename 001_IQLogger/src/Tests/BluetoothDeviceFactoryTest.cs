using System.IO.Ports;
using System.Linq;
using IQLogger.Hardware;
using NUnit.Framework;
using Shouldly;

namespace IQLogger.Tests
{
    public class BluetoothDeviceFactoryTest
    {
        [Test]
        [Platform(Exclude = "Win", Reason = "A Windows machine may have a Bluetooth radio, which is tried first")]
        public void WithoutABluetoothRadioTheSerialPortsAreListed()
        {
            var devices = BluetoothDeviceFactory.DiscoverDevices();

            devices.Select(x => x.Name).ShouldBe(SerialPort.GetPortNames().Distinct().OrderBy(x => x, System.StringComparer.Ordinal));
            devices.ShouldAllBe(x => x.IsIqLogger == BluetoothDevice.IsIQLogger.MAYBE && x.Address == 0);
        }
    }
}
