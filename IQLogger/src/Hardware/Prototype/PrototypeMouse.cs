/*
 * A Mouse whose packets are framed as two ignored bytes, a major and a minor type byte, then a
 * read up to a fixed four-byte delimiter, with decoding left to PrototypePacket.ConstructPacket.
 */
using IQLogger.Hardware.Prototype.Packets;

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using IQLogger.Utilities;

namespace IQLogger.Hardware.Prototype
{
    public class PrototypeMouse : Mouse 
    {
        public PrototypeMouse(BluetoothDevice bluetoothDevice, int readTimeout, ISerialPort serialPort)
            : base(bluetoothDevice, new byte[]{0x10, 0x0D, 0x00, 0x00}, readTimeout, serialPort)
        {
            Status = new Dictionary<int,StatusPacket>();
           
            // Reports a battery value every 100 ms until disposed: 99, 98 and so on down to 0,
            // after which the uint wraps and the modulo keeps results within 0 to 100.
            Task.Run(() =>
            {
                uint count = 100;
                while (!disposing)
                {
                    FireBatteryStatusEvent((int)((--count)%101));
                    Thread.Sleep(100);
                }
            });
        }

        public AccelerometerPacket Accelerometer { get; set; }

        public GyroscopePacket Gyroscope { get; set; }

        public MagneticFieldPacket MagneticField { get; set; }

        public OrientationAnglePacket OrientationAngle { get; set; }
        public IDictionary<int,StatusPacket> Status { get; set; }

        protected override Packet ReadPacket(ISerialPort serialPort)
        {
            serialPort.ReadByte(); // junk byte (8 bit pipe?)
            serialPort.ReadByte(); // junk byte (8 bit pipe?)
            var major = serialPort.ReadByte();
            var minor = serialPort.ReadByte();
            // ReadTo consumes bytes through the delimiter and returns the matched bytes.
            var bytes = serialPort.ReadTo(packetDelimiter);
            return PrototypePacket.ConstructPacket(major, minor, bytes);
        }
    }
}
