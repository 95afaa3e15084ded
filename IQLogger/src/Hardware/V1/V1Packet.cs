/*
 * Base for every V1 packet, holding the one-byte type code and the shared logic that turns device
 * readings into mouse state and events. Incoming payloads reach ConstructPacket, which wraps them
 * in a big-endian reader and picks the packet class by type; the mouse then calls Process, which
 * is routed to the V1Mouse overload. Stream, capture and button reports use the depth, quaternion
 * and button helpers, so they update the mouse the same way.
 */
using System;
using System.IO;
using System.Windows.Media.Media3D;
using IQLogger.Utilities;

namespace IQLogger.Hardware.V1
{
    public abstract class V1Packet : Packet
    {
        protected V1Packet(byte type)
        {
            Type = type;
        }

        public byte Type { get; set; }

        public abstract void Process(V1Mouse mouse);

        public override void Process(Mouse mouse)
        {
            // The cast throws InvalidCastException if any other kind of Mouse is passed.
            Process((V1Mouse)mouse);
        }

        public virtual V1RequestPacket GetAcknowledgementPacket()
        {
            // Null means no acknowledgement; report packets override this to ask for one.
            return null;
        }

        /// <summary>
        /// Depth is stored both as DeviceDepth and as the Y of a surface position with X fixed at
        /// 0; on the first position the initial depth is reset after the event fires.
        /// </summary>
        protected void ProcessDepth(V1Mouse mouse, float depth)
        {
            mouse.DeviceDepth = depth;
            var prevSurfacePosition = mouse.SurfacePosition;
            mouse.SurfacePosition = new System.Windows.Point(0, depth);
            mouse.FireSurfacePositionEvent(mouse.SurfacePosition.Value, prevSurfacePosition);

            if (!prevSurfacePosition.HasValue)
            {
                mouse.ResetInitialDeviceDepth();
            }
        }

        protected void ProcessQuaternion(V1Mouse mouse, float quaternionX, float quaternionY, float quaternionZ, float quaternionW)
        {
            if (!mouse.InitialOrientationQuaternion.HasValue)
            {
                // The first reference is the identity quaternion, not the first reading.
                mouse.InitialOrientationQuaternion = new Quaternion(0.0f, 0.0f, 0.0f, 1.0f);
            }

            // Captured before the overwrite; null on the first reading.
            Quaternion? prevQuaternion = mouse.OrientationQuaternion;
            mouse.OrientationQuaternion = new Quaternion(quaternionX, quaternionY, quaternionZ, quaternionW);

            mouse.FireOrientationQuaternionEvent(mouse.OrientationQuaternion.Value, prevQuaternion);
        }

        /// <summary>
        /// Bits 0 and 1 drive the right button and bits 6 and 7 the left, with double click taking
        /// precedence over single click in each pair. Examples: 0x02 fires a right double click,
        /// 0x03 fires nothing on the right, 0x41 fires a right click and a left click, 0x44 fires
        /// no left event because bit 2 is set.
        /// </summary>
        protected void ProcessButtonStatus(V1Mouse mouse, byte buttonStatus)
        {
            if ((buttonStatus & 0x0003) == 0x0003)
            {
                // Ignore if all buttons are pressed
            }
            else
            {
                if ((buttonStatus & 0x0002) == 0x0002)
                {
                    mouse.FireRightDoubleClickEvent();
                }
                else if ((buttonStatus & 0x0001) == 0x0001)
                {
                    mouse.FireRightClickEvent();
                }
            }

            // Left events are skipped when any of bits 2 to 5 is set or when bits 6 and 7 are both
            // set.
            if (((buttonStatus & 0x000C) == 0x000C) ||
                ((buttonStatus & 0x0008) == 0x0008) ||
                ((buttonStatus & 0x0004) == 0x0004) ||
                ((buttonStatus & 0x0030) == 0x0030) ||
                ((buttonStatus & 0x0020) == 0x0020) ||
                ((buttonStatus & 0x0010) == 0x0010) ||
                ((buttonStatus & 0x00C0) == 0x00C0))
            {
                // Ignore if all buttons are pressed
            }
            else
            {
                if ((buttonStatus & 0x0080) == 0x0080)
                {
                    mouse.FireLeftDoubleClickEvent();
                }
                else if ((buttonStatus & 0x0040) == 0x0040)
                {
                    mouse.FireLeftClickEvent();
                }
            }
        }

