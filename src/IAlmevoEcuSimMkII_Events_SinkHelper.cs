namespace GalmeRen
{
    // The sink advised on the connection point for one added handler. Only the delegate of the
    // event it was added to is set; the calls of the other two events do nothing.
    internal sealed class IAlmevoEcuSimMkII_Events_SinkHelper : IAlmevoEcuSimMkII_Events
    {
        // The cookie that Advise returned for this sink
        public int m_dwCookie;

        // The handlers of each event, null when this sink is not for it
        public IAlmevoEcuSimMkII_Events_OnConnectedEventHandler m_OnConnectedDelegate;
        public IAlmevoEcuSimMkII_Events_OnDisconnectedEventHandler m_OnDisconnectedDelegate;
        public IAlmevoEcuSimMkII_Events_OnListenerDataEventHandler m_OnListenerDataDelegate;

        // Calls the OnConnected handler, if this sink has one
        public void OnConnected()
        {
            if (m_OnConnectedDelegate != null)
                m_OnConnectedDelegate();
        }

        // Calls the OnDisconnected handler, if this sink has one
        public void OnDisconnected()
        {
            if (m_OnDisconnectedDelegate != null)
                m_OnDisconnectedDelegate();
        }

        // Calls the OnListenerData handler with the data, if this sink has one
        public void OnListenerData(string data)
        {
            if (m_OnListenerDataDelegate != null)
                m_OnListenerDataDelegate(data);
        }
    }
}
