// Stand-in for the AlmevoEcuSimMkII COM object, the ECU simulator. The device and its COM server
// are not here, so this plain class gives the one connection point of IAlmevoEcuSimMkII_Events,
// and Connect, Disconnect and Receive raise its events on the sinks advised at that moment.
namespace GalmeRen
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    // The simulator: a connection point container with one connection point
    public class AlmevoEcuSimMkII : IConnectionPointContainer
    {
        // CONNECT_E_NOCONNECTION: no connection point for the IID, or no sink for the cookie
        internal const int CONNECT_E_NOCONNECTION = unchecked((int)0x80040200);

        // The connection point of IAlmevoEcuSimMkII_Events
        private readonly AlmevoEcuSimMkII_ConnectionPoint m_ConnectionPoint = new AlmevoEcuSimMkII_ConnectionPoint();

        // Hands out the connection point, as a new COM object each time, for the event interface's
        // IID only
        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(IAlmevoEcuSimMkII_Events).GUID)
                throw new COMException("No connection point for this interface", CONNECT_E_NOCONNECTION);

            IntPtr unknown = Marshal.GetIUnknownForObject(m_ConnectionPoint);
            try
            {
                ppCP = (IConnectionPoint)Marshal.GetTypedObjectForIUnknown(unknown, typeof(AlmevoEcuSimMkII_ComObject));
            }
            finally
            {
                Marshal.Release(unknown);
            }
        }

        // Not called by the provider
        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            throw new NotImplementedException();
        }

        // The simulator connects
        public void Connect()
        {
            foreach (IAlmevoEcuSimMkII_Events sink in m_ConnectionPoint.Sinks())
                sink.OnConnected();
        }

        // The simulator disconnects
        public void Disconnect()
        {
            foreach (IAlmevoEcuSimMkII_Events sink in m_ConnectionPoint.Sinks())
                sink.OnDisconnected();
        }

        // The simulator passes on a line of listener data
        public void Receive(string data)
        {
            foreach (IAlmevoEcuSimMkII_Events sink in m_ConnectionPoint.Sinks())
                sink.OnListenerData(data);
        }
    }

    // The connection point: the advised sinks, by cookie
    internal class AlmevoEcuSimMkII_ConnectionPoint : IConnectionPoint
    {
        // The sinks in the order they were advised
        private readonly SortedDictionary<int, IAlmevoEcuSimMkII_Events> m_Sinks = new SortedDictionary<int, IAlmevoEcuSimMkII_Events>();

        // The last cookie handed out
        private int m_LastCookie;

        // Stores the sink under a new cookie
        public void Advise(object pUnkSink, out int pdwCookie)
        {
            IAlmevoEcuSimMkII_Events sink = (IAlmevoEcuSimMkII_Events)pUnkSink;
            pdwCookie = ++m_LastCookie;
            m_Sinks.Add(pdwCookie, sink);
        }

        // Removes the sink of the cookie
        public void Unadvise(int dwCookie)
        {
            if (!m_Sinks.Remove(dwCookie))
                throw new COMException("No sink for this cookie", AlmevoEcuSimMkII.CONNECT_E_NOCONNECTION);
        }

        // A copy of the sinks advised now, since a handler may remove itself
        internal List<IAlmevoEcuSimMkII_Events> Sinks()
        {
            return new List<IAlmevoEcuSimMkII_Events>(m_Sinks.Values);
        }

        // Not called by the provider
        public void GetConnectionInterface(out Guid pIID)
        {
            throw new NotImplementedException();
        }

        // Not called by the provider
        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
        {
            throw new NotImplementedException();
        }

        // Not called by the provider
        public void EnumConnections(out IEnumConnections ppEnum)
        {
            throw new NotImplementedException();
        }
    }

    // An empty COM class that the connection point is wrapped in, so that the provider's
    // Marshal.ReleaseComObject takes it
    [ComImport]
    [Guid("8a2e9468-ecdd-4e0f-a436-1f328d20afbf")]
    internal class AlmevoEcuSimMkII_ComObject
    {
    }
}
