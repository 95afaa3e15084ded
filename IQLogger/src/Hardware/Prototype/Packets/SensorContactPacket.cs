using System.IO;

namespace IQLogger.Hardware.Prototype.Packets
{
    /// <summary>
    /// Device has or has lost contact with the surface
    /// </summary>
    public class SensorContactPacket : StatusPacket
    {
        public SensorContactPacket(byte major, byte minor, BinaryReader reader)
            : base(major, minor, reader)
        {
        }

        public override void Process(Mouse mouse)
        {
            // check low byte of status to see if there is contact
            if ((Status & 0xFF) >= 24)
            {
                mouse.FireSensorContactEvent();
            }
            else
            {
                mouse.FireOnSensorLostContactEvent();
            }

            base.Process(mouse);
        }

        public override string ToString()
        {
            return string.Format("Sensor Contact ({0}, {1})", Minor, Status);
        }
    }
}
