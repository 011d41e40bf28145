/*
 * Drives a window for building a 64-byte message cell by cell, sending it to a USB device and
 * showing the reply. The constructor builds paired send and receive cell arrays, captions and
 * tints the first four cells, then numbers every cell. The clear, preset and send commands each
 * empty cells through ClearAll and then refill them. Sending parses each send cell into a byte,
 * picks the Read or Write instance from ExpectAnswer, hands the buffer to Usbcomm, writes any
 * reply back as signed numbers and sums up the outcome in StatusText. Usbcomm's progress reaches
 * CurrentProgress through an event handler.
 */
using RECOVER.Infrastructure;
using RECOVER.Models;
using System;
using System.Resources;
using System.Windows.Input;
using System.Windows.Media;

namespace RECOVER.ViewModels
{
    public class CustomCommandViewModel : ViewModelBase, ICloseable
    {
        #region :: Constants ::

        /// <summary>
        /// Sets the message length: the send buffer, both arrays and every loop use this count, so
        /// a send buffer always holds exactly 64 bytes.
        /// </summary>
        private const int _numberOfTextBoxes = 64;
        #endregion :: Constants ::

        private readonly Usbcomm _uc = new Usbcomm();
        private int _currentProgress;
        /// <summary>
        /// Defaults to true, so a send uses the Read instance and expects a reply buffer back
        /// unless the user clears the option.
        /// </summary>
        private bool _expectAnswer = true;
        private string _statusText;

        /// <summary>
        /// Static, so all instances share these arrays, and each construction replaces them with
        /// fresh cells.
        /// </summary>
        public static CustomCommandTextBoxModel[] SendTextBoxes { get; private set; }

        public static CustomCommandTextBoxModel[] ReceiveTextBoxes { get; private set; }
        public ICommand CustomCommandClearAll { get; private set; }
        public ICommand CustomCommandRTCinit { get; private set; }
        public ICommand CustomCommandClose { get; private set; }
        public ICommand CustomCommandSend { get; private set; }

        public string DevicePath { get; set; }

        public event EventHandler<EventArgs> RequestClose;

        public CustomCommandViewModel()
        {
            CustomCommandClearAll = new RelayCommand(param => CustomCommandClearAllTextBoxes());
            CustomCommandRTCinit = new RelayCommand(param => CustomCommandLoadRTCinitMessage());
            CustomCommandClose = new RelayCommand(param => CustomCommandCloseWindow());
            CustomCommandSend = new RelayCommand(param => CustomCommandSendMessage());

            SendTextBoxes = new CustomCommandTextBoxModel[_numberOfTextBoxes];
            ReceiveTextBoxes = new CustomCommandTextBoxModel[_numberOfTextBoxes];

            for (int i = 0; i < _numberOfTextBoxes; i++)
            {
                SendTextBoxes[i] = new CustomCommandTextBoxModel();
                ReceiveTextBoxes[i] = new CustomCommandTextBoxModel();
            }

            // Must come after the loop above, since it writes into cells that only exist once that
            // loop has run.
            CorrectTextFields();

            // Tints the four header cells in both columns; each pair of send and receive cells
            // shares one brush object.
            ReceiveTextBoxes[0].TextBoxBackgroundColor = SendTextBoxes[0].TextBoxBackgroundColor
                = new SolidColorBrush(Color.FromRgb(255, 229, 204));
            ReceiveTextBoxes[1].TextBoxBackgroundColor = SendTextBoxes[1].TextBoxBackgroundColor
                = new SolidColorBrush(Color.FromRgb(255, 229, 204));
            ReceiveTextBoxes[2].TextBoxBackgroundColor = SendTextBoxes[2].TextBoxBackgroundColor
                = new SolidColorBrush(Color.FromRgb(255, 229, 204));
            ReceiveTextBoxes[3].TextBoxBackgroundColor = SendTextBoxes[3].TextBoxBackgroundColor
                = new SolidColorBrush(Color.FromRgb(255, 229, 204));
            // Labels the cells 0 to 63 with their own index.
            for (int i = 0; i < _numberOfTextBoxes; i++)
            {
                SendTextBoxes[i].SequenceNumber = i.ToString();
                ReceiveTextBoxes[i].SequenceNumber = i.ToString();
            }
        }


        /// <summary>
        /// Writes the four header captions in both columns; it touches only TextBoxText, so command
        /// values are left as they are.
        /// </summary>
        private void CorrectTextFields()
        {
            SendTextBoxes[0].TextBoxText = ReceiveTextBoxes[0].TextBoxText = "Instance";
            SendTextBoxes[1].TextBoxText = ReceiveTextBoxes[1].TextBoxText = "Address";
            SendTextBoxes[2].TextBoxText = ReceiveTextBoxes[2].TextBoxText = "Sub Address";
            SendTextBoxes[3].TextBoxText = ReceiveTextBoxes[3].TextBoxText = "Command";
        }

        private void CustomCommandClearAllTextBoxes()
        {
            ClearAll(true, true);
            CorrectTextFields();
        }

        /// <summary>
        /// Loads a fixed preset: header values 17, 16, 20 and 0, every other send cell "0", and an
        /// empty receive column.
        /// </summary>
        private void CustomCommandLoadRTCinitMessage()
        {
            ClearAll(true, true);
            CorrectTextFields();
            SendTextBoxes[0].TextBoxCommand = "17";
            SendTextBoxes[1].TextBoxCommand = "16";
            SendTextBoxes[2].TextBoxCommand = "20";
            SendTextBoxes[3].TextBoxCommand = "0";
            // ClearAll has just emptied every cell, so this sets cells 4 to 63 to "0" while the
            // header cells keep their preset values.
            for (int i = 0; i < _numberOfTextBoxes; i++)
            {
                if (SendTextBoxes[i].TextBoxCommand == "" || SendTextBoxes[i].TextBoxCommand == null)
                {
                    SendTextBoxes[i].TextBoxCommand = "0";
                }
            }
        }

