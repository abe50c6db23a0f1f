namespace GalmeRen
{
    using System;

    // Provides an implementation of the "COM to .NET"
    // event handling mechanism for the coclass
    internal sealed partial class IAlmevoEcuSimMkII_Events_EventProvider : IAlmevoEcuSimMkII_Events_Event, IDisposable
    {
        // The source COM object, as passed to the constructor.
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;

        // To enable the efficient management of each sink,
        // we keep a private ArrayList of helper classes
        // where each helper class instance maintains the
        // connection cookie, the connection point interface,
        // and 1 or more sinks
        private System.Collections.ArrayList m_aEventSinkHelpers;


        // Data members holding the Connection Point, and 1 instance
        // of the EventsProvider interface for registering/removing each sink
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        // Function to initialize the EventProvider class when a user adds the first handler
        private void Init()
        {
            // First find the connection point
            // This GUID selects the event interface the coclass raises through. It must match that
            // interface exactly, or FindConnectionPoint fails with a COMException and no sink is
            // registered.
            System.Guid guidConnectionPointGuid = new System.Guid(new byte[] { 0xb9, 0x9e, 0x7e, 0xcc, 0x86, 0x40, 0x66, 0x4f, 0x85, 0x3c, 0xc3, 0x3a, 0x63, 0xdc, 0xc5, 0xeb });

            // Ask the ConnectionPointContainer for the connection
            // point that matches the event interface GUID emitted by the coclass
            m_ConnectionPointContainer.FindConnectionPoint(ref guidConnectionPointGuid, out m_ConnectionPoint);

            // Instantiate the ArrayList to hold the helper classes
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        // Implementation of the event interface that uses
        // the .NET compatible event syntax
        public event IAlmevoEcuSimMkII_Events_OnConnectedEventHandler OnConnected
        {
            add
            {
                // Every add and remove of all three events locks the same object, because they
                // share m_ConnectionPoint and the helper list.
                lock (this)
                {
                    // Need to do these steps when the first handler is added
                    if (m_ConnectionPoint == null)
                        Init();

                    // Each added handler gets its own helper, Advise call and cookie. Adding the
                    // same delegate twice creates two sinks, and each needs its own remove.
                    IAlmevoEcuSimMkII_Events_SinkHelper ahelper = new IAlmevoEcuSimMkII_Events_SinkHelper();

                    // Advise runs before the helper is stored. If Advise throws, nothing is
                    // recorded and there is no cookie to clean up.
                    m_ConnectionPoint.Advise(ahelper, out ahelper.m_dwCookie);
                    ahelper.m_OnConnectedDelegate = value;
                    m_aEventSinkHelpers.Add(ahelper);
                }
            }

            remove
            {
                lock (this)
                {
                    // The list is null before the first add and after the last removal, so a
                    // remove at either time does nothing.
                    if (m_aEventSinkHelpers != null)
                    {
                        int cCount = m_aEventSinkHelpers.Count;
                        // cCount is taken before RemoveAt. This is sound only because the loop
                        // breaks right after the single removal.
                        for (int i = 0; i < cCount; ++i)
                        {
                            IAlmevoEcuSimMkII_Events_SinkHelper helper = (IAlmevoEcuSimMkII_Events_SinkHelper)(m_aEventSinkHelpers[i]);
                            // Only helpers created for this event have this delegate set.
                            // Delegate.Equals compares target and method, and only the first match
                            // in insertion order is removed.
                            if (helper.m_OnConnectedDelegate != null && helper.m_OnConnectedDelegate.Equals(value))
                            {
                                // The helper leaves the list before Unadvise. If Unadvise throws,
                                // the helper is already dropped and its cookie is no longer
                                // tracked.
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);

                                // Release and null-out the ConnectionPoint when the last sink is removed
                                if (cCount == 1)
                                {
                                    // cCount counts helpers from all three events, so the
                                    // connection point is released only when the last handler of
                                    // any event goes. The next add calls Init again.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        // Implementation of the event interface that uses
        // the .NET compatible event syntax
        public event IAlmevoEcuSimMkII_Events_OnDisconnectedEventHandler OnDisconnected
        {
            add
            {
                lock (this)
                {
                    // Need to do these steps when the first handler is added
                    if (m_ConnectionPoint == null)
                        Init();

                    IAlmevoEcuSimMkII_Events_SinkHelper ahelper = new IAlmevoEcuSimMkII_Events_SinkHelper();

                    m_ConnectionPoint.Advise(ahelper, out ahelper.m_dwCookie);
                    // Same steps as OnConnected, except the delegate is stored in the disconnect
                    // slot.
                    ahelper.m_OnDisconnectedDelegate = value;
                    m_aEventSinkHelpers.Add(ahelper);
                }
            }

            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int cCount = m_aEventSinkHelpers.Count;
                        for (int i = 0; i < cCount; ++i)
                        {
                            IAlmevoEcuSimMkII_Events_SinkHelper helper = (IAlmevoEcuSimMkII_Events_SinkHelper)(m_aEventSinkHelpers[i]);
                            // Helpers from the other two events have this slot null and are
                            // skipped.
                            if (helper.m_OnDisconnectedDelegate != null && helper.m_OnDisconnectedDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);

                                // Release and null-out the ConnectionPoint when the last sink is removed
                                if (cCount == 1)
                                {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        // Implementation of the event interface that uses
        // the .NET compatible event syntax
        public event IAlmevoEcuSimMkII_Events_OnListenerDataEventHandler OnListenerData
        {
            add
            {
                lock (this)
                {
                    // Need to do these steps when the first handler is added
                    if (m_ConnectionPoint == null)
                        Init();

                    IAlmevoEcuSimMkII_Events_SinkHelper ahelper = new IAlmevoEcuSimMkII_Events_SinkHelper();

                    m_ConnectionPoint.Advise(ahelper, out ahelper.m_dwCookie);
                    // Same steps as OnConnected, except the delegate is stored in the
                    // listener-data slot.
                    ahelper.m_OnListenerDataDelegate = value;
                    m_aEventSinkHelpers.Add(ahelper);
                }
            }

            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int cCount = m_aEventSinkHelpers.Count;
                        for (int i = 0; i < cCount; ++i)
                        {
                            IAlmevoEcuSimMkII_Events_SinkHelper helper = (IAlmevoEcuSimMkII_Events_SinkHelper)(m_aEventSinkHelpers[i]);
                            if (helper.m_OnListenerDataDelegate != null && helper.m_OnListenerDataDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);

                                // Release and null-out the ConnectionPoint when the last sink is removed
                                if (cCount == 1)
                                {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        // Constructor of the EventProvider for the given source
        public IAlmevoEcuSimMkII_Events_EventProvider(object sourceObject)
        {
            // The cast throws InvalidCastException if the source does not implement
            // IConnectionPointContainer. The connection point lookup waits until the first handler
            // is added.
            m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)sourceObject;
        }

        // IDisposable
        // Dispose unadvises all sinks and releases the connection point
        public void Dispose()
        {
            this.Cleanup();
            GC.SuppressFinalize(this);
        }
    }
}
