/*
 * Each test builds the event provider the way the runtime does, by reading the ComEventInterface
 * attribute on the event interface and creating its provider type with the simulator as source. It
 * then adds or removes handlers through the event interface and drives the simulator's Connect,
 * Disconnect and Receive. Those calls reach only the sinks advised on the simulator's connection
 * point at that moment, and the test compares the shared seen list in order. xUnit creates a new
 * class instance for each test, so simulator and seen start empty every time.
 */
namespace GalmeRen
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using Xunit;

    // The jobs of the event provider, with the simulator stand-in as its COM object
    public class EventProviderTests
    {
        // The simulator the provider listens to
        private readonly AlmevoEcuSimMkII simulator = new AlmevoEcuSimMkII();

        // What the handlers saw, in order
        private readonly List<string> seen = new List<string>();

        // Creates the provider as the runtime does, through the event interface's attribute
        private static object CreateProvider(object source)
        {
            ComEventInterfaceAttribute attribute = (ComEventInterfaceAttribute)Attribute.GetCustomAttribute(typeof(IAlmevoEcuSimMkII_Events_Event), typeof(ComEventInterfaceAttribute));
            // Activator.CreateInstance runs the provider's constructor through reflection, so any
            // exception it throws arrives wrapped in a TargetInvocationException.
            return Activator.CreateInstance(attribute.EventProvider, source);
        }

        // The provider for the simulator, used through the event interface
        private IAlmevoEcuSimMkII_Events_Event CreateEvents()
        {
            // The provider class is internal, so the tests reach it only through the event
            // interface and through IDisposable.
            return (IAlmevoEcuSimMkII_Events_Event)CreateProvider(simulator);
        }

        [Fact]
        public void OnConnected_IsCalledEachTimeTheSimulatorConnects()
        {
            IAlmevoEcuSimMkII_Events_Event events = CreateEvents();
            events.OnConnected += () => seen.Add("connected");

            simulator.Connect();
            // Two connects with one advised sink give two entries, so raising an event leaves the
            // sink advised.
            simulator.Connect();

            Assert.Equal(new[] { "connected", "connected" }, seen);
        }

        [Fact]
        public void OnDisconnected_IsCalledEachTimeTheSimulatorDisconnects()
        {
            IAlmevoEcuSimMkII_Events_Event events = CreateEvents();
            events.OnDisconnected += () => seen.Add("disconnected");

            simulator.Connect();
            // This Connect records nothing, because the only sink holds just an OnDisconnected
            // delegate and its OnConnected call does nothing.
            simulator.Disconnect();
            simulator.Disconnect();

            Assert.Equal(new[] { "disconnected", "disconnected" }, seen);
        }

        [Fact]
        public void OnListenerData_GetsEachLineInOrder()
        {
            IAlmevoEcuSimMkII_Events_Event events = CreateEvents();
            events.OnListenerData += data => seen.Add(data);

            simulator.Receive("7E8 03 41 0C 1A");
            simulator.Receive("7E8 04 41 0D 32");

            Assert.Equal(new[] { "7E8 03 41 0C 1A", "7E8 04 41 0D 32" }, seen);
        }

        [Fact]
        public void RemovedHandler_IsNoLongerCalled_WhileOthersStillAre()
        {
            IAlmevoEcuSimMkII_Events_Event events = CreateEvents();
            IAlmevoEcuSimMkII_Events_OnConnectedEventHandler onConnected = () => seen.Add("connected");
            events.OnConnected += onConnected;
            events.OnDisconnected += () => seen.Add("disconnected");
            events.OnListenerData += data => seen.Add(data);

            // The last handler of OnConnected goes, but the connection point stays for the others
            events.OnConnected -= onConnected;
            simulator.Connect();
            simulator.Receive("data");
            simulator.Disconnect();

            // The order follows the order of the simulator calls, and the removed OnConnected
            // handler adds nothing.
            Assert.Equal(new[] { "data", "disconnected" }, seen);
        }

        [Fact]
        public void DelegateAddedTwice_IsCalledTwice_AndNeedsTwoRemoves()
        {
            IAlmevoEcuSimMkII_Events_Event events = CreateEvents();
            IAlmevoEcuSimMkII_Events_OnListenerDataEventHandler onListenerData = data => seen.Add(data);
            events.OnListenerData += onListenerData;
            events.OnListenerData += onListenerData;

            simulator.Receive("twice");
            // The test expects each add to be counted on its own: "twice" is seen twice, then
            // "once" after one removal, then nothing after the second.
            events.OnListenerData -= onListenerData;
            simulator.Receive("once");
            events.OnListenerData -= onListenerData;
            simulator.Receive("never");

            Assert.Equal(new[] { "twice", "twice", "once" }, seen);
        }

        [Fact]
        public void RemovingHandlerThatIsNotThere_DoesNothing()
        {
            IAlmevoEcuSimMkII_Events_Event events = CreateEvents();
            // Before any handler is added
            events.OnDisconnected -= () => seen.Add("never added");

            events.OnConnected += () => seen.Add("connected");
            // This lambda is a different delegate from the one added, so the test expects the
            // remove to leave the added handler in place.
            events.OnConnected -= () => seen.Add("other");
            simulator.Connect();

            Assert.Equal(new[] { "connected" }, seen);
        }

        [Fact]
        public void LastRemoval_ReleasesConnectionPoint_AndNextAddConnectsAgain()
        {
            IAlmevoEcuSimMkII_Events_Event events = CreateEvents();
            IAlmevoEcuSimMkII_Events_OnConnectedEventHandler onConnected = () => seen.Add("connected");
            events.OnConnected += onConnected;
            events.OnConnected -= onConnected;
            // No sink is advised at this point, so this Connect must record nothing.
            simulator.Connect();

            events.OnConnected += onConnected;
            // Adding the handler again has to advise a new sink, so this second Connect gives the
            // only entry.
            simulator.Connect();

            Assert.Equal(new[] { "connected" }, seen);
        }

        [Fact]
        public void Dispose_UnadvisesTheHandlersOfAllThreeEvents()
        {
            IAlmevoEcuSimMkII_Events_Event events = CreateEvents();
            events.OnConnected += () => seen.Add("connected");
            events.OnDisconnected += () => seen.Add("disconnected");
            events.OnListenerData += data => seen.Add(data);

            ((IDisposable)events).Dispose();
            simulator.Connect();
            simulator.Receive("data");
            simulator.Disconnect();

            Assert.Empty(seen);
        }

        /// <summary>
        /// The test passes if Dispose throws nothing, and Cleanup does nothing while the connection
        /// point is still null.
        /// </summary>
        [Fact]
        public void Dispose_WithNoHandlerAdded_DoesNothing()
        {
            ((IDisposable)CreateEvents()).Dispose();
        }

        [Fact]
        public void Source_ThatIsNoConnectionPointContainer_IsRefused()
        {
            // A plain object implements no IConnectionPointContainer, and the test expects the
            // wrapped cause to be an InvalidCastException.
            TargetInvocationException e = Assert.Throws<TargetInvocationException>(() => CreateProvider(new object()));

            Assert.IsType<InvalidCastException>(e.InnerException);
        }
    }
}
