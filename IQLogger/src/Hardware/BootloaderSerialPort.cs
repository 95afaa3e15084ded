/*
 * Implements ISerialPort directly over a System.IO.Ports serial port at 115200 baud, 8 data bits,
 * no parity and one stop bit, with the same read contract as the factory ports but reading from
 * SerialPort itself rather than its BaseStream. The read timeout is kept in a field and applied
 * only when Open runs, so a change after opening takes effect at the next Open.
 */
using System;
using System.IO.Ports;

namespace IQLogger.Hardware
{
    class BootloaderSerialPort : ISerialPort
    {
        private Mouse device;
        private string PortName;
        private int ReadTimeOut;
        private SerialPort serialPort;

        private const int DefaultBaudRate = 115200;

        public BootloaderSerialPort(Mouse device, string portName, int readTimeOut)
        {
            this.device = device;
            this.PortName = portName;
            this.ReadTimeOut = readTimeOut;

            this.serialPort = new SerialPort(this.PortName, DefaultBaudRate, Parity.None, 8, StopBits.One);
        }

        #region Implementation of ISerialPort

        public int BytesToRead
        {
            get
            {
                return this.serialPort.BytesToRead;
            }
        }

        public bool IsOpen
        {
            get
            {
                return this.serialPort.IsOpen;
            }
        }

        public string Name
        {
            get
            {
                return this.serialPort.PortName;
            }
            set
            {
                this.PortName = value;
            }
        }

        public int ReadTimeout
        {
            get
            {
                return this.ReadTimeOut;
            }
            set
            {
                this.ReadTimeOut = value;
            }
        }

        public void Close()
        {
            this.serialPort.Dispose();
            this.serialPort.Close();
        }

        public void Dispose()
        {
            this.serialPort.Dispose();
        }

        /// <summary>
        /// The timeout applied is the field's value at the moment of opening.
        /// </summary>
        public void Open()
        {
            this.serialPort.Open();
            this.serialPort.ReadTimeout = this.ReadTimeout;
        }

        /// <summary>
        /// SerialPort.ReadByte throws TimeoutException when nothing arrives within ReadTimeout, and
        /// that exception reaches the caller unchanged.
        /// </summary>
        public byte ReadByte()
        {
            return (byte)this.serialPort.ReadByte();
        }

        public byte[] ReadBytes(int count)
        {
            byte[] buffer = new byte[count];
            int bytesRead;
            int totalBytesRead = 0;
            int offset = 0;
            // Each pass adds what SerialPort.Read returned; a timeout there throws
            // TimeoutException to the caller instead of reaching the short-read check below.
            while ((bytesRead = this.serialPort.Read(buffer, offset, count - offset)) != -1 && totalBytesRead < count)
            {
                totalBytesRead += bytesRead;
                offset += bytesRead;
            }
            if (totalBytesRead < count)
            {
                throw new Exception(string.Format("Unable to read {0} bytes from serial port.", count));
            }
            return buffer;
        }

        /// <summary>
        /// Same pattern search as the factory ports: capped at 1024 bytes, with a reset to the
        /// start of the pattern on any mismatch that keeps a byte equal to the pattern's first.
        /// </summary>
        public byte[] ReadTo(byte[] value)
        {
            byte[] buffer = new byte[value.Length];

            int index = 0;
            for (int i = 0; i++ < 1024;)
            {
                // Unlike the factory version, nothing is logged before the exceptions here.
                int inByte = this.serialPort.ReadByte();
                if (inByte == -1)
                {
                    throw new TimeoutException("End of stream reached");
                }
                buffer[index] = (byte)inByte;

                if ((buffer[index] & 0xFF) != (value[index] & 0xFF) || index > value.Length - 1)
                {
                    index = (buffer[index] & 0xFF) == (value[0] & 0xFF) ? 1 : 0;
                }
                else if (index == value.Length - 1)
                {
                    return buffer;
                }
                else
                {
                    index++;
                }
            }
            throw new TimeoutException("Unable to find specified pattern in the serial port");
        }

        public void Write(byte[] bytes)
        {
            if (this.serialPort.IsOpen)
            {
                this.serialPort.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// Sends only the first length bytes, e.g. length 4 of a 64-byte buffer writes four bytes;
        /// like Write, it does nothing when the port is closed.
        /// </summary>
        public void Write(byte[] bytes, int length)
        {
            if (this.serialPort.IsOpen)
            {
                this.serialPort.Write(bytes, 0, length);
            }
        }
        #endregion
    }
}
