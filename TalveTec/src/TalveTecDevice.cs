/*
 * Adapts a signature pad from the ZenroNor library to the host e-signature device interface, and
 * receives the pad's input as its listener. Connect opens the first attached pad on a background
 * thread, reads its geometry and firmware, and picks a region handler; it reports the outcome only
 * through StatusChangedHandler. Activate must follow a successful Connect, because it uses the
 * device, the graphics and the handler without null checks; it registers the listener and starts a
 * thread that loops on Read. Pen coordinates pass through a static synchronized queue to a drain
 * task, which builds the stroke list, draws the image and raises SignatureDataChangedHandler.
 * OnAccept, OnNext, OnPrevious and OnClear turn the capture into UserActionHandler events. The
 * static activateLock serializes the connect thread, Activate, Deactivate, Disconnect and Destroy,
 * and closedIntentionally tells the reading thread whether a closed pad is expected or must be
 * reported as lost.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Epic.ESignature.Interfaces;
using ZenroNor;
using Version = ZenroNor.Version;



namespace TalveTec
{

    public class TalveTecDevice : IESignatureDevice, IInputListener
    {
        /// <summary>
        /// Static, so it is shared by every instance in the process. It is true while this listener
        /// is registered with a pad. Activate uses it to skip a second RegisterInputListener, and
        /// Deactivate returns at once while it is false.
        /// </summary>
        private static bool activeDevice = false;

        /// <summary>
        /// Guards OnClear against re-entry. It is set and reset inside the same synchronous part of
        /// OnClear.
        /// </summary>
        private static bool inClearCallbackThread = false;

        /// <summary>
        /// True while a drain task started by ReceiveCoordinateEvent is running. While it is set,
        /// new events are only queued, and the running task picks them up.
        /// </summary>
        private static bool inReceiveCoordinateCallbackThread = false;

        private readonly object lockObject = new object();

        /// <summary>
        /// One inner list per stroke: the pen-down points of the stroke, then the pen-up point that
        /// ended it. GetCoordinates flattens it for encoding. OnAccept, OnNext and OnPrevious use
        /// its count to choose between the Signed and NotSigned actions.
        /// </summary>
        private List<List<Coordinate>> strokes = new List<List<Coordinate>>();

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Set by Dispose. A connect thread that starts afterwards returns before it touches the
        /// pad.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Written both from caller threads and from the connect and reading threads. It is read
        /// back through Status.
        /// </summary>
        private ConnectionState _currentConnectionState;

        /// <summary>
        /// Holds placeholder values until the connect thread fills in the model, name and version.
        /// Disconnect puts a fresh placeholder object back.
        /// </summary>
        private DeviceInfo deviceInfo = new DeviceInfo("Obvodex Device", "Obvodex Signature Pad", "N/A", "N/A");

        private DeviceException _currentException;

        //Annotation provides us with the desired Height and Width
        private int desiredHeight = 64; //defaults 64 high
        /// <summary>
        /// These start at 240 by 64 and are replaced by the signature field size in Activate. Each
        /// SignatureGraphics built for live capture uses them as its output size.
        /// </summary>
        private int desiredWidth = 240; //defaults 240 wide

        //ZenroNor object
        private Device device;

        /// <summary>
        /// A per-instance id written into log lines, so that the messages of separate instances can
        /// be told apart.
        /// </summary>
        private System.Guid myguid;

        //We intentionally close the device during Deactivate and waiting
        //threads like Connect need to know this is the case.
        private bool closedIntentionally = false;

        //Separate thread blocking on read. Only valid when activated.
        private Thread readingThread;

        //Separate thread for connecting and registering for input events.
        private Thread connectingThread;

        //ActivateLock keeps Activate and Deactivate on the same thread from executing during each other's execution.
        private static readonly object activateLock = new object();

        //Range of the device's screen, not the signature portion of the screen.
        private CoordinateRange deviceCoordinateRange;

        //Style agnostic representation of the signature.
        //Range of the signature. Might not match the range of
        //the device ie Viper annotations render signature to 
        //only the top half.
        private SerializedRange signatureRange;

        //Height and Width of the device display in pixels
        private SerializedDisplaySize DisplaySize;


        //Abstraction to handle details of screen changes for each device.
        private AbstractRegionHandler regionHandler;

        //Timestamp comes across as Epic group's SignatureData
        private string timestamp;

        /// <summary>
        /// Copied from the SignatureFieldInfo in Activate and read only by SetButtonStates.
        /// </summary>
        private bool NextEnabled;
        private bool PreviousEnabled;

        /// <summary>
        /// Raised by the connect thread with each connection outcome, and by the reading thread
        /// when the pad closes without a deliberate close.
        /// </summary>
        public event EventHandler<StatusChangedEventArgs> StatusChangedHandler;

        /// <summary>
        /// Raised from the drain task in ReceiveCoordinateEvent with the current image and the JSON
        /// stroke data.
        /// </summary>
        public event EventHandler<SignatureDataChangedEventArgs> SignatureDataChangedHandler;

        /// <summary>
        /// Raised on a thread-pool task by OnClear, OnAccept, OnNext and OnPrevious.
        /// </summary>
        public event EventHandler<UserActionEventArgs> UserActionHandler;

        public event EventHandler<DoActionEventArgs> DoActionHandler;

        /// <summary>
        /// Renders the strokes into the image that SigData returns. ClearCoords replaces it, and so
        /// do Activate and the connect thread.
        /// </summary>
        private SignatureGraphics sigGraphics;

        //Annotation sent from Epic group
        private string annotationText;

        /// <summary>
        /// Pixel size of the pad display, read at connect time. Every SignatureGraphics receives
        /// it.
        /// </summary>
        private int deviceHeight;
        private int deviceWidth;

        //FIFO queue for RecieveCoordinate
        private static Queue unsyncdFifo = new Queue();
        /// <summary>
        /// Static, synchronized wrapper around unsyncdFifo. The listener enqueues on the pad's
        /// thread and the drain task dequeues, so each single operation is locked. ClearCoords
        /// empties it for every instance at once.
        /// </summary>
        private static Queue fifo = Queue.Synchronized(unsyncdFifo);

        //state tracking for ReceiveCoordinateEvent
        private static bool penWasDown = false;
        /// <summary>
        /// Counts points drained since the last SignatureDataChanged event. A stroke end sets it to
        /// 9999, so the next check always sends.
        /// </summary>
        private int queuedPoints = 0;
        /// <summary>
        /// Counts coordinate events that arrive while a drain task is flagged as running. It is
        /// reset to zero each time a new task starts.
        /// </summary>
        private int callbackBusy = 0;

        /// <summary>
        /// Runs under activateLock, so construction cannot overlap another instance's Connect,
        /// Activate, Deactivate or Destroy. It loads the registry settings that the connect thread
        /// later reads, such as the forced-reboot options, and it initializes the DeviceManager
        /// that Destroy tears down.
        /// </summary>
        public TalveTecDevice()
        {
            lock (activateLock)
            {
                SetupLogging();
                myguid = System.Guid.NewGuid();
                RegistryConfig.LoadConfiguration();
                log.Info("=>Constructor() " + myguid);
                _currentConnectionState = ConnectionState.None;
                DeviceManager.Initialize();
            }
        }

        /// <summary>
        /// The test compares the value against each entry of trues, ignoring case, so "1" or "Yes"
        /// both match. A match loads the log4net configuration from the XML resource embedded in
        /// this assembly.
        /// </summary>
        private void SetupLogging()
        {
            string debug = System.Environment.GetEnvironmentVariable("OBVODEX_DEBUG");
            debug = "1";
            string[] trues = { "1", "2", "true", "t", "on", "yes", "y" };
            bool debugMode = false;
            foreach (string trueS in trues)
            {
                if (trueS.Equals(debug, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    debugMode = true;
                }
            }
            if (debugMode)
            {
                using (Stream stream = this.GetType().Assembly.GetManifestResourceStream("TalveTec.LoggerConfiguration.xml"))
                {
                    log4net.Config.XmlConfigurator.Configure(stream);
                }
            }

        }

        /// <summary>
        /// Returns the same object that the connect thread mutates, so a caller holding it sees
        /// later model and version updates. After Disconnect it sees a separate, newer placeholder
        /// only through a fresh read.
        /// </summary>
        public DeviceInfo Info
        {
            get
            {
                return deviceInfo;
            }
        }


        /// <summary>
        /// Builds a new snapshot from the current state and exception on each read.
        /// </summary>
        public DeviceStatus Status
        {
            get
            {
                return new DeviceStatus(_currentConnectionState, _currentException);
            }
        }

        /// <summary>
        /// The teardown order matters. First the connect thread is joined. Then, under the lock,
        /// the host handlers are dropped, the pad is closed as intended, the reading thread is
        /// joined, and the DeviceManager is destroyed. Exceptions are logged and not rethrown.
        /// </summary>
        public void Destroy()
        {
            // The connecting thread takes activateLock itself, so it is waited for before the lock
            // is taken here.
            if (connectingThread != null)
                connectingThread.Join();
            lock (activateLock)
            {
                try
                {
                    log.Info("=>Destroy() " + myguid);
                    // The handlers are dropped before the pad is closed, so no status, data or
                    // action event reaches the host during teardown.
                    StatusChangedHandler = null;
                    SignatureDataChangedHandler = null;
                    UserActionHandler = null;
                    DoActionHandler = null;
                    log.Info("=>Destroying() " + myguid);
                    if (device != null)
                    {
                        if (device.IsOpen())
                        {
                            // Set before Close, so the reading thread takes its quiet exit path
                            // and does not report a lost device.
                            closedIntentionally = true;
                            device.Close();
                        }
                        device = null;
                    }
                    // The reading thread is joined after the device is closed, because it only
                    // leaves Read once the device is closed.
                    if (readingThread != null)
                        readingThread.Join();
                    _currentConnectionState = ConnectionState.None;
                    DeviceManager.Destroy();
                    log.Info("=>Destroyed() " + myguid);
                }
                catch (Exception ex)
                {
                    log.Info("=>Destroy exception() " + myguid);
                    log.Error(ex.ToString());
                }


            }

        }


        /// <summary>
        /// Returns at once with the Connecting status. The real outcome (Connected or None) arrives
        /// later, only through StatusChangedHandler, from the thread started here.
        /// </summary>
        public void Connect([Out] out DeviceStatus deviceStatus)
        {
            log.Info("=>Connect()");
            log.Debug(_currentConnectionState);
            _currentConnectionState = ConnectionState.Connecting;
            deviceStatus = Status;
            connectingThread = new Thread(() =>
                    {
                        log.Info("=>Connect thread() " + myguid);
                        if (_isDisposed)
                        {
                            return;
                        }
                        // The handler is captured once, so every event from this thread goes to
                        // the subscribers present when the thread began.
                        EventHandler<StatusChangedEventArgs> statusChanged = StatusChangedHandler;
                        // A pad that is already open is reported as Connected without being
                        // reopened or re-read. This check runs outside activateLock.
                        if (device != null && device.IsOpen())
                        {
                            _currentConnectionState = ConnectionState.Connected;
                            log.Info("=>connected event " + myguid);
                            if (statusChanged != null)
                            {
                                statusChanged(this, new StatusChangedEventArgs(new DeviceStatus(Status)));
                            }
                            return;
                        }
                        lock (activateLock)
                        {
                            //Initialize the Zenronor device
                            try
                            {
                                // When several pads are attached, only the first in the returned
                                // list is used.
                                List<Device> devices = DeviceManager.GetAttachedDevices();
                                if (devices.Count == 0)
                                {
                                    // With no pad attached, the state goes back to None and
                                    // subscribers are told so.
                                    _currentConnectionState = ConnectionState.None;
                                    log.Info("=>connected event2 " + myguid);
                                    if (statusChanged != null)
                                    {
                                        statusChanged(this, new StatusChangedEventArgs(new DeviceStatus(Status)));
                                    }
                                    return;
                                }

                                // The device is stored before Open. If Open or a later step
                                // throws, the field stays set while the state becomes None.
                                device = devices[0];

                                //Deactivate setting closedIntentionally = true and we need it to 
                                //be false once we're connected again.
                                closedIntentionally = false;

                                device.Open();

                                // ForceReboot for DigiFlex
                                if (RegistryConfig.ForceReboot)
                                {
                                    device.RebootGenII();
                                    Thread.Sleep(RegistryConfig.ForceRebootDelay);

                                    device.Close();
                                    Thread.Sleep(1000);

                                    device.Open();
                                }
                                if (device == null)
                                {
                                    return;
                                }

                                // The coordinate range is the pen's range, while the display
                                // height and width are pixels; the two are kept separately.
                                deviceCoordinateRange = device.GetCoordinateRange();
                                deviceHeight = device.GetDisplayInfo().GetHeight();
                                deviceWidth = device.GetDisplayInfo().GetWidth();
                                DisplaySize = new SerializedDisplaySize(deviceWidth, deviceHeight);

                                deviceInfo.ModelInfo = device.GetModel();

                                // Builds a name such as "VID:1234PID577" for vendor id 1234 and
                                // product id 577. No separator follows the product label.
                                deviceInfo.Name = "VID:"+device.GetVendorId()+"PID"+device.GetProductId();


                                //Diagnostic and device type identification
                                Version v = device.GetVersionInfo();
                                // VersionInfo is the firmware version string, a space, then the
                                // pad's uuid.
                                deviceInfo.VersionInfo = v.GetFirmwareVersionString() + " " + device.GetUuid();
                                Display display = device.GetDisplayInfo();

                                // Pads whose product id is in this list have Zenronor mode turned
                                // off below.
                                bool noColorDevice = new int[] { 448, 449, 453, 454, 457, 459 /*Easyscript*/, 576, 577, 578, 579, 580, 581, 582,  /*Comboflex */ 1088, 1090, 1091, 1092 /*Sigex*/, 1216, 1217, 1218, 1219, 1220 /* Powerflex */ }.Contains(device.GetProductId());

                                // A colour depth of zero is taken to mean that the pad has no
                                // display.
                                bool hasDisplay = display.GetColorDepth() != 0;

                                //EasyScripts don't support the zenronor protocol, so we need to turn off this mode.
                                if (noColorDevice)
                                {
                                    log.Info("=>Connect() : Detected an EasyScript (" + device.GetProductId() + ") unit, setting Zenronor mode.");
                                    device.SetZenronorMode(false);


                                }
                                //Select a handler for this unit
                                if (!hasDisplay)
                                {
                                    log.Info("=>Connect() : Detected a displayless (" + !hasDisplay + ") unit, using the unsupported region handler.");
                                    regionHandler = new UnsupportedRegionHandler();

                                }
                                else if (v.FirmwareAfter(4, 0, 0))
                                {
                                    log.Info("=>Connect() :  Detected a device with firmware newer than 4.0.0, using the Screen region handler.");
                                    regionHandler = new ScreenRegionHandler();
                                }
                                else
                                {
                                    log.Info("=>Connect() :  Detected a device with firmware prior to 4.0.0, using the legacy region handler.");
                                    regionHandler = new LegacyRegionHandler();
                                }
                                // Gives the handler a reference back to this device object.
                                regionHandler.Parent = this;

                                // The signature range starts as the pen range. LoadSignature may
                                // later replace it with a stored range.
                                signatureRange = new SerializedRange(device.GetCoordinateRange());
                                // This is the first SignatureGraphics for the instance. Activate
                                // and ClearCoords dispose and replace it, so both need a completed
                                // connect.
                                sigGraphics = new SignatureGraphics(log, desiredWidth, desiredHeight, deviceWidth, deviceHeight, false);

                            }
                            catch (Exception ex)
                            {
                                _currentConnectionState = ConnectionState.None;
                                log.Info("=>Connect exception() " + myguid);
                                log.Error(ex.ToString());
                                if (statusChanged != null)
                                {
                                    log.Info("=>Connect exception status() " + myguid);
                                    statusChanged(this, new StatusChangedEventArgs(new DeviceStatus(Status)));
                                }
                                return;
                            }

                            // The handler gets the device only after every step succeeded, still
                            // inside the lock.
                            regionHandler.Device = device;
                        }

                        // Set after the lock is released, so Activate can already hold the lock
                        // before this runs.
                        _currentConnectionState = ConnectionState.Connected;
                        log.Info("=>connected " + myguid);
                        if (statusChanged != null)
                        {
                            statusChanged(this, new StatusChangedEventArgs(new DeviceStatus(Status)));
                        }

                    });

            connectingThread.Start();
            log.Info("=>Connect ret " + myguid);

        }


        /// <summary>
        /// Runs under activateLock. It closes the pad as intended, ends the reading thread and
        /// clears activeDevice. The device info is reset afterwards, outside the lock.
        /// </summary>
        public void Disconnect([Out] out DeviceStatus deviceStatus)
        {
            lock (activateLock)
            {
                log.Info("=>Disconnect()");
                if (device != null)
                {
                    if (device.IsOpen())
                    {
                        // Marks the close as deliberate, so the reading thread does not raise a
                        // second status event.
                        closedIntentionally = true;
                        device.Close();
                    }
                    device = null;
                }
                // The reading thread ends with the closed pad, so the next Connect and Activate
                // register the listener and read again. It may be this thread, when the host
                // disconnects from the status event of a pad that went away.
                if (readingThread != null && readingThread != Thread.CurrentThread)
                    readingThread.Join();
                readingThread = null;
                // Cleared so that the next Activate registers the listener with the newly
                // connected pad.
                activeDevice = false;
                _currentConnectionState = ConnectionState.None;
            }
            // A new object replaces the old one. An Info reference taken earlier keeps the last
            // connected pad's values.
            deviceInfo = new DeviceInfo("Obvodex Device", "Obvodex Signature Pad", "N/A", "N/A");
            deviceStatus = Status;
        }


        /// <summary>
        /// Needs a completed Connect. If the device or the graphics is still null, the
        /// NullReferenceException is caught and logged, and the method returns false. The order is:
        /// clear capture, reopen the pad, resize the graphics, set buttons and regions, enable
        /// capture, register, then start reading.
        /// </summary>
        public bool Activate(SignatureFieldInfo signatureFieldInfo, [Out] out DeviceStatus deviceStatus)
        {
            log.Info(string.Format("=>Activate(), is already active: {0}", activeDevice));
            try
            {
                lock (activateLock)
                {
                    log.Info("=>Activate() lock acquired");

                    //Reset canvas and necessary variables
                    ClearCoords();
                    //Open device if it has been closed
                    if (!device.IsOpen())
                    {
                        device.Open();
                        closedIntentionally = false;
                    }

                    //Set region overlays and handle push button related settings
                    desiredHeight = signatureFieldInfo.Height;
                    desiredWidth = signatureFieldInfo.Width;
                    sigGraphics.Dispose();
                    sigGraphics = new SignatureGraphics(log, desiredWidth, desiredHeight, deviceWidth, deviceHeight, true);

                    NextEnabled = signatureFieldInfo.NextEnabled;
                    PreviousEnabled = signatureFieldInfo.PreviousEnabled;

                    log.Info("=>Activate() next enabled: " + NextEnabled + " previous enabled " + PreviousEnabled);

                    // The screen is cleared before SetButtonStates applies the regions, and
                    // capture is enabled only after that.
                    device.ClearScreen();
                    SetButtonStates();
                    regionHandler.EnableCapture(true);

                    log.Info("=>Activate() calling device.RegisterInputListener()");
                    //Register with device
                    if (!activeDevice)
                    {
                        device.RegisterInputListener(this);
                    }
                    else
                    {
                        log.Info("=>Activate(), device already registered.");
                    }
                    activeDevice = true;

                    log.Info("=>Activate() testing-> if (readingThread == null)");

                    //Create and start reading thread. 
                    //Uses active flag to control if callback happens
                    if (readingThread == null)
                    {
                        readingThread = new Thread(() =>
                            {
                                try {
                                log.Info("=>Activate() :  Started reading thread.");
                                // Read is called over and over until the device field is null or
                                // the pad reports closed. An STException ends the loop and is
                                // logged.
                                while (device != null && device.IsOpen())
                                {
                                    device.Read();
                                }
                                }catch(STException e){
                                    log.Warn("=>Activate() Reading thread threw an exception.",e);
                                }
                                // For an unplanned close, the reading thread clears activeDevice
                                // and readingThread itself, so the next Connect and Activate
                                // register and read again. For a deliberate close, the closer
                                // resets them.
                                if (!closedIntentionally)
                                {
                                    log.Warn("=>Activate() Device was closed unexpectedly, reading thread closed.");
                                    _currentConnectionState = ConnectionState.None;
                                    StatusChangedHandler?.Invoke(this, new StatusChangedEventArgs(Status));
                                    activeDevice = false;
                                    readingThread = null;
                                }
                                else
                                {
                                    log.Info("=>Activate() :  Device was closed intentionally, reading thread closed.");
                                }
                            });
                        readingThread.Start();
                    }
                    deviceStatus = Status;
                }
            }
            catch (Exception ex)
            {
                log.Info("=>Activate exception() " + myguid);
                log.Error(ex.ToString());
                deviceStatus = Status;
                return false;
            }
            log.Info("=>Activate() ret");
            return true;
        }


        /// <summary>
        /// Empties the static queue and the stroke list, and builds a new graphics at the current
        /// desired size. Resetting penWasDown makes the next pen-down point start a new stroke.
        /// </summary>
        private void ClearCoords()
        {
            fifo.Clear();
            strokes.Clear();
            sigGraphics.Dispose();
            sigGraphics = new SignatureGraphics(log, desiredWidth, desiredHeight, deviceWidth, deviceHeight, true);
            penWasDown = false;
        }


        /// <summary>
        /// An inactive device returns true at once. Otherwise the listener is unregistered, the
        /// capture is cleared, and the display is reset if the pad is still open. The pad is then
        /// closed as intended, and the reading and connect threads are joined. The method returns
        /// true even when an exception was logged.
        /// </summary>
        public bool Deactivate([Out] out DeviceStatus deviceStatus)
        {
            log.Info("=>Deactivate()");
            if (!activeDevice)
            {
                log.Info("=>Deactivate(), extranious call ignored");
                deviceStatus = Status;
                return true;
            }
            try
            {
                lock (activateLock)
                {
                    log.Info("=>Deactivate() lock acquired");
                    device?.UnregisterInputListener(this);
                    deviceStatus = Status;

                    //Reset canvas and necessary variables
                    ClearCoords();
                    sigGraphics.Dispose();

                    if (device != null)
                    {
                        // Display cleanup needs an open pad and a region handler: the handler's
                        // display is cleared, the screen is cleared, and the default regions are
                        // restored.
                        if (device.IsOpen() && regionHandler != null)
                        {
                            regionHandler.ClearDisplay();
                            device.ClearScreen();
                            regionHandler.RestoreDefaultRegions();
                        }

                        //Thread reading may not have gotten past this point, and if it
                        //does it will call device.Read and generate an exception.
                        closedIntentionally = true;
                        device.Close();
                        readingThread.Join();
                        readingThread = null;
                        //If we are deactivating before the device has connected we must join connectingThread
                        connectingThread.Join();
                    }

                    activeDevice = false;
                }
            }
            catch (Exception ex)
            {
                log.Info("=>Deactivate exception() " + myguid);
                log.Error(ex.ToString());
                deviceStatus = Status;
            }
            log.Info("=>Deactivate() ret");
            return true;
        }

        /// <summary>
        /// Accepts any action without acting on it, and reports the current status and true.
        /// </summary>
        public bool DoAction(Epic.ESignature.Interfaces.DoAction action, [Out] out DeviceStatus deviceStatus)
        {
            log.Info("=>DoAction()");
            deviceStatus = Status;
            return true;
        }


        /// <summary>
        /// Loads the stored JSON into this instance's strokes, range, display size, timestamp and
        /// text, replacing any live capture. It then draws those strokes into a temporary graphics
        /// at the requested size and returns its SigData.
        /// </summary>
        public string ReconstructImage(ReconstructionData reconstructionData, [Out] out DeviceStatus deviceStatus)
        {
            log.Info("=>ReconstructImage()");
            LoadSignature(SignatureEncoder.JsonToSignature(reconstructionData.AuthenticationData));
            string ret;
            using (SignatureGraphics tempSigGraphics = new SignatureGraphics(log, reconstructionData.Width, reconstructionData.Height, deviceWidth, deviceHeight, true))
            {
                tempSigGraphics.DrawSignatureFromScratch(strokes, signatureRange);
                ret = tempSigGraphics.SigData();
            }
            deviceStatus = Status;
            return ret;
        }


        /// <summary>
        /// Replaces each captured field with the stored values. The flat point list is split back
        /// into strokes by ConvertCoordinates.
        /// </summary>
        internal void LoadSignature(SerializedSignature sig)
        {
            log.Info("=>LoadSignature()");
            timestamp = sig.Timestamp;
            annotationText = sig.DisplayText;
            strokes = ConvertCoordinates(sig.Points);
            signatureRange = sig.Range;
            DisplaySize = sig.DisplaySize;
            log.Info("=>LoadSignature() ret");
        }


        /// <summary>
        /// Each pen-up point ends the current stroke and opens a new one. For example, down, down,
        /// up, down, up gives [[d, d, u], [d, u], []]. Empty input gives a single empty list, and
        /// two pen-ups in a row give [[u], [u], []].
        /// </summary>
        internal static List<List<Coordinate>> ConvertCoordinates(List<SerializedCoordinate> coordinates)
        {
            log.Info("=>ConvertCoordinates()");
            List<List<Coordinate>> outList = new List<List<Coordinate>>();
            outList.Add(new List<Coordinate>());

            foreach (SerializedCoordinate cord in coordinates)
            {
                outList[outList.Count - 1].Add(new Coordinate(cord.PenDown, false, cord.X, cord.Y));
                if (!cord.PenDown)
                {
                    outList.Add(new List<Coordinate>());
                }

            }
            return outList;
        }


        /// <summary>
        /// Each point is queued at once. Only one drain task runs while the flag is set, and it
        /// empties the queue, builds strokes, draws, and sends data after 10 or more points or at a
        /// stroke end. If the flag is still set when the 200th waiting event arrives, the flag is
        /// cleared, so the next event starts a new task.
        /// </summary>
        void IInputListener.ReceiveCoordinateEvent(Coordinate c)
        {
            log.Info("=>ReceiveCoordinateEvent()");

            fifo.Enqueue(c);

            if (!inReceiveCoordinateCallbackThread)
            {
                inReceiveCoordinateCallbackThread = true;
                callbackBusy = 0;
                Task.Run(() =>
                {
                    // The outer loop checks the queue again after a send, so points that arrived
                    // during the event are drained by this same task.
                    while (fifo.Count > 0)
                    {
                        while (fifo.Count > 0)
                        {
                            Coordinate tc = (Coordinate)fifo.Dequeue();
                            if (tc.IsPenDown())
                            {
                                // A pen-down point that follows a pen-up point (or comes first
                                // after a clear) starts a new stroke, both in the stroke list and
                                // in the rendered image. The pen-up point that follows ends the
                                // stroke in strokes.
                                if (!penWasDown)
                                {
                                    //Stroke Start Event
                                    strokes.Add(new List<Coordinate>());
                                    log.Debug("Added a new Stroke");
                                    sigGraphics.NewStroke(tc, signatureRange);
                                }
                                else
                                {
                                    sigGraphics.AddToStroke(tc, signatureRange);
                                }
                                // The point is added to the newest stroke. On the first pen-down,
                                // that stroke was created just above.
                                strokes[strokes.Count - 1].Add(tc);

                            }
                            else if (penWasDown)
                            {
                                //Stroke End Event 
                                strokes[strokes.Count - 1].Add(tc);
                                // Together with the increment below this gives 10000, so every
                                // stroke end triggers a send in the check that follows.
                                queuedPoints = 9999;

                            }
                            penWasDown = tc.IsPenDown();
                            queuedPoints++;
                        }
                        //Avoid over-sending for performance
                        if (queuedPoints >= 10)
                        {
                            queuedPoints = 0;
                            // The event carries the rendered image from SigData and the JSON of
                            // all strokes so far.
                            SignatureData sigData = new SignatureData(sigGraphics.SigData(), getAuthenticationData());
                            SignatureDataChangedHandler?.Invoke(this, new SignatureDataChangedEventArgs(sigData));
                        }
                    }
                    inReceiveCoordinateCallbackThread = false;
                });
            }
            else
            {
                log.Info("ReceiveCoordinateCallback thread is busy");
                callbackBusy++;
                if (callbackBusy >= 200)
                {
                    log.Warn("ReceiveCoordinateCallback thread has been busy for too long. Unlocking it.");
                    inReceiveCoordinateCallbackThread = false;
                }
            }
        }


        /// <summary>
        /// Serializes every stroke captured so far through EncodeSignature and SignatureEncoder.
        /// </summary>
        private string getAuthenticationData()
        {
            log.Info("=>getAuthenticationData()");
            return SignatureEncoder.SignatureToJson(EncodeSignature());
        }

        /// <summary>
        /// Debug coordinates are ignored. Only ReceiveCoordinateEvent feeds the signature.
        /// </summary>
        void IInputListener.ReceiveDebugCoordinateEvent(DebugCoordinate c)
        {

        }


        /// <summary>
        /// Card swipes are ignored by this listener.
        /// </summary>
        void IInputListener.ReceiveMagneticStripEvent(MagneticCardSwipe c)
        {

        }


        /// <summary>
        /// ADC scan values are ignored by this listener.
        /// </summary>
        void IInputListener.ReceiveADCScanValues(ADCScanValues c)
        {

        }


        /// <summary>
        /// ADC channel values are ignored by this listener.
        /// </summary>
        void IInputListener.ReceiveADCChannelValues(ADCChannelValues c)
        {

        }


        /// <summary>
        /// Only ButtonPress events go on, with their region, to the region handler. Other
        /// ButtonEvent kinds are dropped.
        /// </summary>
        void IInputListener.ReceiveButtonEvent(ButtonEvent c)
        {
            log.Info("=>ReceiveButtonEvent()");
            if (c is ButtonPress)
            {
                regionHandler.HandleButtonPress(c.GetRegion());
            }
        }


        /// <summary>
        /// While the guard is set, the display and the capture are cleared synchronously, and the
        /// host gets Clear with no signature data on a thread-pool task. The guard is reset right
        /// after that task is queued, so it blocks only nested calls during the synchronous part.
        /// Exceptions are logged and not rethrown.
        /// </summary>
        public void OnClear()
        {
            log.Info("=>OnClear()");
            try
            {
                if (!inClearCallbackThread)
                {
                    inClearCallbackThread = true;
                    regionHandler.ClearDisplay();
                    ClearCoords();
                    log.Info("=>OnClear() -> UserActionHandler.Invoke()");
                    if (UserActionHandler != null)
                    {
                        Task.Run(() =>
                        {
                            log.Info("=>OnClear()  -> UserActionHandler.Invoke()");
                            UserActionHandler.Invoke(this, new UserActionEventArgs(UserAction.Clear, null));
                        });
                    }
                    else
                    {
                        log.Info("No subscribers to the event");
                    }
                    inClearCallbackThread = false;
                }
            }
            catch (Exception ex)
            {
                log.Info("=>OnClear exception() " + myguid);
                log.Error(ex.ToString());
            }
            log.Info("=>OnClear() -> return");
            return;

        }


        /// <summary>
        /// The action is chosen from the stroke count at call time: OkSigned if any stroke exists,
        /// else OkNotSigned. The data is built and ClearCoords runs on the task after the host
        /// handler returns. With no subscriber, the strokes are kept.
        /// </summary>
        public void OnAccept()
        {
            log.Info("=>OnAccept()");
            regionHandler.ClearDisplay();
            regionHandler.EnableCapture(true);

            if (UserActionHandler != null)
            {
                UserAction userAction = strokes.Count > 0 ? UserAction.OkSigned : UserAction.OkNotSigned;
                Task.Run(() =>
                {
                    log.Info("=>OnAccept() -> SignatureData()");
                    SignatureData sigData = new SignatureData(sigGraphics.SigData(), getAuthenticationData());
                    log.Info("=>OnAccept() -> UserActionHandler.Invoke()");
                    UserActionHandler.Invoke(this, new UserActionEventArgs(userAction, sigData));
                    ClearCoords();
                });
            }
            else
            {
                log.Info("No subscribers to the event");
            }
            log.Info("=>OnAccept() -> return");
        }

        /// <summary>
        /// Follows the same pattern as OnAccept: NextSigned or NextNotSigned by stroke count, then
        /// the data and the clearing on a thread-pool task.
        /// </summary>
        public void OnNext()
        {
            log.Info("=>OnNext()");
            regionHandler.ClearDisplay();
            regionHandler.EnableCapture(true);
            if (UserActionHandler != null)
            {
                UserAction userAction = strokes.Count > 0 ? UserAction.NextSigned : UserAction.NextNotSigned;
                Task.Run(() =>
                {
                    log.Info("=>OnNext() -> SignatureData()");

                    SignatureData sigData = new SignatureData(sigGraphics.SigData(), getAuthenticationData());

                    log.Info("=>OnNext() -> UserActionHandler.Invoke()");
                    UserActionHandler.Invoke(this, new UserActionEventArgs(userAction, sigData));
                    ClearCoords();
                });
            }
            else
            {
                log.Info("No subscribers to the event");
            }
            log.Info("=>OnNext() -> return");
        }

        /// <summary>
        /// Follows the same pattern as OnAccept: PreviousSigned or PreviousNotSigned by stroke
        /// count, then the data and the clearing on a thread-pool task.
        /// </summary>
        public void OnPrevious()
        {
            log.Info("=>OnPrevious()");
            regionHandler.ClearDisplay();
            regionHandler.EnableCapture(true);
            if (UserActionHandler != null)
            {
                UserAction userAction = strokes.Count > 0 ? UserAction.PreviousSigned : UserAction.PreviousNotSigned;
                Task.Run(() =>
                {
                    log.Info("=>OnPrevious() -> SignatureData()");

                    SignatureData sigData = new SignatureData(sigGraphics.SigData(), getAuthenticationData());

                    log.Info("=>OnPrevious() -> UserActionHandler.Invoke()");
                    UserActionHandler.Invoke(this, new UserActionEventArgs(userAction, sigData));
                    ClearCoords();
                });
            }
            else
            {
                log.Info("No subscribers to the event");
            }
            log.Info("=>OnPrevious() -> return");
        }


        /// <summary>
        /// The timestamp and display text are written empty, even after LoadSignature has set those
        /// fields. The points, range and display size come from the current capture.
        /// </summary>
        internal SerializedSignature EncodeSignature()
        {
            log.Info("=>EncodeSignature()");
            SerializedSignature sig = new SerializedSignature();
            sig.Timestamp = "";
            sig.DisplayText = "";

            sig.Points.Clear();
            sig.Points.AddRange(GetCoordinates());
            sig.Range = signatureRange;
            sig.DisplaySize = DisplaySize;
            return sig;
        }


        /// <summary>
        /// Only marks the instance disposed and drops the status handler. The pad stays open until
        /// Disconnect, Deactivate or Destroy closes it.
        /// </summary>
        public void Dispose()
        {
            log.Info("TalveTecDevice :  Dispose()");
            _isDisposed = true;
            StatusChangedHandler = null;
            log.Info("TalveTecDevice :  Dispose() -> return");
        }


        /// <summary>
        /// Flattens the strokes in order into one list, keeping each point's pen state. For
        /// example, [[d, d, u], [d]] gives d, d, u, d. ConvertCoordinates rebuilds the stroke
        /// breaks from the pen-up points alone.
        /// </summary>
        internal List<SerializedCoordinate> GetCoordinates()
        {
            List<SerializedCoordinate> outList = new List<SerializedCoordinate>();
            foreach (List<Coordinate> outer in strokes)
            {
                foreach (Coordinate source in outer)
                {
                    SerializedCoordinate c = new SerializedCoordinate();
                    c.X = source.GetX();
                    c.Y = source.GetY();
                    c.PenDown = source.IsPenDown();
                    outList.Add(c);
                }
            }
            return outList;
        }


        /// <summary>
        /// When neither Next nor Previous is enabled, both are hidden. Otherwise each is shown as
        /// Enabled or Disabled; for example, Next on and Previous off gives Next Enabled and
        /// Previous Disabled. Clear and Accept are enabled on every call. ApplyRegions runs last,
        /// after all the states are set.
        /// </summary>
        private void SetButtonStates()
        {
            log.Info("TalveTecDevice :  <=NextEnabled = " + NextEnabled);
            log.Info("TalveTecDevice :  <=PreviousEnabled = " + PreviousEnabled);
            if (!NextEnabled && !PreviousEnabled)
            {
                regionHandler.SetButtonState(Button.Next, ButtonState.Invisible);
                regionHandler.SetButtonState(Button.Previous, ButtonState.Invisible);
            }
            else
            {
                regionHandler.SetButtonState(Button.Next, NextEnabled ? ButtonState.Enabled : ButtonState.Disabled);
                regionHandler.SetButtonState(Button.Previous, PreviousEnabled ? ButtonState.Enabled : ButtonState.Disabled);
            }


            regionHandler.SetButtonState(Button.Clear, ButtonState.Enabled);
            regionHandler.SetButtonState(Button.Accept, ButtonState.Enabled);
            regionHandler.ApplyRegions();
        }

    }
}
