/*
 * Static wrappers that forward events, screen views and exceptions to the CSharpAnalytics
 * AutoMeasurement client, and do nothing while that client is null.
 */
namespace SimpleShareWPF.Helpers
{
    public abstract class TrackingHelper
    {
        /// <summary>
        /// When omitted, label and value are passed on as null and nonInteraction as false.
        /// </summary>
        public static void TrackEvent(string action, string category, string label = null, int? value = null, bool nonInteraction = false)
        {
            if (CSharpAnalytics.AutoMeasurement.Client != null)
            {
                CSharpAnalytics.AutoMeasurement.Client.TrackEvent(action, category, label, value, nonInteraction);
            }
        }

        public static void TrackScreenView(string screenName)
        {
            if (CSharpAnalytics.AutoMeasurement.Client != null)
            {
                CSharpAnalytics.AutoMeasurement.Client.TrackScreenView(screenName);
            }
        }

        public static void TrackException(string description, bool isFatal = false)
        {
            if (CSharpAnalytics.AutoMeasurement.Client != null)
            {
                CSharpAnalytics.AutoMeasurement.Client.TrackException(description, isFatal);
            }
        }
    }

}
