/*
 * Base class for a device that keeps its ISerialPort open and turns incoming bytes into events.
 * The constructor starts a background loop that every three seconds reconnects a closed port or
 * drops a connection that has gathered ten read errors. Each connect starts a reader task that
 * calls the subclass's ReadPacket, hands each packet to Packet.Process and raises Connected on the
 * first packet. The disposing flag, set by Dispose, ends both loops; Depth turns the raw
 * DeviceDepth into a user-set offset in the chosen unit.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using IQLogger.Extensions;
using IQLogger.Utilities;
using Point = System.Windows.Point;
using Quaternion = System.Windows.Media.Media3D.Quaternion;

namespace IQLogger.Hardware
{
    public abstract class Mouse : MouseEvents, IDisposable
    {
        private const int MaxPacketSize = 256;
        private const int ConnectionRetryInterval = 3000;
        private readonly int ReadTimeout;
        /// <summary>
        /// Static, so it is shared by every Mouse: IsConnected sets it from whichever instance
        /// asked last, and any Disconnect clears it.
        /// </summary>
        public static bool ExposedConnect;
        private const int ReadInterval = 20;
        /// <summary>
        /// Counts read failures since the last Connect; good packets do not lower it, so ten errors
        /// spread over a session also end the reader.
        /// </summary>
        private int ExceptionCount;

        protected bool disposing;

        private ISerialPort serialPort;
        /// <summary>
        /// Null after a connect or disconnect, so the first packet that follows raises Connected.
        /// </summary>
        private Packet lastPacket;
        private Task reader;

        protected byte[] packetDelimiter;

        public BluetoothDevice BluetoothDevice { get; set; }

        public Quaternion? InitialOrientationQuaternion { get; set; }

        public Quaternion? OrientationQuaternion { get; set; }

        public Point? SurfacePosition { get; set; }

        /// <summary>
        /// Depth stores offsets as metres times 100; the Feet setter uses the matching 30.48 per
        /// foot.
        /// </summary>
        private double scale = 100;

        private double initialDeviceDepth;
        private double initialUserDepth;

        public double DeviceDepth { get; set; }


        public string FirmwareVersion { get; set; }

        /// <summary>
        /// Reads the next packet from the underlying device
        /// </summary>
        /// <returns>the packet will be supplied by the underlying instrument</returns>
        protected abstract Packet ReadPacket(ISerialPort serialPort);

        protected Mouse(BluetoothDevice bluetoothDevice, byte[] packetDelimiter, int readTimeout, ISerialPort serialPort)
        {
            this.packetDelimiter = packetDelimiter;
            this.ReadTimeout = readTimeout;
            this.BluetoothDevice = bluetoothDevice;
            this.serialPort = serialPort;
            // The loop runs for the life of the object and starts here, before a derived
            // constructor body has run.
            Task.Run(() => KeepSerialPortAlive());
        }

        public override string ToString()
        {
            return $"Mouse Device - {BluetoothDevice.Name}:{BluetoothDevice.Address} {serialPort.ToString()}";
        }

        private void Connect()
        {

            LoggingUtil.LogInfo("Connecting to mouse on port " + serialPort.Name);

            // The last connection's reader ends on its errors from the closed port before the
            // count is reset, so only one reader uses the port.
            reader?.Wait();
            ExceptionCount = 0;

                FireConnectionStatusEvent($"Connecting to {BluetoothDevice}...", null);

            serialPort.ReadTimeout = ReadTimeout;
            // A throw from Open leaves the reader unstarted and goes to KeepSerialPortAlive's
            // catch, which disconnects and retries three seconds later.
            serialPort.Open();

            FireConnectionStatusEvent($"Waiting for data on {BluetoothDevice}...", null);

            reader = Task.Run(() => ReadDataFromSerialPort());
            // Runs on the retry loop's thread after the reader task has started.
            SendInitialPacketsAfterConnect();
        }

        private void Disconnect()
        {
            LoggingUtil.LogInfo("Disconnecting from mouse on port " + serialPort.Name);
            ExposedConnect = false;
            serialPort.Close();
            lastPacket = null;
            FireDisconnectedEvent(BluetoothDevice);
        } 

        public bool IsConnected()
        {
            ExposedConnect = serialPort.IsOpen;
            return serialPort.IsOpen;
        }

        public void Dispose()
        {
            disposing = true;
            Disconnect();
            serialPort.Dispose();
        }

        public string Unit { get; set; }

        public double Depth
        {
            get
            {
                // E.g. Unit Metres with initialUserDepth 200, initialDeviceDepth 50 and
                // DeviceDepth 80 gives (200 + 80 - 50) / 100 = 2.3. Any Unit other than Metres or
                // Feet reads 0 and ignores sets.
                if (Unit == "Metres") return (initialUserDepth + DeviceDepth - initialDeviceDepth)/scale;
                if (Unit == "Feet") return (initialUserDepth + DeviceDepth - initialDeviceDepth).ToFeet();
                return 0.0;
            }
            set
            {
                if (Unit == "Metres")
                {
                    // Setting Depth makes the current DeviceDepth the zero point, so setting 2 in
                    // metres stores 200 and reads back 2 until DeviceDepth changes.
                    initialUserDepth = value*scale;
                    initialDeviceDepth = DeviceDepth;
                }
                if (Unit == "Feet")
                {
                    initialUserDepth = value*30.48; 
                    initialDeviceDepth = DeviceDepth; 
                }
            }
        }

        public void ResetInitialDeviceDepth()
        {
            // Keeps the user's offset but makes the current DeviceDepth read as exactly that
            // offset.
            initialDeviceDepth = DeviceDepth;
        }

        /// <summary>
        ///     Sends packets to this mouse device after it has been connected
        /// </summary>
        protected virtual void SendInitialPacketsAfterConnect()
        {

        }

        public virtual void StartNewLoggingSession()
        {
            
        }

        public virtual void RequestCaptureReport(ushort featureIndex)
        {
        }

        public virtual void RequestFeatureIndexReport()
        {
        }

        public virtual void EnterBootloader()
        {
        }

        protected void Write(byte[] bytes)
        {
            serialPort.Write(bytes);
        }

        private void KeepSerialPortAlive()
        {
            while (!disposing)
            {
                try
                {
                    // Each pass takes at most one action: connect when the port is closed, or
                    // disconnect after ten read errors so the next pass reconnects.
                    if (!IsConnected())
                    {
                        Connect();
                    }
                    else if (ExceptionCount >= 10)
                    {
                        LoggingUtil.LogDebug($"Disconnecting from device {ToString()} after 10 Exception counts");
                        Disconnect();
                        FireConnectionStatusEvent("Connection time out...disconnecting", "");
                    }
                }
                catch (Exception exception)
                {
                    LoggingUtil.LogException(exception);
                    Disconnect();
                    FireConnectionStatusEvent($"Unable to connect to {BluetoothDevice}", exception.Message);
                }
                finally
                {
                    // The pause follows every pass, failed ones included, so reconnect attempts
                    // are spaced three seconds apart.
                    Thread.Sleep(ConnectionRetryInterval);
                }
            }
        }


        private void ReadDataFromSerialPort()
        {
            // Ends on the tenth exception; the retry loop then closes the port on its next pass.
            while (!disposing && ExceptionCount < 10)
            {
                try
                {
                    var packet = ReadPacket(serialPort);
                    // Process runs on this reader thread, so any events it raises run their
                    // handlers here too.
                    packet.Process(this);
                    if (lastPacket == null)
                    {
                        FireConnectedEvent(BluetoothDevice);
                    }
                    lastPacket = packet;
                    Thread.Sleep(ReadInterval);
                }
                catch (Exception exception)
                {
                    LoggingUtil.LogException(exception);
                    ExceptionCount++;
                }
            }
        }
    }
}
