// The screens analytics knows; "%menu%" sends the current one as its number.
namespace AnalyticsPack {
	public enum Menu {
		MainMenu,
		Shop,
		Game,
	}
}
