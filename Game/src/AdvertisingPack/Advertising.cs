namespace AdvertisingPack
{
    public static class Advertising
    {
        private static AdController controller;

        /// <summary>
        /// Made and initialised on first use; kept for the whole run.
        /// </summary>
        public static AdController Controller
        {
            get
            {
                if (controller == null)
                {
                    // Kept before Init so a failing Init is not retried on every call.
                    controller = new AppodealController();
                    controller.Init();
                }

                return controller;
            }
        }

        public static class Banner
        {
            public static void Show()
            {
                Controller.ShowBanner();
            }

            public static void Hide()
            {
                Controller.HideBanner();
            }
        }
    }
}