        /// <summary>
        /// Raises RequestClose so a subscribed view can close the window; with no subscriber
        /// nothing happens.
        /// </summary>
        private void CustomCommandCloseWindow()
        {
            RequestClose?.Invoke(this, EventArgs.Empty);
        }

        private void CustomCommandSendMessage()
        {
            // Clears the status and only the receive column, so the user's send values stay in
            // place for another attempt.
            StatusText = "";
            ClearAll(false, true);

            // Fills blanks with "0" before parsing, so a blank cell sends 0.
            for (int i = 0; i < _numberOfTextBoxes; i++)
            {
                if (SendTextBoxes[i].TextBoxCommand == "" || SendTextBoxes[i].TextBoxCommand == null)
                {
                    SendTextBoxes[i].TextBoxCommand = "0";
                }
            }
            
            // Byte i of the buffer comes from send cell i, so cell 0 becomes the first byte.
            var sendByteArray = new byte[_numberOfTextBoxes];
            for (int i = 0; i < _numberOfTextBoxes; i++)
            {
                if(SendTextBoxes[i].TextBoxCommand == "")
                {
                    SendTextBoxes[i].TextBoxCommand = "0";
                }
                // Non-numeric text stops the send. Values outside 0..255 wrap when cast: 256
                // becomes 0, -1 becomes 255.
                if (!int.TryParse(SendTextBoxes[i].TextBoxCommand, out var tempInt))
                {
                    // Returns before any USB call; cells that were blank already show "0", and the
                    // receive column stays empty.
                    StatusText = "Wrong input";
                    return;
                }
                sendByteArray[i] = (byte)tempInt;
            }

            // Removed before being added, so each send leaves one handler of each.
            _uc.UpdateReportProgress -= ReportProgress;
            _uc.UpdateReportProgress += ReportProgress;

            _uc.UpdateReportProgressString -= ReportProgressString;
            _uc.UpdateReportProgressString += ReportProgressString;

            // The instance handed to SendCustomMessage follows ExpectAnswer, Read when a reply is
            // wanted and Write otherwise.
            var instance = UsbInstanceRecoverMaster.Write;
            if (ExpectAnswer)
            {
                instance= UsbInstanceRecoverMaster.Read;
            }

            // Returns whether the transfer worked and hands back the reply through receivedBytes;
            // the loop below reads 64 entries from it, so a non-null reply has to be at least that
            // long.
            var communication = _uc.SendCustomMessage(DevicePath, sendByteArray, instance, out var receivedBytes);
            // With no answer expected, correct stays true, so the outcome depends only on
            // communication.
            var correct = true;
            if (ExpectAnswer)
            {
                correct = false;
                if (receivedBytes != null)
                {
                    correct = true;
                    for (int i = 0; i < _numberOfTextBoxes; i++)
                    {
                        // Shows each byte as a signed value: 200 becomes 200 - 256 = -56, while
                        // 127 stays 127. The send side casts -56 back to 200, so a reply can be
                        // sent again unchanged.
                        int tempInt = receivedBytes[i];
                        if (tempInt > 127) tempInt -= 256;
                        ReceiveTextBoxes[i].TextBoxCommand = tempInt.ToString();
                    }
                }
            }
            // Three outcomes: a failed transfer gives "Error", a transfer that expected a reply
            // but got no buffer gives the no-response text, and anything else counts as success.
            if(communication)
            {
                if (correct)
                {
                    StatusText = "Succesfully send and received";
                }
                else
                {
                    StatusText = "The device does not respond";
                }
            }
            else
            {
                StatusText = "Error";
            }
        }

        /// <summary>
        /// Empties only TextBoxCommand in the chosen columns; captions and colours are kept.
        /// </summary>
        private void ClearAll(bool clearSend, bool clearReceive)
        {
            if(clearSend)
            {
                for (int i = 0; i < _numberOfTextBoxes; i++)
                {
                    SendTextBoxes[i].TextBoxCommand = "";
                }
            }

            if(clearReceive)
            {
                for (int i = 0; i < _numberOfTextBoxes; i++)
                {
                    ReceiveTextBoxes[i].TextBoxCommand = "";
                }
            }
        }

        /// <summary>
        /// Notifies only when the value changes, so repeated reports of the same percentage don't
        /// refresh the view.
        /// </summary>
        public int CurrentProgress
        {
            get => _currentProgress;
            set
            {
                if (_currentProgress != value)
                {
                    _currentProgress = value;
                    NotifyPropertyChanged(nameof(CurrentProgress));
                }
            }
        }

        /// <summary>
        /// Handler for Usbcomm's progress event; copies Usbcomm's current ReportProgress value into
        /// the bindable property.
        /// </summary>
        private void ReportProgress(object sender, EventArgs e)
        {
            CurrentProgress = _uc.ReportProgress;
        }

        private void ReportProgressString(object sender, EventArgs e)
        {

        }

        public bool ExpectAnswer
        {
            get => _expectAnswer;
            set
            {
                _expectAnswer = value;
                NotifyPropertyChanged(nameof(ExpectAnswer));
            }
        }

        /// <summary>
        /// Set to empty at the start of each send and to one outcome message at its end, or to
        /// "Wrong input" when parsing fails.
        /// </summary>
        public string StatusText
        {
            get => _statusText;
            set
            {
                _statusText = value;
                NotifyPropertyChanged(nameof(StatusText));
            }
        }


    }
}
