namespace GalmeRen
{
    using System;
    using System.Runtime.InteropServices;

    // Does the runtime's part: creates the event provider for the simulator and handles its events
    internal static class Program
    {
        // Connects, passes each argument as a line of listener data, and disconnects
        private static void Main(string[] args)
        {
            AlmevoEcuSimMkII simulator = new AlmevoEcuSimMkII();

            // The runtime finds the provider through the event interface's attribute
            ComEventInterfaceAttribute attribute = (ComEventInterfaceAttribute)Attribute.GetCustomAttribute(typeof(IAlmevoEcuSimMkII_Events_Event), typeof(ComEventInterfaceAttribute));
            IAlmevoEcuSimMkII_Events_Event events = (IAlmevoEcuSimMkII_Events_Event)Activator.CreateInstance(attribute.EventProvider, simulator);

            IAlmevoEcuSimMkII_Events_OnListenerDataEventHandler onListenerData = data => Console.WriteLine("Listener data: " + data);
            events.OnConnected += () => Console.WriteLine("Connected");
            events.OnDisconnected += () => Console.WriteLine("Disconnected");
            events.OnListenerData += onListenerData;

            simulator.Connect();
            foreach (string line in args)
                simulator.Receive(line);
            simulator.Disconnect();

            // No handler prints these
            events.OnListenerData -= onListenerData;
            simulator.Receive("after the handler is removed");
            ((IDisposable)events).Dispose();
            simulator.Connect();
        }
    }
}
