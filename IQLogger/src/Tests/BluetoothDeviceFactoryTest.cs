/*
 * Tests BluetoothDeviceFactory: device discovery without a Bluetooth radio, and the reading rules
 * of its AbstractSerialPort, run over an in-memory stream in place of a real port.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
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
            // Each name from GetPortNames is expected once, in ordinal order (COM10 before COM3),
            // each marked MAYBE with address 0.
            var devices = BluetoothDeviceFactory.DiscoverDevices();

            devices.Select(x => x.Name).ShouldBe(SerialPort.GetPortNames().Distinct().OrderBy(x => x, System.StringComparer.Ordinal));
            devices.ShouldAllBe(x => x.IsIqLogger == BluetoothDevice.IsIQLogger.MAYBE && x.Address == 0);
        }

        /// <summary>
        /// The factory ports' reading rules over a stream that holds only the given bytes.
        /// </summary>
        private class MemorySerialPort : BluetoothDeviceFactory.AbstractSerialPort
        {
            private readonly Stream stream;

            public MemorySerialPort(params byte[] bytes)
            {
                stream = new MemoryStream(bytes);
            }

            /// <summary>
            /// Counts what is left in the stream, so no bytes are reported once it is read to the
            /// end.
            /// </summary>
            public override int BytesToRead => (int)(stream.Length - stream.Position);
            public override bool IsOpen => true;
            public override void Open() { }
            public override void Close() { }
            public override void Dispose() { }
            protected override Stream GetStream() => stream;
        }

        [Test]
        public void ReadToFindsADelimiterThatFollowsItsOwnFirstByte()
        {
            // The first 0xFC fails as a match when another 0xFC follows instead of 0x5A, and that
            // second 0xFC must be taken as the delimiter's start; only the delimiter is returned
            // and 0x07 stays unread.
            var port = new MemorySerialPort(0x01, 0xFC, 0xFC, 0x5A, 0x07);

            port.ReadTo(new byte[] { 0xFC, 0x5A }).ShouldBe(new byte[] { 0xFC, 0x5A });
            port.ReadByte().ShouldBe((byte)0x07);
        }

        [Test]
        public void ReadBytesThrowsWhenTheStreamEndsFirst()
        {
            var port = new MemorySerialPort(0x01, 0x02, 0x03);

            port.ReadBytes(2).ShouldBe(new byte[] { 0x01, 0x02 });
            // Only one byte is left for a two-byte read; running it on a task means a read that
            // waits instead of throwing fails after ten seconds rather than hanging the test, and
            // Wait wraps its exception in AggregateException.
            var read = Task.Run(() => port.ReadBytes(2));
            Should.Throw<AggregateException>(() => read.Wait(TimeSpan.FromSeconds(10)));
        }
    }
}
