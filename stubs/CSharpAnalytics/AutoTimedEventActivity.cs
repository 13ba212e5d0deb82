// Stand-in for the CSharpAnalytics analytics service (not on this machine): the timed activity
// that a window starts when it opens and hands to AutoMeasurement.Client.Track when it closes.
// Nothing is measured or sent.
namespace CSharpAnalytics.Activities
{
    public class AutoTimedEventActivity
    {
        public AutoTimedEventActivity(string category, string variable)
        {
        }
    }
}
