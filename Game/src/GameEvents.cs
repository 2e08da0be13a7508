/*
 * Static game-wide events; each raise method does nothing when its event has no subscribers. The
 * arena's admin buttons call them.
 */
using System;

public static class GameEvents
{
	public static event Action OnClearPrefs;
	public static event Action<int> OnAddMoney;
	public static event Action OnWinLevel;

	public static void ClearPrefs()
	{
		if (OnClearPrefs != null)
			OnClearPrefs ();
	}

	public static void AddMoney(int amount)
	{
		if (OnAddMoney != null)
			OnAddMoney (amount);
	}

	public static void WinLevel()
	{
		if (OnWinLevel != null)
			OnWinLevel ();
	}
}
