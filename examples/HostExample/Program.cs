/*
 * Two AutoResetEvents turn the plug-in's events into blocking steps. One is set by the first
 * status that is not Connecting. The other is set by the first user action, whose arguments are
 * kept in the static field for Main to read. Main waits up to 10 seconds to connect and up to 30
 * seconds for an action, and it writes the BMP files only when that action carries signature data.
 */
using System;
using System.IO;
using System.Threading;
using Epic.ESignature.Interfaces;

/// <summary>
/// Does the host program's part: creates the plug-in class named on the command line, subscribes
/// to its events, connects, activates a signature field, waits for the person's action on the pad,
/// writes the signature and its reconstruction as BMP files, then deactivates, disconnects and
/// destroys the plug-in.
/// Usage: HostExample.exe "Namespace.Class, Assembly" [width height [next] [previous]]
/// </summary>
class Program
{
    static readonly AutoResetEvent connected = new AutoResetEvent(false);
    static readonly AutoResetEvent acted = new AutoResetEvent(false);
    static UserActionEventArgs action;

    static int Main(string[] args)
    {
        // The first argument is an assembly-qualified type name; GetType is told to throw if the
        // type cannot be found, and the cast throws if it does not implement IESignatureDevice.
        IESignatureDevice plugin = (IESignatureDevice)Activator.CreateInstance(Type.GetType(args[0], true));
        SignatureFieldInfo field = new SignatureFieldInfo
        {
            Width = args.Length > 2 ? int.Parse(args[1]) : 480,
            Height = args.Length > 2 ? int.Parse(args[2]) : 160,
            NextEnabled = Array.IndexOf(args, "next") > 0,
            PreviousEnabled = Array.IndexOf(args, "previous") > 0
        };
        plugin.StatusChangedHandler += (s, e) =>
        {
            Console.WriteLine("Status changed: " + e.Status.ConnectionState);
            // Any settled state, Connected or None, releases the wait, so a failed connect ends
            // the wait early instead of after 10 seconds.
            if (e.Status.ConnectionState != ConnectionState.Connecting)
            {
                connected.Set();
            }
        };
        plugin.SignatureDataChangedHandler += (s, e) =>
            Console.WriteLine("Signature data changed: image " + Convert.FromBase64String(e.SignatureData.Image).Length + " bytes, " + e.SignatureData.AuthenticationData);
        plugin.UserActionHandler += (s, e) =>
        {
            Console.WriteLine("User action: " + e.UserAction + (e.SignatureData == null ? "" : ", " + e.SignatureData.AuthenticationData));
            // Stored before Set, so the arguments are already in place when Main wakes.
            action = e;
            acted.Set();
        };
        plugin.DoActionHandler += (s, e) => Console.WriteLine("Do action: " + e.Action);

        DeviceStatus status;
        plugin.Connect(out status);
        Console.WriteLine("Connect: " + status.ConnectionState);
        // The timeout result is ignored; the Status check below decides whether a pad connected.
        connected.WaitOne(10000);
        if (plugin.Status.ConnectionState != ConnectionState.Connected)
        {
            Console.WriteLine("No pad connected.");
            plugin.Destroy();
            return 1;
        }
        Console.WriteLine("Device: " + plugin.Info.Name + ", " + plugin.Info.ModelInfo + ", " + plugin.Info.VersionInfo);

        plugin.Activate(field, out status);
        Console.WriteLine("Activated a " + field.Width + " x " + field.Height + " field; waiting for the person on the pad.");
        if (!acted.WaitOne(30000))
        {
            Console.WriteLine("No user action came.");
        }
        else if (action.SignatureData != null)
        {
            File.WriteAllBytes("signature.bmp", Convert.FromBase64String(action.SignatureData.Image));
            // The reconstruction is asked for at twice the field's size, 960 by 320 for the
            // default field, so the stored data is drawn at a size different from the live image.
            ReconstructionData data = new ReconstructionData { AuthenticationData = action.SignatureData.AuthenticationData, Width = field.Width * 2, Height = field.Height * 2 };
            File.WriteAllBytes("reconstructed.bmp", Convert.FromBase64String(plugin.ReconstructImage(data, out status)));
            Console.WriteLine("Wrote signature.bmp and reconstructed.bmp (" + data.Width + " x " + data.Height + ").");
        }
        plugin.Deactivate(out status);
        plugin.Disconnect(out status);
        Console.WriteLine("Disconnect: " + status.ConnectionState);
        plugin.Destroy();
        return 0;
    }
}