        /// <summary>
        /// The reader is disposed on return; constructors read all their fields at once, so nothing
        /// needs the stream afterwards, and bytes beyond what a constructor reads are ignored.
        /// </summary>
        public static V1Packet ConstructPacket(byte type, byte[] data)
        {
            using (MemoryStream ms = new MemoryStream(data))
            using (var reader = new BigEndianBinaryReader(ms))
            {
                return ConstructPacket(type, reader);
            }
        }

        public static V1Packet ConstructPacket(byte type, BinaryReader reader)
        {
            // Only types the device sends are handled; request types such as
            // REQUEST_CAPTURE_REPORT_PACKET fall to the default and throw.
            switch (type)
            {
                case DEVICE_ACKNOWLEDGEMENT_PACKET:
                    return new Packets.DeviceAcknowledgementPacket(type, reader);

                case STREAM_REPORT_PACKET:
                    return new Packets.StreamReportPacket(type, reader);

                case CAPTURE_REPORT_PACKET:
                    return new Packets.CaptureReportPacket(type, reader);

                case BATTERY_STATUS_PACKET:
                    return new Packets.BatteryStatusPacket(type, reader);

                case ERROR_PACKET:
                    return new Packets.ErrorPacket(type, reader);

                case DEBUG_REPORT_PACKET:
                    return new Packets.DebugReportPacket(type, reader);

                case BUTTON_STATUS_REPORT_PACKET:
                    return new Packets.ButtonStatusReportPacket(type, reader);

                case ERROR_REPORT_PACKET:
                    return new Packets.ErrorReportPacket(type, reader);

                case VERSION_INFO_PACKET:
                    return new Packets.VersionInfoPacket(type, reader);

                case FEATURE_INDEX_PACKET:
                    return new Packets.FeatureIndexReportPacket(type, reader);

                default:
                    throw new NotSupportedException(string.Format("Unsupported message type {0}", type));
            }
        }

        /// <summary>
        /// Codes for both directions share one byte space; values used as case labels above must
        /// stay distinct, or the switch will not compile.
        /// </summary>
        public const byte REQUEST_CAPTURE_REPORT_PACKET = 0x0;
        public const byte DATE_TIME_PACKET = 0x1;
        public const byte RESET_DEPTH_PACKET = 0x2;
        public const byte START_NEW_LOGGING_SESSION_PACKET = 0x3;
        public const byte ACKNOWLEDGEMENT_PACKET = 0x4;
        public const byte DEVICE_ACKNOWLEDGEMENT_PACKET = 0x5;
        public const byte STREAM_REPORT_PACKET = 0x6;
        public const byte CAPTURE_REPORT_PACKET = 0x7;
        public const byte BATTERY_STATUS_PACKET = 0x8;
        public const byte ERROR_PACKET = 0x9;
        public const byte DEBUG_REPORT_PACKET = 0xA;
        public const byte REQUEST_CAPTURE_REPORT_ACKNOWLEDGEMENT_PACKET = 0xB;
        public const byte BUTTON_STATUS_REPORT_PACKET = 0xC;
        public const byte BOOTLOADER_PACKET = 0xD;
        public const byte REQUEST_ERROR_REPORT_PACKET = 0xE;
        public const byte ERROR_REPORT_PACKET = 0xF;
        public const byte VERSION_INFO_PACKET = 0x011;
        public const byte REQUEST_VERSION_INFO_PACKET = 0x010;
        public const byte FEATURE_INDEX_PACKET = 0x14;
        public const byte REQUEST_FEATURE_INDEX_PACKET = 0x012;
    }
}
