namespace GalmeRen
{
    using System.Runtime.InteropServices;

    // The COM source interface that the coclass raises its events through. Its GUID is the one
    // that Init asks the connection point container for.
    [ComImport]
    [Guid("cc7e9eb9-4086-4f66-853c-c33a63dcc5eb")]
    public interface IAlmevoEcuSimMkII_Events
    {
        // Raised when the simulator connects
        void OnConnected();

        // Raised when the simulator disconnects
        void OnDisconnected();

        // Raised for each line of listener data
        void OnListenerData(string data);
    }
}
