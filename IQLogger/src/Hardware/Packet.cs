/*
 * One decoded device packet; Process applies it to its mouse.
 */
namespace IQLogger.Hardware
{
    public abstract class Packet
    {
        public abstract void Process(Mouse mouse);
    }
}
