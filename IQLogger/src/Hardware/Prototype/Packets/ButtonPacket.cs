/*
 * Detects button presses by comparing the top four bits of this status with those of the previous
 * status packet the mouse holds under the same Minor key. A newly set bit 3 makes the current
 * orientation the new reference and fires a right click; a newly set bit 1 fires a left click and
 * then a reading-taken event with index 0.
 */
using System.IO;

namespace IQLogger.Hardware.Prototype.Packets
{
    /// <summary>
    /// Button down / up readings.
    /// </summary>
    public class ButtonPacket : StatusPacket
    {
        public ButtonPacket(byte major, byte minor, BinaryReader reader)
            : base(major, minor, reader)
        {
        }

        public override void Process(PrototypeMouse mouse)
        {
            if (mouse.Status.ContainsKey(Minor))
            {
                int currentStatus = GetButtonStatus(this.Status);
                int previousStatus = GetButtonStatus(mouse.Status[Minor].Status);
                if (IsButtonClicked(currentStatus, previousStatus, 3))
                {
                    mouse.InitialOrientationQuaternion = mouse.OrientationQuaternion;
                    mouse.FireRightClickEvent();
                }

                if (IsButtonClicked(currentStatus, previousStatus, 1))
                {
                    mouse.FireLeftClickEvent();
                    // Requires that an orientation quaternion has already been processed, since
                    // reading .Value on a null orientation throws.
                    mouse.FireReadingTakenEvent(0, mouse.Depth, mouse.OrientationQuaternion.Value, mouse.InitialOrientationQuaternion.Value, 0);
                }
            }
            // Runs after the comparison so the mouse still holds the previous packet; storing
            // first would make both statuses equal and no click would ever be seen.
            base.Process(mouse);
        }

        private static int GetButtonStatus(int status)
        {
            // Example: Status 0x9000 is negative as a short, but masking keeps 0x9000 and the
            // shift gives 9, so bits 0 and 3 are set.
            return (status & 0xF000) >> 12;
        }

        private bool IsButtonClicked(int currentStatus, int previousStatus, int bit)
        {
            int buttonMask = 1 << bit;
            return ((currentStatus & buttonMask) == buttonMask) && ((previousStatus & buttonMask) == 0);
        }

        public override string ToString()
        {
            return string.Format("Button ({0}, {1})", Minor, Status);
        }
    }
}
