/*
 * Finds candidate devices and opens byte streams to them. DiscoverDevices tries a Bluetooth
 * inquiry through InTheHand first and, only when that throws, falls back to WMI
 * serial-over-Bluetooth entries, then a registry tree, then every serial port name. create turns a
 * chosen device into an ISerialPort: a COM name gets a System.IO.Ports port, anything else a
 * Bluetooth serial-service client built from the address. Both port kinds share the reading code
 * in AbstractSerialPort, and both open under the same static lock as discovery, so a scan and an
 * open never overlap.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using IQLogger.Utilities;
using Microsoft.Win32;

namespace IQLogger.Hardware
{
    internal class BluetoothDeviceFactory
    {
        /// <summary>
        /// Static, so it is shared by DiscoverDevices and the Open of every port instance.
        /// </summary>
        private static readonly object discoveryLock = new object();

        /// <summary>
        /// Cleared the first time an InTheHand inquiry throws, and nothing in this class sets it
        /// back, so SupportsDiscovery reports false from then on.
        /// </summary>
        private static bool SupportsInTheHand = true;

        /// <summary>
        /// Builds the ISerialPort reads on whatever Stream a subclass returns from GetStream;
        /// subclasses supply opening, closing and the stream. An end of stream or a short read
        /// becomes an exception here rather than a short result.
        /// </summary>
        internal abstract class AbstractSerialPort : ISerialPort
        {
            public string Name { get; set; }

            public int ReadTimeout { get; set; }

            public abstract int BytesToRead { get; }
            public abstract bool IsOpen { get; }

            public abstract void Open();
            public abstract void Close();
            public abstract void Dispose();

            protected abstract Stream GetStream();

            public byte ReadByte()
            {
                // ReadByte returns -1 at end of stream, which is reported as a TimeoutException.
                int inByte = GetStream().ReadByte();
                if (inByte == -1)
                {
                    throw new TimeoutException("End of stream reached");
                }
                return (byte) inByte;
            }

            public byte[] ReadBytes(int count)
            {
                Stream stream = GetStream();
                var result = new byte[count];

                int bytesRead;
                int offset = 0;
                int totalBytesRead = 0;
                // Stream.Read returns 0 at end of stream, so the loop ends through the count check,
                // the end of the stream or the stream's read timeout.
                while ((bytesRead = stream.Read(result, offset, count - offset)) > 0 && totalBytesRead < count)
                {
                    totalBytesRead += bytesRead;
                    offset += bytesRead;
                }
                // Reached when Read returned 0 before count bytes arrived; the partial data is
                // dropped and the port's ToString is logged.
                if (totalBytesRead < count)
                {
                    IQLogger.Utilities.LoggingUtil.LogError(string.Format("Unable to read {0} bytes from stream on device {1}", count, ToString()));
                    throw new Exception(string.Format("Unable to read {0} bytes from stream.", count));
                }
                return result;
            }

            /// <summary>
            /// Reads byte by byte until the last value.Length bytes match value, reading at most
            /// 1024 bytes. On a match the returned array holds exactly the pattern's bytes; the
            /// bytes before it are consumed and not kept. An empty value throws
            /// IndexOutOfRangeException on the first byte, since buffer has no slots.
            /// </summary>
            public byte[] ReadTo(byte[] value)
            {
                Stream stream = GetStream();
                var buffer = new byte[value.Length];

                int index = 0;
                // i is tested before it is incremented from 0, so the body runs 1024 times; 1024
                // bytes without a match end in the TimeoutException below.
                for (var i = 0; i++ < 1024;)
                {
                    int inByte = stream.ReadByte();
                    if (inByte == -1)
                    {
                        IQLogger.Utilities.LoggingUtil.LogError("End of stream reached while reading stream for device " + ToString());
                        throw new TimeoutException("End of stream reached");
                    }
                    buffer[index] = (byte) inByte;

                    // A mismatch resets to the start of the pattern, keeping the current byte when
                    // it is the pattern's first byte, so a run such as FC FC 5A still matches on the
                    // second FC.
                    if ((buffer[index] & 0xFF) != (value[index] & 0xFF) || index > value.Length - 1)
                    {
                        index = (buffer[index] & 0xFF) == (value[0] & 0xFF) ? 1 : 0;
                    }
                    else if (index == value.Length - 1)
                    {
                        // index reaches the last position only after every earlier position
                        // matched in order, so buffer now equals value.
                        return buffer;
                    }
                    else
                    {
                        index++;
                    }
                }
                IQLogger.Utilities.LoggingUtil.LogError("Unable to find specified pattern in the stream for device " + ToString());
                throw new TimeoutException("Unable to find specified pattern in the stream");
            }

            public void Write(byte[] bytes)
            {
                // A write to a closed port is skipped with no exception, so the caller is not told
                // the bytes were not sent.
                if (IsOpen)
                {
                    GetStream().Write(bytes, 0, bytes.Length);
                }
            }
        }

        /// <summary>
        /// Wraps a System.IO.Ports SerialPort opened by the device's name, so that name must be a
        /// port name such as COM5.
        /// </summary>
        private class ComSerialPort : AbstractSerialPort
        {
            private SerialPort port;

            public static SerialPort NewSerialPort(string Name)
            {
                return new SerialPort(Name);
            }

            public ComSerialPort(BluetoothDevice bluetoothDevice)
            {
                Name = bluetoothDevice.Name;
                port = NewSerialPort(Name);
            }

            public override int BytesToRead => port.BytesToRead;
            public override bool IsOpen => port.IsOpen;

            public override string ToString()
            {
                return "ComSerialPort - " + Name;
            }

            protected override Stream GetStream()
            {
                return port.BaseStream;
            }

            public override void Dispose()
            {
                port.Dispose();
            }

            public override void Open()
            {
                lock (discoveryLock)
                {
                    // BaseStream exists only once the port is open, so the timeouts are set after
                    // Open; reads use ReadTimeout and writes wait up to 1000 ms.
                    port.Open();
                    port.BaseStream.ReadTimeout = ReadTimeout;
                    port.BaseStream.WriteTimeout = 1000;
                }
            }

            public override void Close()
            {
                // A disposed SerialPort cannot be opened again, so a fresh one with the same name
                // replaces it and a later Open can reconnect.
                port.Close();
                port.Dispose();
                port = NewSerialPort(Name);
            }
        }

        /// <summary>
        /// Connects to the device's address over the Bluetooth serial port service with an
        /// InTheHand BluetoothClient, pairing with a fixed pin first.
        /// </summary>
        private class InTheHandSerialPort : AbstractSerialPort
        {
            private BluetoothClient client;
            private readonly BluetoothAddress address;
            private readonly string pin;

            public InTheHandSerialPort(BluetoothDevice bluetoothDevice)
            {
                Name = bluetoothDevice.Name;
                client = new BluetoothClient();
                address = new BluetoothAddress(bluetoothDevice.Address);
                pin = "1234";
            }

            public override int BytesToRead => client.Client.Available;
            public override bool IsOpen => client.Connected;

            public override string ToString()
            {
                return $"BluetoothSerialPort - {Name}:{address}:{pin}";
            }

            protected override Stream GetStream()
            {
                return client.GetStream();
            }

            public override void Dispose()
            {
                client.Dispose();
            }

            public override void Open()
            {
                lock (discoveryLock)
                {
                    // The device is paired with the pin before Connect so the connection can use it.
                    if (!string.IsNullOrEmpty(pin))
                        BluetoothSecurity.PairRequest(address, pin);
                    // Connect blocks until the link is up or throws; a throw reaches the caller of
                    // Open, such as Mouse's retry loop.
                    client.Connect(address, BluetoothService.SerialPort);
                    client.GetStream().ReadTimeout = ReadTimeout;
                }
            }

            public override void Close()
            {
                // As with the COM port, a new client replaces the disposed one so Open can run
                // again.
                client.Close();
                client.Dispose();
                client = new BluetoothClient();
            }
        }

        public static bool SupportsDiscovery()
        {
            return SupportsInTheHand;
        }

        /// <summary>
        /// Names from the WMI, registry or port-name fallbacks begin with COM and open as serial
        /// ports; inquiry names open by address. The check is case-sensitive, so a name beginning
        /// com takes the Bluetooth path.
        /// </summary>
        public static ISerialPort create(BluetoothDevice bluetoothDevice)
        {
            if (bluetoothDevice.Name.StartsWith("COM"))
            {
                return new ComSerialPort(bluetoothDevice);
            }
            return new InTheHandSerialPort(bluetoothDevice);
        }

        public static BluetoothDevice[] DiscoverDevices()
        {
            // Held for the whole scan so no port opens mid-inquiry. The fallbacks run only when
            // the InTheHand call throws, not when it returns an empty array.
            lock (discoveryLock)
            {
                try
                {
                    return GetBluetoothDeviceFromInTheHand();
                }
                catch (Exception e)
                {
                    SupportsInTheHand = false;

                    LoggingUtil.LogInfo(e.ToString());

                    // Bluetooth isn't supported, try using RegistryKeys and WMI
                    try
                    {
                        LoggingUtil.LogInfo("Bluetooth Client Failed, Using System Management");
                        BluetoothDevice[] b = GetSerialPortsFromSystemManagement();
                        // An empty result moves on to the next source, as an exception does.
                        if (b.Any()) return b;
                    }
                    catch (Exception generalException)
                    {
                        LoggingUtil.LogInfo(generalException.ToString());

                    }
                    try
                    {
                        LoggingUtil.LogInfo("ManagementObjectSearcher Failed, Using Registry");
                        BluetoothDevice[] b = GetSerialPortsFromRegistry();
                        if (b.Any()) return b;
                    }
                    catch (Exception generalException)
                    {
                        LoggingUtil.LogInfo(generalException.ToString());

                    }
                    LoggingUtil.LogInfo("Registry Failed, Using All Serial Ports");
                    // The last resort: every port name with address 0 and MAYBE, or an empty array
                    // when there are none; its exceptions are not caught here.
                    return GetAllSerialPortDevices();
                }
            }
        }

        private static BluetoothDevice[] GetAllSerialPortDevices()
        {
            var portNames = SerialPort.GetPortNames();
            List<BluetoothDevice> result = new List<BluetoothDevice>();
            // The SortedSet drops duplicate names and sorts them as strings, so COM10 comes before
            // COM3.
            foreach (var portName in new SortedSet<string>(portNames))
            {
                LoggingUtil.LogInfo(" Serial Port - " + portName);
                result.Add(new BluetoothDevice(portName, 0, BluetoothDevice.IsIQLogger.MAYBE));
            }

            return result.ToArray();
        }

        /// <summary>
        /// A missing key makes OpenSubKey return null and the next call throw
        /// NullReferenceException, which DiscoverDevices catches before its last fallback.
        /// </summary>
        private static BluetoothDevice[] GetSerialPortsFromRegistry()
        {
            var result = new List<BluetoothDevice>();

            using RegistryKey software = Registry.CurrentUser.OpenSubKey("Software");
            using RegistryKey toshiba = software.OpenSubKey("Toshiba");
            using RegistryKey bluetoothStack = toshiba.OpenSubKey("BluetoothStack");
            foreach (string skName in bluetoothStack.GetSubKeyNames())
            {
                using RegistryKey sk = bluetoothStack.OpenSubKey(skName);
                FindToshibaComPorts(sk, skName, result);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Depth-first over the whole subtree: children are searched before the key itself, and
        /// each key whose own name starts with com, in any case, is checked for an address value.
        /// </summary>
        private static void FindToshibaComPorts(RegistryKey rk, string name, List<BluetoothDevice> results)
        {
            LoggingUtil.LogInfo($"FindToshibaComPorts - {rk.Name}");

            foreach (var subKey in rk.GetSubKeyNames())
            {
                using RegistryKey sk = rk.OpenSubKey(subKey);
                FindToshibaComPorts(sk, subKey, results);
            }
            if (name.StartsWith("com", StringComparison.OrdinalIgnoreCase))
            {
                FindToshibaBTDevices(rk, name, results);
            }
        }

        private static void FindToshibaBTDevices(RegistryKey rk, string name, List<BluetoothDevice> results)
        {
            var valueNames = rk.GetValueNames();
            foreach (var valueName in valueNames)
            {
                if (rk.GetValueKind(valueName) == RegistryValueKind.Binary
                    && valueName.Equals("bdaddr", StringComparison.OrdinalIgnoreCase))
                {
                    var bytes = (byte[]) rk.GetValue(valueName);
                    // The bytes become one hex string in stored order, e.g. 00-1A-7D-DA-71-13
                    // gives 001A7DDA7113, which parses as the address. More than 8 bytes overflows
                    // long.Parse and ends the registry source.
                    string addrString = BitConverter.ToString(bytes).Replace("-", string.Empty);
                    LoggingUtil.LogInfo($"FindToshibaBTDevices - {name} = {addrString}");

                    var address = long.Parse(addrString, NumberStyles.HexNumber);
                    results.Add(new BluetoothDevice(name, address, BluetoothDevice.IsIQLogger.MAYBE));
                }
            }
        }

        private static BluetoothDevice[] GetSerialPortsFromSystemManagement()
        {
            var result = new List<BluetoothDevice>();

            // ConfigManagerErrorCode 0 leaves out devices that report a configuration error.
            using var searcher = new ManagementObjectSearcher(new SelectQuery(
                "SELECT * FROM Win32_PnPEntity WHERE ConfigManagerErrorCode = 0" +
                " AND Caption LIKE 'Standard Serial over Bluetooth link%'"));

            if (searcher != null)
            {
                using ManagementObjectCollection devices = searcher.Get();
                foreach (ManagementObject device in devices)
                {
                    string caption = device.GetPropertyValue("Caption").ToString();
                    // The port name is cut from the last "(COM" in the caption, e.g. "Standard
                    // Serial over Bluetooth link (COM5)" gives COM5. A caption without "(COM"
                    // makes Substring throw, which ends this source.
                    string portname = caption.Substring(caption.LastIndexOf("(COM"))
                        .Replace("(", string.Empty).Replace(")", string.Empty);
                    var tokens = device.GetPropertyValue("PNPDeviceID").ToString().Split('&');
                    // The address is the first 12 hex digits of the last &-separated token of the
                    // device ID, e.g. a last token 001A7DDA7113_C00000000 gives 0x001A7DDA7113;
                    // entries that parse to 0 are skipped.
                    var address = long.Parse(tokens[tokens.Length - 1].Substring(0, 12), NumberStyles.HexNumber);
                    if (address != 0)
                    {
                        result.Add(new BluetoothDevice(portname, address, BluetoothDevice.IsIQLogger.MAYBE));
                    }
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Case-sensitive substring checks, so a name such as iq logger is classed NO.
        /// </summary>
        private static bool DeviceNameIsIqLogger(string name)
        {
            return name.Contains("logIT") || name.Contains("IQ Logger") || name.Contains("IQ-LOGGER");
        }

        private static BluetoothDevice[] GetBluetoothDeviceFromInTheHand()
        {
            BluetoothDeviceInfo[] devices;
            BluetoothDevice[] result;
            using (var radio = new BluetoothClient())
            {
                radio.InquiryLength = TimeSpan.FromSeconds(1);

                devices = radio.DiscoverDevices().ToArray();

                // Devices found here are classed YES or NO, unlike the MAYBE of the fallbacks. The
                // returned list comes from a second one-second inquiry, sorted by display string;
                // the first inquiry's array feeds only the in-range log lines below.
                result =
                    radio.DiscoverDevices()
                        .Select(x => new BluetoothDevice(x, DeviceNameIsIqLogger(x.DeviceName) ? BluetoothDevice.IsIQLogger.YES : BluetoothDevice.IsIQLogger.NO))
                        .OrderBy(x => x.ToString()).ToArray();

                foreach (BluetoothDevice someDevice in result)
                {
                    LoggingUtil.LogInfo($"Bluetooth Device found: {someDevice.Name}:{someDevice.Address}");
                }

                foreach (BluetoothDeviceInfo bluetoothDeviceInfo in devices)
                {
                    LoggingUtil.LogInfo($"Bluetooth Device In Range: {bluetoothDeviceInfo.DeviceName}:{bluetoothDeviceInfo.DeviceAddress} ({bluetoothDeviceInfo.ClassOfDevice}");

                }
            }
            return result;
        }
    }
}
