/*
 * Forwards show and hide to Advertising.Banner, which calls the shared controller.
 */
namespace AdvertisingPack.Ads
{
    public static class Banner
    {
        public static void Show()
        {
            Advertising.Banner.Show();
        }

        public static void Hide()
        {
            Advertising.Banner.Hide();
        }
    }
}
