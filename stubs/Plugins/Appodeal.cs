// Stand-in for the Appodeal ads plug-in (AppodealAds.Unity.Api, AppodealAds.Unity.Common): no
// network, no ad. show() plays the ad at once to its end for the listener registered with
// setNonSkippableVideoCallbacks, as a viewer who watches it all: shown, finished, closed(true).
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface INonSkippableVideoAdListener
    {
        void onNonSkippableVideoLoaded();
        void onNonSkippableVideoLoaded(bool isPrecache);
        void onNonSkippableVideoFailedToLoad();
        void onNonSkippableVideoShown();
        void onNonSkippableVideoFinished();
        void onNonSkippableVideoClosed(bool finished);
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int REWARDED_VIDEO = 128;

        private static INonSkippableVideoAdListener nonSkippableVideoListener;

        static Appodeal()
        {
            UnityEngine.EngineHost.Resetting += Reset;
        }

        public static bool Initialized { get; private set; }
        public static int ShownCount { get; private set; }

        public static void initialize(string appKey, int adTypes)
        {
            Initialized = true;
        }

        public static void disableLocationPermissionCheck()
        {
        }

        public static void setNonSkippableVideoCallbacks(INonSkippableVideoAdListener listener)
        {
            nonSkippableVideoListener = listener;
        }

        /// <summary>Plays the ad through to its end for the registered listener.</summary>
        public static bool show(int adTypes)
        {
            ShownCount++;
            INonSkippableVideoAdListener listener = nonSkippableVideoListener;
            if (listener == null || (listener is UnityEngine.Object obj && obj == null))
                return true;
            listener.onNonSkippableVideoShown();
            listener.onNonSkippableVideoFinished();
            listener.onNonSkippableVideoClosed(true);
            return true;
        }

        /// <summary>Forgets the listener, the initialization and the count (also on EngineHost.Reset).</summary>
        public static void Reset()
        {
            nonSkippableVideoListener = null;
            Initialized = false;
            ShownCount = 0;
        }
    }
}
