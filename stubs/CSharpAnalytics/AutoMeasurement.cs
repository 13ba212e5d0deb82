// Stand-in for the CSharpAnalytics analytics service (not on this machine): only what the main
// app calls. The client takes every event, screen view, exception and timed activity and sends
// nothing anywhere.
using CSharpAnalytics.Activities;

namespace CSharpAnalytics
{
    public static class AutoMeasurement
    {
        public static readonly AnalyticsClient Client = new AnalyticsClient();
    }

    public class AnalyticsClient
    {
        public void TrackEvent(string action, string category, string label = null, int? value = null, bool nonInteraction = false)
        {
        }

        public void TrackScreenView(string screenName)
        {
        }

        public void TrackException(string description, bool isFatal = false)
        {
        }

        public void Track(AutoTimedEventActivity activity)
        {
        }
    }
}
