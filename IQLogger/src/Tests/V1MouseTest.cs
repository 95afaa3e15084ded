/*
 * A manual check that a V1 tool can be paired and reached over the Bluetooth serial port service.
 * NUnit runs it only when it is chosen explicitly.
 */
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using NUnit.Framework;

namespace IQLogger.Tests
{
    public class V1MouseTest
    {
        [Test]
        [Explicit("Needs the Windows Bluetooth stack and a tool in range at this address")]
        public void MakeSureItWorks()
        {
            var client = new BluetoothClient();
            client.DiscoverDevices();
            BluetoothSecurity.PairRequest(new BluetoothAddress(0x201408123257), "1234");
            client.Connect(new BluetoothAddress(0x201408123257), BluetoothService.SerialPort);
            client.Close();
            client.Dispose();

            // A fresh client reconnects after the first one is closed. The test has no assertions,
            // so it passes unless a call throws, and the read only happens if data is already
            // waiting.
            using var client2 = new BluetoothClient();
            client2.Connect(new BluetoothAddress(0x201408123257), BluetoothService.SerialPort);
            var stream = client2.GetStream();

            if (stream.DataAvailable)
            {
                var buf = new byte[1024];
                stream.Read(buf, 0, 1024);
            }
            client2.Close();
        }
    }
}
