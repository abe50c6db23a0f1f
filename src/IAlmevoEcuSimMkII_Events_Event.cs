namespace GalmeRen
{
    using System.Runtime.InteropServices;

    // The .NET event interface of the coclass's events. The attribute tells the runtime which
    // source interface it stands for and which provider class to create for a COM object.
    [ComEventInterface(typeof(IAlmevoEcuSimMkII_Events), typeof(IAlmevoEcuSimMkII_Events_EventProvider))]
    public interface IAlmevoEcuSimMkII_Events_Event
    {
        // Raised when the simulator connects
        event IAlmevoEcuSimMkII_Events_OnConnectedEventHandler OnConnected;

        // Raised when the simulator disconnects
        event IAlmevoEcuSimMkII_Events_OnDisconnectedEventHandler OnDisconnected;

        // Raised for each line of listener data
        event IAlmevoEcuSimMkII_Events_OnListenerDataEventHandler OnListenerData;
    }
}
