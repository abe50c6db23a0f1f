namespace GalmeRen
{
    // Handler of the OnConnected event
    public delegate void IAlmevoEcuSimMkII_Events_OnConnectedEventHandler();

    // Handler of the OnDisconnected event
    public delegate void IAlmevoEcuSimMkII_Events_OnDisconnectedEventHandler();

    // Handler of the OnListenerData event, given the line of listener data
    public delegate void IAlmevoEcuSimMkII_Events_OnListenerDataEventHandler(string data);
}
