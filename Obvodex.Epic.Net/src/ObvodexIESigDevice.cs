using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Epic.ESignature.Interfaces;
using log4net;
using TalveTec;
using ZenroNor;
using Button = TalveTec.Button;
using ButtonState = TalveTec.ButtonState;
using Version = ZenroNor.Version;

namespace Obvodex.Epic.Net
{
    /// <summary>
    /// The e-signature device plug-in the host creates. It drives the first attached pad through a
    /// region handler and mirrors it in a SignatureDialog; with no pad attached, the dialog takes a
    /// keyboard-wedge pad's keystrokes. The dialogs live on a thread of their own that pumps their
    /// messages, and every call on a dialog goes through that thread.
    /// </summary>
    public class ObvodexIESigDevice : IESignatureDevice, IInputListener
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Pads that don't speak the Zenronor protocol, as TalveTec lists them.
        /// </summary>
        private static readonly int[] EasyScriptProductIds = { 448, 449, 453, 454, 457, 459, 576, 577, 578, 579, 580, 581, 582, 1088, 1090, 1091, 1092, 1216, 1217, 1218, 1219, 1220 };

        /// <summary>
        /// A control made on the one thread that runs every dialog's messages in this process.
        /// </summary>
        private static Control dialogThread;

        private SignatureDialog dialog;
        private AbstractRegionHandler regionHandler;
        private Device device;
        private Thread connectingThread;
        private Thread readingThread;
        private bool closedIntentionally;
        private ConnectionState connectionState = ConnectionState.None;
        private DeviceInfo deviceInfo = new DeviceInfo("Obvodex Device", "Obvodex Signature Pad", "N/A", "N/A");
        private SignatureFieldInfo field = new SignatureFieldInfo { Width = 240, Height = 64 };
        private bool penWasDown;
        private int queuedPoints;

        public event EventHandler<StatusChangedEventArgs> StatusChangedHandler;

        public event EventHandler<SignatureDataChangedEventArgs> SignatureDataChangedHandler;

        public event EventHandler<UserActionEventArgs> UserActionHandler;

        public event EventHandler<DoActionEventArgs> DoActionHandler;

        public ObvodexIESigDevice()
        {
            RegistryConfig.LoadConfiguration();
            DeviceManager.Initialize();
            DialogThread().Invoke(new Action(() =>
            {
                dialog = new SignatureDialog(this);
                IntPtr handle = dialog.Handle;
                // The saved position is set before the dialog is first shown: under Mono, Show raises a
                // Move that stores the location the dialog has then.
                if (RegistryConfig.WindowLocation.HasValue)
                    dialog.Location = RegistryConfig.WindowLocation.Value;
            }));
        }

        /// <summary>
        /// Starts the thread that pumps the dialogs' messages, the first time one is needed.
        /// </summary>
        private static Control DialogThread()
        {
            lock (typeof(ObvodexIESigDevice))
            {
                if (dialogThread == null)
                {
                    using (var created = new ManualResetEvent(false))
                    {
                        var thread = new Thread(() =>
                        {
                            dialogThread = new Control();
                            IntPtr handle = dialogThread.Handle;
                            created.Set();
                            Application.Run();
                        });
                        thread.IsBackground = true;
                        thread.SetApartmentState(ApartmentState.STA);
                        thread.Start();
                        created.WaitOne();
                    }
                }
                return dialogThread;
            }
        }

        public DeviceInfo Info
        {
            get { return deviceInfo; }
        }

        public DeviceStatus Status
        {
            get { return new DeviceStatus(connectionState, null); }
        }

        /// <summary>
        /// Runs the action on the dialog's thread and waits for it.
        /// </summary>
        private void OnDialog(Action action)
        {
            if (dialog.InvokeRequired)
                dialog.Invoke(action);
            else
                action();
        }

        /// <summary>
        /// Status is Connecting at once; Connected follows through StatusChangedHandler once the
        /// first pad is open and its handler set up, or at once with no pad, when the dialog takes
        /// a keyboard-wedge pad's keystrokes instead. A pad that fails gives None.
        /// </summary>
        public void Connect([Out] out DeviceStatus deviceStatus)
        {
            log.Info("=>Connect()");
            connectionState = ConnectionState.Connecting;
            deviceStatus = Status;
            connectingThread = new Thread(() =>
            {
                try
                {
                    List<Device> devices = DeviceManager.GetAttachedDevices();
                    bool newFirmware = false;
                    if (devices.Count > 0)
                    {
                        device = devices[0];
                        closedIntentionally = false;
                        device.Open();
                        if (EasyScriptProductIds.Contains(device.GetProductId()))
                            device.SetZenronorMode(false);
                        Version version = device.GetVersionInfo();
                        deviceInfo.Name = "VID:" + device.GetVendorId() + "PID" + device.GetProductId();
                        deviceInfo.ModelInfo = device.GetModel();
                        deviceInfo.VersionInfo = version.GetFirmwareVersionString() + " " + device.GetUuid();
                        newFirmware = version.FirmwareAfter(4, 0, 0);
                    }
                    OnDialog(() =>
                    {
                        // The handlers size the dialog, so they are made and given the pad on its thread.
                        if (device == null)
                            log.Info("=>Connect() no pad attached, using the keyboard-wedge input.");
                        AbstractRegionHandler handler = device == null ? new NoDeviceRegionHandler(dialog)
                            : newFirmware ? new ScreenRegionHandler(dialog) : (AbstractRegionHandler)new LegacyRegionHandler(dialog);
                        handler.Parent = this;
                        if (device != null)
                            handler.Device = device;
                        regionHandler = handler;
                    });
                    connectionState = ConnectionState.Connected;
                }
                catch (Exception ex)
                {
                    log.Error("=>Connect() failed", ex);
                    connectionState = ConnectionState.None;
                }
                StatusChangedHandler?.Invoke(this, new StatusChangedEventArgs(Status));
            });
            connectingThread.Start();
        }

