// Stand-in for the StartApp ad plug-in: there is no ad network here, so it loads and shows nothing.
namespace StartApp
{
    public static class StartAppWrapper
    {
        public interface AdEventListener
        {
            void onReceiveAd();
            void onFailedToReceiveAd();
        }

        public static void init() { }
        public static void loadAd() { }
        public static void showAd() { }
    }
}
