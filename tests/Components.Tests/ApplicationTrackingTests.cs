/*
 * Checks that tracking an event property named "Version", the same name as a context property set
 * by Init, does not throw; Enabled = false keeps anything from being sent.
 */
using Telvonex.ApplicationTracking;
using Xunit;

namespace Components.Tests
{
    public class ApplicationTrackingTests
    {
        [Fact]
        public void EventProperty_NamedLikeAContextProperty_IsTracked()
        {
            TrackerFactory.Enabled = false; // nothing is sent
            TrackerFactory.Init("test key", null, null, typeof(TrackerFactory).Assembly); // context: ComponentName, Version

            Assert.Null(Record.Exception(() => TrackerFactory.Instance.TrackEvent("Event", "Version", "the event's own")));
        }
    }
}