        public void Disconnect([Out] out DeviceStatus deviceStatus)
        {
            log.Info("=>Disconnect()");
            CloseDevice();
            device = null;
            connectionState = ConnectionState.None;
            deviceInfo = new DeviceInfo("Obvodex Device", "Obvodex Signature Pad", "N/A", "N/A");
            deviceStatus = Status;
        }

        public bool Activate(SignatureFieldInfo signatureFieldInfo, [Out] out DeviceStatus deviceStatus)
        {
            log.Info("=>Activate()");
            field = signatureFieldInfo;
            try
            {
                if (device != null && !device.IsOpen())
                {
                    device.Open();
                    closedIntentionally = false;
                }
                OnDialog(() =>
                {
                    regionHandler.ClearDisplay();
                    penWasDown = false;
                    regionHandler.SetButtonState(Button.Clear, ButtonState.Enabled);
                    regionHandler.SetButtonState(Button.Accept, ButtonState.Enabled);
                    // As TalveTec does: with neither navigation button both are hidden, otherwise
                    // both are shown and the one the field does not enable is disabled.
                    if (!field.NextEnabled && !field.PreviousEnabled)
                    {
                        regionHandler.SetButtonState(Button.Next, ButtonState.Invisible);
                        regionHandler.SetButtonState(Button.Previous, ButtonState.Invisible);
                    }
                    else
                    {
                        regionHandler.SetButtonState(Button.Next, field.NextEnabled ? ButtonState.Enabled : ButtonState.Disabled);
                        regionHandler.SetButtonState(Button.Previous, field.PreviousEnabled ? ButtonState.Enabled : ButtonState.Disabled);
                    }
                    regionHandler.ApplyRegions();
                    regionHandler.EnableDisplay(true);
                    regionHandler.EnableCapture(true);
                });
                // As TalveTec does, a second Activate leaves the running reading thread and its listener alone.
                if (device != null && (readingThread == null || !readingThread.IsAlive))
                {
                    device.RegisterInputListener(this);
                    readingThread = new Thread(ReadPad);
                    readingThread.Start();
                }
                OnDialog(() => dialog.Show());
            }
            catch (Exception ex)
            {
                log.Error("=>Activate() failed", ex);
            }
            deviceStatus = Status;
            return true;
        }

        /// <summary>
        /// Reads the pad until it is closed. A pad that goes away on its own is reported as None.
        /// </summary>
        private void ReadPad()
        {
            try
            {
                while (device != null && device.IsOpen())
                    device.Read();
            }
            catch (STException e)
            {
                log.Info("=>ReadPad() the reading ended.", e);
            }
            if (!closedIntentionally)
            {
                connectionState = ConnectionState.None;
                StatusChangedHandler?.Invoke(this, new StatusChangedEventArgs(Status));
            }
        }

        public bool Deactivate([Out] out DeviceStatus deviceStatus)
        {
            log.Info("=>Deactivate()");
            if (device != null)
                device.UnregisterInputListener(this);
            if (regionHandler != null)
            {
                OnDialog(() =>
                {
                    regionHandler.ClearDisplay();
                    if (device != null && device.IsOpen())
                        regionHandler.RestoreDefaultRegions();
                    dialog.Hide();
                });
            }
            CloseDevice();
            deviceStatus = Status;
            return true;
        }

        private void CloseDevice()
        {
            if (device != null && device.IsOpen())
            {
                closedIntentionally = true;
                device.Close();
            }
            readingThread?.Join();
            readingThread = null;
        }

        public bool DoAction(global::Epic.ESignature.Interfaces.DoAction action, [Out] out DeviceStatus deviceStatus)
        {
            log.Info("=>DoAction()");
            deviceStatus = Status;
            return true;
        }

