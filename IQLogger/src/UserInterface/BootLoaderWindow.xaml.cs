/*
 * Runs a WPF window that sends an ASCII hex firmware file to a device bootloader over a serial
 * port. The connect and select-file handlers fill the shared serialPort and firmwareFile fields,
 * and the upload handler starts a background task that uses both. The task first repeats an
 * enter-bootloader message until the device replies READY. It then sends each data record and
 * waits for an ACK carrying that record's address, and on the end record sends COMPLETE followed
 * by a 32-bit sum of all data bytes. The uploading and cancelUpload flags link the task, the
 * cancel button and synchActions, which is queued on the dispatcher after each state change to
 * enable or disable the buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using IQLogger.Hardware;
using IQLogger.Utilities;

namespace IQLogger.UserInterface
{
    /// <summary>
    /// Interaction logic for BootLoaderWindow.xaml
    /// </summary>
    public partial class BootLoaderWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// A new list is built on each refresh, so the window raises its own SerialPorts change
        /// notice; the list itself does not report changes.
        /// </summary>
        public IList<string> SerialPorts { get; set; }
        /// <summary>
        /// Set to the first port on refresh and to the combo box selection on connect; the
        /// background task reopens this port after bootloader entry.
        /// </summary>
        public string SelectedSerialPort { get; set; }

        /// <summary>
        /// May be null; the upload then skips the reconnect step and uses whatever port the connect
        /// button opened.
        /// </summary>
        private Mouse activeDevice;
        /// <summary>
        /// Every outgoing packet starts with these three bytes, and GetBootMessage reads up to them
        /// to find the start of a reply.
        /// </summary>
        private byte[] packetDelimiter = new byte[] {0xfc, 0x5a, 0x01};

        /// <summary>
        /// Receive buffer that GetBootMessage reuses: header in bytes 0 to 4, payload from byte 5,
        /// so Fletcher16 runs over the same layout the sender used.
        /// </summary>
        private byte[] packet = new byte[256];
        /// <summary>
        /// Payload of the last received packet, read by the ACK and NACK decoding.
        /// </summary>
        private byte[] data = new byte[256];
        private BootloaderSerialPort serialPort;
        private Stream firmwareFile;
        private string _uploadStatus;
        /// <summary>
        /// Written by the UI thread and read by the upload task; cancelUpload is polled between
        /// sends and before each file line.
        /// </summary>
        private bool uploading, uploadComplete, cancelUpload;
        /// <summary>
        /// Running int sum of the data bytes of every type-0 record, reset at each upload start and
        /// sent to the device as four big-endian bytes.
        /// </summary>
        private int fwFileChkSum = 0;

        /// <summary>
        /// Message type codes go in byte 3 of each packet, after the delimiter.
        /// </summary>
        private const byte BOOT_MSG_WRITE_RECORD = 0xB1;
        private const byte BOOT_MSG_ENTER_BOOTLOADER = 0xB0;
        private const byte BOOT_MSG_COMPLETE = 0xB2;
        private const byte BOOT_MSG_CHECKSUM = 0xB7;
        private const byte BOOT_MSG_ACK = 0xB3;
        private const byte BOOT_MSG_NACK = 0xB4;
        private const byte BOOT_MSG_READY = 0xB5;

        /// <summary>
        /// The setter raises PropertyChanged, so the bound status text updates even when the upload
        /// task sets it.
        /// </summary>
        public string UploadStatus
        {
            get { return _uploadStatus; }
            set 
            {
                _uploadStatus = value;
                OnPropertyChanged("UploadStatus");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// DataContext is set before the port list is loaded, so the bindings see the first list
        /// and the selected port.
        /// </summary>
        public BootLoaderWindow(Mouse activeDevice)
        {
            this.activeDevice = activeDevice;
            InitializeComponent();
            DataContext = this;
            RefreshSerialPortList();
            if (activeDevice != null)
            {
                UploadStatus = "Current firmware version: " + activeDevice.FirmwareVersion;
            }
        }
    
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The no-port warning appears only while the window is visible, so the call from the
        /// constructor stays silent and the buttons are just disabled.
        /// </summary>
        private void RefreshSerialPortList()
        {
            SerialPorts = new List<string>();
            string[] ports = SerialPort.GetPortNames();
            foreach (var c in ports)
            {
                SerialPorts.Add(c);
            } 

            if (IsVisible && (SerialPorts == null || SerialPorts.Count == 0))
            {
                MessageBox.Show("Unable to detect any active COM ports. Please plug a USB cable into the USB port of the device.", "COM Port",
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else if (SerialPorts.Count > 0)
            {
                SelectedSerialPort = SerialPorts[0];
            }
            OnPropertyChanged("SerialPorts");
            
            // Queued on the dispatcher so button states follow the new port count.
            Dispatcher.BeginInvoke(new ThreadStart(synchActions));

        }

        /// <summary>
        /// Any earlier port is closed first, so at most one port is held open by this window.
        /// </summary>
        private void ConnectCOMPort_OnClick(object sender, RoutedEventArgs e)
        {
            if (serialPort != null)
            {
                serialPort.Close();
                serialPort.Dispose();
            }
            SelectedSerialPort = (string)ComPortComboBox.SelectedItem;
            try
            {
                serialPort = new BootloaderSerialPort(activeDevice, SelectedSerialPort, 3000);
                serialPort.Open();
                UploadStatus = "Serial port " + SelectedSerialPort + " connected...waiting for upload.";
            }
            catch (Exception)
            {
                MessageBox.Show("Unable to connect to selected COM Port.", "COM Port", MessageBoxButton.OK, MessageBoxImage.Warning);
                UploadStatus = "Unable to connect to serial port " + SelectedSerialPort + ".";
            }
            // Runs whether or not the open succeeded; Start Upload stays disabled unless the port
            // reports IsOpen.
            Dispatcher.BeginInvoke(new ThreadStart(synchActions));
        }

        private void StartUpload_OnClick(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Proceeding will remove the current program.\nAre you sure you want to proceed?", "Confirm Firmware Upload",
                    MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                UploadFirmware();
            }
        }

        /// <summary>
        /// Flags and the checksum are reset on the UI thread before the task starts, so a second
        /// upload after a failed or cancelled one starts clean.
        /// </summary>
        private void UploadFirmware()
        {
            CancelUploadButton.Visibility = Visibility.Visible;
            UploadStatus = "Uploading firmware file...";
            uploading = true;
            cancelUpload = false;
            uploadComplete = false;
            fwFileChkSum = 0;
            Dispatcher.BeginInvoke(new ThreadStart(synchActions));
            Task.Run(() =>
            {
                // With a connected device, the open port is released and the device is asked to
                // enter its bootloader, and the one-second pause gives it time before
                // SelectedSerialPort is reopened.
                if ((activeDevice != null) && activeDevice.IsConnected())
                {
                    if (serialPort != null)
                    {
                        serialPort.Close();
                        serialPort.Dispose();
                    }
                    activeDevice.EnterBootloader();
                    Thread.Sleep(1000);

                    serialPort = new BootloaderSerialPort(activeDevice, SelectedSerialPort, 3000);
                    serialPort.Open();
                }

                // Shared retry counter. Each do-while sends once, then tests numOfTries++ < 3
                // before reading a reply, so at most four sends and three reads are made. When all
                // three reads fail the counter ends at 4, which the later numOfTries > 3 tests
                // treat as an abort. A READY on the first read leaves it at 1.
                int numOfTries = 0;
                
                try
                {
                    LoggingUtil.LogInfo("Entering Bootloader");

                    do
                    {
                        SendBootMessage(null, BOOT_MSG_ENTER_BOOTLOADER, 0x00);
                        Thread.Sleep(100);
                        if (cancelUpload)
                        {
                            break;
                        }
                    } while (numOfTries++ < 3 && GetBootMessage() != BOOT_MSG_READY);
                }
                catch (Exception e)
                {
                    // Any exception from the send or from GetBootMessage, such as a lost delimiter
                    // or a bad checksum, ends the upload here before any record is sent.
                    UploadStatus = "Error sending Enter Bootloader message to serial device:\n" +e.Message;
                    OnPropertyChanged("UploadStatus");
                    LoggingUtil.LogError("Error sending Enter Bootloader message to serial device");
                    uploading = false;
                    Dispatcher.BeginInvoke(new ThreadStart(synchActions));
                    return;
                }
                // A cancel breaks out with the counter at 3 or less, so the code goes on, but the
                // read loop below then stops before its first line because cancelUpload is set.
                if (numOfTries > 3)
                {
                    UploadStatus = "Error sending 'Enter Bootload' message to serial device...aborting upload.";
                    LoggingUtil.LogError("Error sending Enter Bootloader message to serial device...aborting upload");
                    uploading = false;
                    Dispatcher.BeginInvoke(new ThreadStart(synchActions));
                    return;
                }

                // Rewinding lets the same open stream be uploaded again; Start Upload is only
                // enabled once a file has been chosen.
                firmwareFile.Position = 0;
                StreamReader reader = new StreamReader(firmwareFile, leaveOpen: true);
                string currentLine;
                int lineNumber = 1;
                
                while (!cancelUpload && (currentLine = reader.ReadLine()) != null)
                {
                    UploadStatus = string.Format("Uploading line #{0}...", lineNumber);
                    // Lines that AsciiToHex returns as null are skipped, but they still advance
                    // lineNumber.
                    byte[] hexRecord = BootloadUtil.AsciiToHex(currentLine);
                    if (hexRecord != null)
                    {
                        // Bytes used from the record: [0] data length, [1..2] address, [3] record
                        // type, [4..] data bytes.
                        byte recordLength = hexRecord[0];
                        // The device acknowledges a record by echoing its address. For example,
                        // bytes 0x12 0x34 give ackValue 0x1234, which the loop below compares with
                        // GetBootMessage's result.
                        int ackValue = hexRecord[1] & 0xFF;
                        ackValue = ackValue << 8;
                        ackValue = ackValue | (hexRecord[2] & 0xFF);
                        byte recordType = hexRecord[3];

                        if (recordType == 0)
                        {
                            // Send record to device
                            numOfTries = 0;
                            try
                            {
                                // Only the data bytes go into the file checksum, once per record;
                                // address, type and trailing byte are left out.
                                for (int i = 0; i < recordLength; i++)
                                {
                                    fwFileChkSum += hexRecord[4 + i] & 0xFF;
                                }
                                do
                                {
                                    // Payload is the whole record: length, two address bytes,
                                    // type, the data and one trailing byte. A 16-byte record sends
                                    // 21 payload bytes in a 28-byte packet.
                                    SendBootMessage(hexRecord, BOOT_MSG_WRITE_RECORD, (byte) (recordLength + 5));
                                    Thread.Sleep(100);
                                    if (cancelUpload)
                                    {
                                        break;
                                    }
                                }
                                while (numOfTries++ < 3 && GetBootMessage() != ackValue);
                            }
                            catch (Exception e)
                            {
                                UploadStatus = string.Format("Error sending Boot Record Line #{0} to serial device:\n{1}", lineNumber, e.Message);
                                LoggingUtil.LogError(string.Format("Error sending Boot Record Line #{0} to serial device:\n{1}", lineNumber, e.Message));
                                break;
                            }
                            // Same limit as bootloader entry: the counter reaches 4 only when
                            // every read returned something other than the record's address.
                            if (numOfTries > 3)
                            {
                                UploadStatus = string.Format("Error sending Boot Record Line #{0} to serial device...aborting upload.", lineNumber);
                                LoggingUtil.LogError(string.Format("Error sending Boot Record Line #{0} to serial device...aborting upload.", lineNumber));
                                break;
                            }
                        }
                        else if (recordType == 1)
                        {
                            // Send complete to device
                            try
                            {
                                LoggingUtil.LogInfo("Sending Boot Complete Message...");
                                numOfTries = 0;
                                do
                                {
                                    // Length 0 means no payload goes out; hexRecord is passed but
                                    // not read.
                                    SendBootMessage(hexRecord, BOOT_MSG_COMPLETE, 0x00);
                                    Thread.Sleep(50);

                                    if (cancelUpload)
                                    {
                                        break;
                                    }
                                }
                                while (numOfTries++ < 3 && GetBootMessage() != BOOT_MSG_READY);

                                // Big-endian split of the sum. For example, 0x0001F3A2 becomes 00
                                // 01 F3 A2. This local array hides the data field inside this
                                // block.
                                byte[] data = new byte[4];
                                data[0] = (byte) (fwFileChkSum >> 24);
                                data[1] = (byte) (fwFileChkSum >> 16);
                                data[2] = (byte) (fwFileChkSum >> 8);
                                data[3] = (byte) (fwFileChkSum);

                                // The checksum message is sent three times, with no reply read,
                                // unless cancel is set.
                                int checksumTries = 0;
                                //Send File Checksum Before Attemping to Close
                                do
                                {
                                    SendBootMessage(data, BOOT_MSG_CHECKSUM, 0x04);
                                    checksumTries++;
                                    Thread.Sleep(50);
                                }
                                while (cancelUpload==false && checksumTries < 3);
                            }
                            catch (Exception e)
                            {
                                UploadStatus = "Error sending Boot Complete message to serial device:\n" + e.Message;
                                LoggingUtil.LogError("Error sending Boot Complete message to serial device:\n" + e.Message);
                                break;
                            }
                            if (numOfTries > 3)
                            {
                                UploadStatus = "Error sending Boot Complete message to serial device...aborting upload.";
                                LoggingUtil.LogError("Error sending Boot Complete message to serial device...aborting upload.");
                                break;
                            }
                            // uploadComplete is only set here; the break leaves any lines after
                            // the end record unread.
                            uploadComplete = true;
                            break;
                        }
                        else
                        {
                            // Any record type other than 0 (data) or 1 (end) stops the upload.
                            UploadStatus = "Unknown record type received by bootloader...aborting upload.";
                            LoggingUtil.LogError("Unknown record type received by bootloader...aborting upload.");
                            break;
                        }
                    }

                    // Counts every line read, so the number in status messages is the line's
                    // position in the file.
                    lineNumber++;
                }

                // The stream in firmwareFile stays open, so the same file can be uploaded again.
                reader.Close();
                // Clearing uploading before synchActions re-enables the controls. Any error status
                // set in the loop stays shown, because only a completed upload overwrites it.
                uploading = false;
                
                if (uploadComplete)
                {
                    UploadStatus = "Successful verification of Checksum. Firmware upload completed...device will reboot.";
                    LoggingUtil.LogInfo("Checksum verified. Firmware upload completed...device will reboot.");
                }
                Dispatcher.BeginInvoke(new ThreadStart(synchActions));
            });
        }

        /// <summary>
        /// Builds a packet of delimiter, type, length, len payload bytes and a two-byte Fletcher16
        /// over everything before it, high byte first. payload must hold at least len bytes and may
        /// be null only when len is 0. For example, ENTER_BOOTLOADER with len 0 is seven bytes: FC
        /// 5A 01 B0 00 and two checksum bytes. A write failure returns false instead of throwing.
        /// </summary>
        private bool SendBootMessage(byte[] payload, byte type, byte len)
        {
            byte[] packet = new byte[5 + len + 2];
            packet[0] = packetDelimiter[0];
            packet[1] = packetDelimiter[1];
            packet[2] = packetDelimiter[2];
            packet[3] = type;
            packet[4] = len;
            for (byte i = 0; i < len; i++)
            {
                packet[5 + i] = payload[i];
            }

            var checksum = BootloadUtil.Fletcher16(packet, 5 + len);
            packet[5 + len] = (byte)((checksum >> 8) & 0xFF);
            packet[5 + len + 1] = (byte)(checksum & 0xFF);

            try
            {
                serialPort.Write(packet, 5 + len+2);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads one reply from the port. It expects the delimiter, then a type byte, a length
        /// byte, len payload bytes and a two-byte checksum. A delimiter mismatch or a checksum
        /// mismatch throws. Otherwise an ACK returns its 16-bit payload value, a READY returns
        /// 0xB5, and a NACK or any other type returns -1.
        /// </summary>
        private int GetBootMessage()
        {
            int i = 0;
            string errorCodes = "";

            byte[] delimiter = serialPort.ReadTo(packetDelimiter);
            if (!delimiter.SequenceEqual(packetDelimiter))
            {
                LoggingUtil.LogError(string.Format("Stream out of sync. Delimiter {0:X2} {1:X2}", delimiter[0], delimiter[1]));
                throw new Exception(string.Format("Stream out of sync. Delimiter {0:X2} {1:X2}", delimiter[0], delimiter[1]));
            }
            byte type = serialPort.ReadByte();
            byte len = serialPort.ReadByte();

            packet[0] = delimiter[0];
            packet[1] = delimiter[1];
            // Byte 2 is written as 1 to match the delimiter's third byte, so the checksum is
            // computed over the same bytes the device summed.
            packet[2] = 1;
            packet[3] = type;
            packet[4] = len;

            while (i < (len & 0xFF))
            {
                packet[5 + i] = serialPort.ReadByte();
                i++;
            }

            // The first checksum byte is the high byte; shift binds tighter than OR, so this gives
            // high * 256 + low.
            int receivedChecksum = (serialPort.ReadByte() & 0xFF) << 8 | (serialPort.ReadByte() & 0xFF);
            int calculatedChecksum = BootloadUtil.Fletcher16(packet, 5 + len);

            if (receivedChecksum != calculatedChecksum)
            {
                LoggingUtil.LogError("Bad checksum received for packet");
                throw new Exception("Bad checksum received for packet");
            }

            for (int j = 0; j < len; j++)
            {
                data[j] = packet[5 + j];
            }

            switch (type)
            {
                case BOOT_MSG_ACK:
                    // The two payload bytes are swapped before BitConverter, so on a little-endian
                    // machine data[0] is read as the high byte, as in the address built from the
                    // record.
                    var b = new byte[2];
                    b[0] = data[1];
                    b[1] = data[0];
                    return BitConverter.ToUInt16(b, 0);
                case BOOT_MSG_NACK:
                    // Get Error Code and decode

                    for (int j = 0; j < len; j++)
                    {
                        // Each payload byte is one error code, and their texts are appended in
                        // order. For example, payload 06 04 gives " : Hex record checksum failure
                        // : memory Checksum failure". Codes not listed add nothing, but the status
                        // and log are still updated.
                        if (data[j] == 0x00)
                        {
                            errorCodes += " : UART Communication Error";
                        }
                        else if (data[j] == 0x01)
                        {
                            errorCodes += " : Illegal Hex Address - Bootloader attempted to write to restricted memeory space";
                        }
                        else if (data[j] == 0x02)
                        {
                            errorCodes += " : Invalid or unsupported hex record type";
                        }
                        else if (data[j] == 0x03)
                        {
                            errorCodes += " : Invalid hex record length";
                        }
                        else if (data[j] == 0x04)
                        {
                            errorCodes += " : memory Checksum failure";
                        }
                        else if (data[j] == 0x05)
                        {
                            errorCodes += " : HW not Ok to boot";
                        }
                        else if (data[j] == 0x06)
                        {
                            errorCodes += " : Hex record checksum failure";
                        }
                        else if (data[j] == 0x07)
                        {
                            errorCodes += " : Bootloader device timeout";
                        }
                        else if (data[j] == 0x08)
                        {
                            errorCodes += " : Rsvd";
                        }
                        else if (data[j] == 0x09)
                        {
                            errorCodes += " : Insufficient battery charge to boot";
                        }

                        // The log and status are updated after each code, so the last update shows
                        // the whole list.
                        LoggingUtil.LogError("Bootloader Error:" + errorCodes);
                        UploadStatus = errorCodes;
                    }

                    // A NACK counts as a failed try, like an unknown type, so an error code never
                    // matches a record address.
                    return -1;
                case BOOT_MSG_READY:
                    return BOOT_MSG_READY;
            }

            return -1;
        }

        private void SelectFile_OnClick(object sender, RoutedEventArgs e)
        {
            // The Windows Forms dialog is used from this WPF window, filtered to .hex files.
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Filter = "Firmware File|*.hex";
            openFileDialog.Title = "Select a Firmware File";

            // ShowDialog returns a DialogResult that captures whether the user clicked
            // OK or cancel when the dialog is closed. 
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Open document -- Assigns a fileStream to firmwareFile, releasing the one before
                firmwareFile?.Dispose();
                // OpenFile opens the chosen file read-only, and the stream is kept until another
                // file is chosen or the window closes.
                firmwareFile = openFileDialog.OpenFile();

                // Sets the textbox text to display the filename of the file the user
                // just selected in the FileDialog 
                FirmwareFile.Text = openFileDialog.FileName;

                //Ensures that if the text is too big to fit in the text box, the end of the 
                //text-string is fully visible  
                FirmwareFile.Select(FirmwareFile.Text.Length, 0);
                FirmwareFile.ScrollToEnd();

                // Queued so Start Upload can become enabled now that a file is held.
                Dispatcher.BeginInvoke(new ThreadStart(synchActions));
            }
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Releases the port and the firmware file on any close path, including the title-bar button.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // The port is closed and disposed here, and the firmware stream below is disposed, so
            // neither stays open after the window goes.
            if (serialPort != null)
            {
                serialPort.Close();
                serialPort.Dispose();
            }
            firmwareFile?.Dispose();

            base.OnClosing(e);
        }

        /// <summary>
        /// Touches controls, so it must run on the UI thread; the upload task reaches it only
        /// through Dispatcher.BeginInvoke. Start Upload needs an open port, a chosen file and no
        /// upload running.
        /// </summary>
        private void synchActions()
        {
            StartUploadButton.IsEnabled = serialPort != null && serialPort.IsOpen && firmwareFile != null && !uploading;
            ConnectCOMPortButton.IsEnabled = SerialPorts.Count > 0 && !uploading;
            CancelUploadButton.IsEnabled = uploading;
            RefreshCOMPortButton.IsEnabled = !uploading;
            SelectFileButton.IsEnabled = !uploading;
        }

        private void RefreshCOMPortButton_Click(object sender, RoutedEventArgs e)
        {
            RefreshSerialPortList();
        }

        private void CancelUploadButton_Click(object sender, RoutedEventArgs e)
        {
            // Sets only the flag; the task stops at its next check, after any send or read already
            // in progress returns.
            cancelUpload = true;
            UploadStatus = "File upload cancelled...aborting upload.";
            OnPropertyChanged("UploadStatus");
            Dispatcher.BeginInvoke(new ThreadStart(synchActions));
        }
    }
}
