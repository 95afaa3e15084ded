/*
 * Talks to the V1 device over a serial port using framed packets: two delimiter bytes, a type
 * byte, a length byte, the payload and a two-byte checksum. ReadPacket validates and parses each
 * incoming frame, then at once sends any acknowledgement the packet asks for; SendPacket frames
 * request packets and remembers the last one sent. Both directions share CalculateChecksum, so the
 * two must stay in step. Connecting sends a version request and then the current date and time.
 */
using System;
using System.IO;
using System.Linq;
using IQLogger.Hardware.V1.Packets;
using IQLogger.Utilities;

namespace IQLogger.Hardware.V1
{
    public class V1Mouse : Mouse
    {
        /// <summary>
        /// Last request written by SendPacket, acknowledgements and resends included; ReadPacket
        /// writes it again when an error packet arrives. Null until the first send.
        /// </summary>
        private V1RequestPacket lastSendPacket;

        public UserInterface.MouseDisplay MouseDisp { get; set; }

        public V1Mouse(BluetoothDevice bluetoothDevice, int readTimeout, ISerialPort serialPort)
            : base(bluetoothDevice, new byte[] { 0xFC, 0x5A }, readTimeout, serialPort)
        {
        }

        protected override void SendInitialPacketsAfterConnect()
        {
            SendPacket(new RequestVersionInfoPacket());
            SendPacket(new DateTimePacket());
        }

        public override void StartNewLoggingSession()
        {
            LoggingUtil.LogInfo("Starting new session");
            SendPacket(new StartNewLogginSessionPacket());
            SendPacket(new ResetDepthPacket());
        }

        public override void RequestCaptureReport(ushort featureIndex)
        {
            LoggingUtil.LogInfo(string.Format("Requesting capture report {0}", featureIndex));
            SendPacket(new RequestCaptureReportPacket(featureIndex));
        }

        public override void RequestFeatureIndexReport()
        {
            LoggingUtil.LogInfo("Requesting feature index report");
            SendPacket(new RequestFeatureIndexReportPacket());
        }

        public override void EnterBootloader()
        {
            LoggingUtil.LogInfo("Entering bootloader mode");
            SendPacket(new BootloaderPacket());
        }

        protected override Packet ReadPacket(ISerialPort serialPort)
        {
            // Read packet length
            byte[] delimiter = serialPort.ReadTo(packetDelimiter);

            // Anything other than the delimiter means the read is out of step with the frames; the
            // exception propagates and nothing is parsed or acknowledged.
            if (!delimiter.SequenceEqual(packetDelimiter))
            {
                throw new Exception(string.Format("Stream out of sync. Delimiter {0:X2} {1:X2}", delimiter[0], delimiter[1]));
            }

            // read type and length
            byte type = serialPort.ReadByte();
            // Length is a single byte, so a payload holds 0 to 255 bytes.
            byte length = serialPort.ReadByte();
            byte[] data = serialPort.ReadBytes(length);

            // read checksum - endianness is reversed on the device
            ushort receivedChecksum = BitConverter.ToUInt16(serialPort.ReadBytes(2).Reverse().ToArray(), 0);

            // The received bytes were reversed before conversion, so on a little-endian host the
            // first wire byte becomes the high byte, matching the big-endian checksum SendPacket
            // writes.
            ushort calculatedChecksum = CalculateChecksum(type, length, data);
            if (receivedChecksum != calculatedChecksum)
            {
                throw new Exception(string.Format("Checksum error {0} != {1} Delimiter {2:0x2} {3:0x2} type={4} length={5}", receivedChecksum, calculatedChecksum, delimiter[0], delimiter[1], type, length));
            }

            // Unknown types throw NotSupportedException here, before any acknowledgement is sent.
            V1Packet packet = V1Packet.ConstructPacket(type, data);

            // device erroneously sending the wrong message type with acknowledge packets, so just resend
            // last request packet sent and move on
            if (packet.Type == V1Packet.ERROR_PACKET)
            {
                if (this.lastSendPacket != null)
                {
                    SendPacket(this.lastSendPacket);
                }
            }

            // Sent only after parsing succeeds; packets whose GetAcknowledgementPacket returns
            // null, such as stream or battery reports, get none.
            var acknowledgement = packet.GetAcknowledgementPacket();
            if (acknowledgement != null)
            {
                SendPacket(acknowledgement);
            }

            return packet;
        }

        private void SendPacket(V1RequestPacket packet)
        {
            // Written big-endian; the two single bytes use the plain byte overload.
            using (MemoryStream ms = new MemoryStream())
            using (var writer = new BigEndianBinaryWriter(ms))
            {
                byte[] data = packet.ToByteArray();
                // The checksum covers delimiter, type, length and payload; the byte cast means the
                // payload must stay under 256 bytes.
                ushort checksum = CalculateChecksum(packet.Type, (byte)data.Length, data);

                writer.Write(packetDelimiter);
                writer.Write(packet.Type);
                writer.Write((byte)data.Length);
                writer.Write(data);
                writer.Write(checksum);

                Write(ms.ToArray());
            }
            lastSendPacket = packet;
        }

        /// <summary>
        /// Two running sums modulo 255 over delimiter, type, length and payload, in that order: ckA
        /// adds each byte and ckB adds each new ckA, with ckB packed into the high byte. Example:
        /// with ckA at 250 and ckB at 100, a byte of 10 makes ckA 260 % 255 = 5 and ckB 105.
        /// </summary>
        private ushort CalculateChecksum(byte type, byte length, byte[] data)
        {
            int ckA = 0;
            int ckB = 0;

            foreach (byte b in packetDelimiter)
            {
                ckA = (ckA + b) % 255;
                ckB = (ckB + ckA) % 255;
            }

            ckA = (ckA + type) % 255;
            ckB = (ckB + ckA) % 255;

            ckA = (ckA + length) % 255;
            ckB = (ckB + ckA) % 255;

            foreach (byte b in data)
            {
                ckA = (ckA + b) % 255;
                ckB = (ckB + ckA) % 255;
            }

            return (ushort)((ckB << 8) | ckA);
        }
    }
}
