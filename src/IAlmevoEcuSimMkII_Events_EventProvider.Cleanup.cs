namespace GalmeRen
{
    internal sealed partial class IAlmevoEcuSimMkII_Events_EventProvider
    {
        // Unadvises the sinks of all three events and releases the connection point, as the
        // remove accessors do for the last sink. With no handler added it does nothing.
        private void Cleanup()
        {
            lock (this)
            {
                if (m_ConnectionPoint != null)
                {
                    foreach (IAlmevoEcuSimMkII_Events_SinkHelper helper in m_aEventSinkHelpers)
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);

                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
        }
    }
}
