/*
 * Pins down how BluetoothDevice keeps its name, address and IsIQLogger flag, and how its Equals
 * decides identity. The constructor cases check that what goes in comes back unchanged and that a
 * new device reports not connected. The equality cases show the rule. A nonzero address alone
 * decides, whatever the name or flag. With an address of 0, the names are compared instead, and
 * null compares unequal.
 */
using NUnit.Framework;
using InTheHand.Net.Sockets;
using InTheHand.Net;
using Shouldly;
using IQLogger.Hardware;

namespace IQLogger.Tests
{
    public class BluetoothDeviceTest
    {
        /// <summary>
        /// The three cases cover each IsIQLogger value, and the COM3 case pairs a port-style name
        /// with address 0.
        /// </summary>
        [TestCase("name", 0x3FE12889A, BluetoothDevice.IsIQLogger.NO)]
        [TestCase("COM3", 0L, BluetoothDevice.IsIQLogger.MAYBE)]
        [TestCase("EXAMPLE IQLogger", 0x3FE12889A, BluetoothDevice.IsIQLogger.YES)]
        public void KeepsTheNameAddressAndFlagItIsBuiltWith(string name, long address, BluetoothDevice.IsIQLogger isIQLogger)
        {
            var device = new BluetoothDevice(name, address, isIQLogger);

            device.Name.ShouldBe(name);
            device.Address.ShouldBe(address);
            device.IsIqLogger.ShouldBe(isIQLogger);
            device.Equals(device).ShouldBe(true);
            device.IsConnected.ShouldBe(false);
        }

        /// <summary>
        /// NUnit skips this test on other platforms, since building a BluetoothDeviceInfo needs the
        /// Windows stack.
        /// </summary>
        [Platform("Win", Reason = "BluetoothDeviceInfo needs the Windows Bluetooth stack")]
        [TestCase("00:03:FE:12:88:9A", 0x3FE12889A, BluetoothDevice.IsIQLogger.YES)]
        public void TakesTheNameAndAddressOfABluetoothDeviceInfo(string name, long address, BluetoothDevice.IsIQLogger isIQLogger)
        {
            // The expected name is the address written as six colon-separated hex bytes, so for
            // this device info the Name comes out as that text.
            var device = new BluetoothDevice(new BluetoothDeviceInfo(new BluetoothAddress(address)), isIQLogger);

            device.Name.ShouldBe(name);
            device.Address.ShouldBe(address);
            device.IsIqLogger.ShouldBe(isIQLogger);
            device.Equals(device).ShouldBe(true);
            device.IsConnected.ShouldBe(false);
        }

        [Test]
        public void DifferentAddressesAreUnequal()
        {
            var bt1 = new BluetoothDevice("name", 0x3FE12889A, BluetoothDevice.IsIQLogger.NO);
            var bt2 = new BluetoothDevice("name", 0x3FE12889B, BluetoothDevice.IsIQLogger.NO);

            bt1.Equals(bt2).ShouldBe(false);
            bt2.Equals(bt1).ShouldBe(false);
        }

        [Test]
        public void TheSameAddressIsEqualWhateverTheName()
        {
            var bt1 = new BluetoothDevice("EXAMPLE IQLogger", 0x3FE12889A, BluetoothDevice.IsIQLogger.YES);
            var bt2 = new BluetoothDevice("name", 0x3FE12889A, BluetoothDevice.IsIQLogger.NO);

            bt1.Equals(bt2).ShouldBe(true);
            bt2.Equals(bt1).ShouldBe(true);
        }

        [Test]
        public void WithoutAnAddressEqualNamesAreEqual()
        {
            // Both addresses are 0 and the flags differ, so only the matching names can make these
            // two equal.
            var bt1 = new BluetoothDevice("name", 0, BluetoothDevice.IsIQLogger.YES);
            var bt2 = new BluetoothDevice("name", 0, BluetoothDevice.IsIQLogger.MAYBE);

            bt1.Equals(bt2).ShouldBe(true);
            bt2.Equals(bt1).ShouldBe(true);
        }

        [Test]
        public void WithoutAnAddressDifferentNamesAreUnequal()
        {
            var bt1 = new BluetoothDevice("COM3", 0, BluetoothDevice.IsIQLogger.YES);
            var bt2 = new BluetoothDevice("COM4", 0, BluetoothDevice.IsIQLogger.MAYBE);

            bt1.Equals(bt2).ShouldBe(false);
            bt2.Equals(bt1).ShouldBe(false);
        }

        [Test]
        public void NullIsUnequal()
        {
            var bt1 = new BluetoothDevice("COM3", 0, BluetoothDevice.IsIQLogger.YES);

            bt1.Equals(null).ShouldBe(false);
        }
    }
}
