// Stand-in for the host program's interface assembly Epic.ESignature.Interfaces. The host is not
// rebuilt: these are the types its e-signature device plug-ins use, with members written from their
// callers, holding values and raising nothing on their own.
using System;
using System.Runtime.InteropServices;

namespace Epic.ESignature.Interfaces
{
    /// <summary>
    /// What the host calls on an e-signature device plug-in.
    /// </summary>
    public interface IESignatureDevice : IDisposable
    {
        DeviceInfo Info { get; }

        DeviceStatus Status { get; }

        event EventHandler<StatusChangedEventArgs> StatusChangedHandler;

        event EventHandler<SignatureDataChangedEventArgs> SignatureDataChangedHandler;

        event EventHandler<UserActionEventArgs> UserActionHandler;

        event EventHandler<DoActionEventArgs> DoActionHandler;

        void Destroy();

        void Connect([Out] out DeviceStatus deviceStatus);

        void Disconnect([Out] out DeviceStatus deviceStatus);

        bool Activate(SignatureFieldInfo signatureFieldInfo, [Out] out DeviceStatus deviceStatus);

        bool Deactivate([Out] out DeviceStatus deviceStatus);

        bool DoAction(DoAction action, [Out] out DeviceStatus deviceStatus);

        string ReconstructImage(ReconstructionData reconstructionData, [Out] out DeviceStatus deviceStatus);
    }

    public enum ConnectionState
    {
        None,
        Connecting,
        Connected
    }

    public enum UserAction
    {
        Clear,
        OkSigned,
        OkNotSigned,
        NextSigned,
        NextNotSigned,
        PreviousSigned,
        PreviousNotSigned
    }

    public enum DoAction
    {
        None
    }

    public class DeviceInfo
    {
        public DeviceInfo(string name, string modelInfo, string versionInfo, string serialNumber)
        {
            Name = name;
            ModelInfo = modelInfo;
            VersionInfo = versionInfo;
            SerialNumber = serialNumber;
        }

        public string Name { get; set; }

        public string ModelInfo { get; set; }

        public string VersionInfo { get; set; }

        public string SerialNumber { get; set; }
    }

    public class DeviceException : Exception
    {
        public DeviceException(string message) : base(message)
        {
        }
    }

    public class DeviceStatus
    {
        public DeviceStatus(ConnectionState connectionState, DeviceException exception)
        {
            ConnectionState = connectionState;
            Exception = exception;
        }

        public DeviceStatus(DeviceStatus status) : this(status.ConnectionState, status.Exception)
        {
        }

        public ConnectionState ConnectionState { get; private set; }

        public DeviceException Exception { get; private set; }
    }

    public class SignatureFieldInfo
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public bool NextEnabled { get; set; }

        public bool PreviousEnabled { get; set; }
    }

    public class SignatureData
    {
        /// <param name="image">the signature image, base64</param>
        /// <param name="authenticationData">the data the image can be rebuilt from</param>
        public SignatureData(string image, string authenticationData)
        {
            Image = image;
            AuthenticationData = authenticationData;
        }

        public string Image { get; private set; }

        public string AuthenticationData { get; private set; }
    }

    public class ReconstructionData
    {
        public string AuthenticationData { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }

    public class StatusChangedEventArgs : EventArgs
    {
        public StatusChangedEventArgs(DeviceStatus status)
        {
            Status = status;
        }

        public DeviceStatus Status { get; private set; }
    }

    public class SignatureDataChangedEventArgs : EventArgs
    {
        public SignatureDataChangedEventArgs(SignatureData signatureData)
        {
            SignatureData = signatureData;
        }

        public SignatureData SignatureData { get; private set; }
    }

    public class UserActionEventArgs : EventArgs
    {
        public UserActionEventArgs(UserAction userAction, SignatureData signatureData)
        {
            UserAction = userAction;
            SignatureData = signatureData;
        }

        public UserAction UserAction { get; private set; }

        /// <summary>
        /// Null for a Clear.
        /// </summary>
        public SignatureData SignatureData { get; private set; }
    }

    public class DoActionEventArgs : EventArgs
    {
        public DoActionEventArgs(DoAction action)
        {
            Action = action;
        }

        public DoAction Action { get; private set; }
    }
}
