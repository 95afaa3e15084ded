using System;

namespace IQLogger.Hardware
{
    /// <summary>
    /// Defines the <see cref="ISerialPort" />
    /// </summary>
    public interface ISerialPort : IDisposable
    {

        /// <summary>
        /// This interface wraps a serial port so that hardware access can be replaced in tests.
        /// </summary>
        string Name { get; set; }

        bool IsOpen { get; }
        
        /// <summary>
        /// The interface sets no unit or range for this value; implementations decide what it
        /// means.
        /// </summary>
        int ReadTimeout { get; set; }

        /// <summary>
        /// Gives the number of bytes already received and waiting to be read.
        /// </summary>
        int BytesToRead { get; }

        /// <summary>
        /// The Open
        /// </summary>
        void Open();
        /// <summary>
        /// The Close
        /// </summary>
        void Close();
        /// <summary>
        /// The ReadByte
        /// </summary>
        /// <returns>The <see cref="byte"/></returns>
        byte ReadByte();
        /// <summary>
        /// The ReadBytes
        /// </summary>
        /// <param name="count">The count<see cref="int"/></param>
        /// <returns>The <see cref="byte[]"/></returns>
        byte[] ReadBytes(int count);
        /// <summary>
        /// The ReadTo
        /// </summary>
        /// <param name="value">The value<see cref="byte[]"/></param>
        /// <returns>The <see cref="byte[]"/></returns>
        byte[] ReadTo(byte[] value);
        /// <summary>
        /// The Write
        /// </summary>
        /// <param name="bytes">The bytes<see cref="byte[]"/></param>
        void Write(byte[] bytes);

    }
}