        /// <summary>
        /// Draws stored JSON strokes at the size asked. The dialog takes the stored signature in
        /// place of what it held.
        /// </summary>
        public string ReconstructImage(ReconstructionData reconstructionData, [Out] out DeviceStatus deviceStatus)
        {
            log.Info("=>ReconstructImage()");
            string image = null;
            OnDialog(() =>
            {
                regionHandler.LoadSignature(SignatureEncoder.JsonToSignature(reconstructionData.AuthenticationData));
                image = Render(reconstructionData.Width, reconstructionData.Height);
            });
            deviceStatus = Status;
            return image;
        }

        public void Destroy()
        {
            log.Info("=>Destroy()");
            StatusChangedHandler = null;
            SignatureDataChangedHandler = null;
            UserActionHandler = null;
            DoActionHandler = null;
            CloseDevice();
            device = null;
            connectingThread?.Join();
            connectionState = ConnectionState.None;
            DeviceManager.Destroy();
            OnDialog(dialog.Dispose);
        }

        public void Dispose()
        {
            log.Info("=>Dispose()");
            StatusChangedHandler = null;
        }

        /// <summary>
        /// The dialog's signature at the size asked, laid out for the pad, as a base64 BMP.
        /// </summary>
        private string Render(int width, int height)
        {
            using (Bitmap image = dialog.RenderSignature(width, height, regionHandler.DeviceWidth, regionHandler.DeviceHeight, true, false))
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Bmp);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        private SignatureData GetSignatureData()
        {
            return new SignatureData(Render(field.Width, field.Height), SignatureEncoder.SignatureToJson(dialog.EncodeSignature()));
        }

        void IInputListener.ReceiveCoordinateEvent(ZenroNor.Coordinate c)
        {
            dialog.BeginInvoke(new Action(() =>
            {
                // A pen-down point after a pen-up starts a stroke, and the pen-up point ends it.
                if (c.IsPenDown() && !penWasDown)
                    dialog.AddStroke();
                if (c.IsPenDown() || penWasDown)
                    dialog.AddCoordinate(c);
                bool strokeEnded = penWasDown && !c.IsPenDown();
                penWasDown = c.IsPenDown();
                // As TalveTec does, the host hears of every tenth point and of every stroke's end.
                if (++queuedPoints >= 10 || strokeEnded)
                {
                    queuedPoints = 0;
                    SignatureDataChangedHandler?.Invoke(this, new SignatureDataChangedEventArgs(GetSignatureData()));
                }
            }));
        }

        void IInputListener.ReceiveDebugCoordinateEvent(DebugCoordinate c)
        {
        }

        void IInputListener.ReceiveMagneticStripEvent(MagneticCardSwipe c)
        {
        }

        void IInputListener.ReceiveADCScanValues(ADCScanValues c)
        {
        }

        void IInputListener.ReceiveADCChannelValues(ADCChannelValues c)
        {
        }

        void IInputListener.ReceiveButtonEvent(ButtonEvent c)
        {
            if (c is ButtonPress)
                regionHandler.HandleButtonPress(c.GetRegion());
        }

        internal void OnAccept()
        {
            RaiseUserAction(UserAction.OkSigned, UserAction.OkNotSigned);
        }

        internal void OnNext()
        {
            RaiseUserAction(UserAction.NextSigned, UserAction.NextNotSigned);
        }

        internal void OnPrev()
        {
            RaiseUserAction(UserAction.PreviousSigned, UserAction.PreviousNotSigned);
        }

        /// <summary>
        /// The data is taken before the display is cleared, since clearing empties the dialog.
        /// </summary>
        private void RaiseUserAction(UserAction signed, UserAction notSigned)
        {
            log.Info("=>RaiseUserAction() " + signed);
            SignatureData data = GetSignatureData();
            UserAction action = dialog.HasData() ? signed : notSigned;
            regionHandler.ClearDisplay();
            penWasDown = false;
            regionHandler.EnableCapture(true);
            UserActionHandler?.Invoke(this, new UserActionEventArgs(action, data));
        }

        internal void OnClear()
        {
            log.Info("=>OnClear()");
            regionHandler.ClearDisplay();
            penWasDown = false;
            UserActionHandler?.Invoke(this, new UserActionEventArgs(UserAction.Clear, null));
        }

        /// <summary>
        /// The dialog only mirrors the pad, so its hiding leaves the host's signing as it was.
        /// </summary>
        internal void OnFormClose()
        {
            log.Info("=>OnFormClose()");
        }

        /// <summary>
        /// The screen rectangle of the host's active window, or null when it has none.
        /// </summary>
        internal RECT? GetParentLocation()
        {
            Form host = Form.ActiveForm;
            if (host == null || host == dialog)
                return null;
            return new RECT { Left = host.Left, Top = host.Top, Right = host.Right, Bottom = host.Bottom };
        }

        /// <summary>
        /// How much the dialog magnifies the pad: twice at the screen's standard 96 DPI.
        /// </summary>
        internal double GetScaleFactor()
        {
            using (Graphics graphics = dialog.CreateGraphics())
            {
                return 2.0 * graphics.DpiX / 96;
            }
        }
    }
}
