/*
 * Which screen is open; Analytics keeps it in CurrentMenu, starting at MainMenu.
 */
namespace AnalyticsPack {
	public enum Menu {
		MainMenu,
		Shop,
		Game,
	}
}
