/*
 * Runs one play scene of a wave-based game. Start subscribes event handlers, restores the ration
 * count and, two seconds later, shows the game popup and begins the first wave countdown.
 * StartWave plays a DOTween countdown that ends by opening the gate, spawning bots and
 * incrementing BotController's waveLevel. EndWave saves progress and either starts the next
 * countdown or, when waveLevel reaches 25, opens the win popup. The pause, lose, revival and win
 * popups set Time.timeScale to 0, and the lose and win popups also add subCurrency to the saved
 * currency. The restart, menu and shop buttons write PlayerPrefs flags, then reload scene 0 or 1.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

	/// <summary>
	/// Instance fills this lazily by searching the scene, and Unity treats a destroyed object as
	/// false, so a destroyed controller triggers a fresh search.
	/// </summary>
	private static GameController instance;

	public int numRations;
	public Text textRations;

	public int killNonBossCount;
	public int killBossCount;
	public int subCurrency;

	public Text timerTxt;
	/// <summary>
	/// StartWave runs seconds + 1 steps of one second each. With seconds = 3 the text shows the
	/// wave label, then 2, 1 and 0.
	/// </summary>
	public int seconds;

	private Vector2 originPos;
	private Color originColor;

	/// <summary>
	/// The handlers are kept in fields so OnDestroy can remove the same delegate instances.
	/// </summary>
	private System.Action clearPrefs, winLevel;
	private System.Action<int> addMoney;

	public static GameController Instance
    {
        get
        {
            if(!instance)
            {
                instance = FindObjectOfType<GameController>();
            }
            return instance;
        }
    }

    public void Start()
	{
		TELLEREN.TELLEREN_Core.AutoVariables["level"] = delegate () { return BotController.Instance.waveLevel.ToString(); };

		GameEvents.OnClearPrefs += clearPrefs = () => {
			PlayerPrefs.DeleteAll();
			Application.LoadLevel(0);
		};

		GameEvents.OnAddMoney += addMoney = (obj) => {
			// Adds 50 to the saved currency and reloads scene 0; the int argument is ignored.
			PlayerPrefs.SetInt("currency", 50 + PlayerPrefs.GetInt("currency"));
			Application.LoadLevel(0);
		};

		GameEvents.OnWinLevel += winLevel = () => {
			for(int i = 0; i < BotController.Instance.bots.Count; i++) {
				// Each bot is left with 1 health rather than being removed.
				BotController.Instance.bots[i].health = 1;
			}
		};

		OnLoading();

		numRations = PlayerPrefs.GetInt("ration");
		textRations.text = numRations.ToString();

		originPos = timerTxt.rectTransform.anchoredPosition;
		originColor = timerTxt.color;

		// Time.timeScale persists across scene loads, and the popups leave it at 0 before a
		// restart reload.
		Time.timeScale = 1f;

		SoundManager.Instance.musicMenu.Stop ();
		SoundManager.Instance.musicGame.Play ();
	}

	// Each load's Start subscribes again, so the handlers leave with this scene.
	void OnDestroy()
	{
		GameEvents.OnClearPrefs -= clearPrefs;
		GameEvents.OnAddMoney -= addMoney;
		GameEvents.OnWinLevel -= winLevel;
	}
	public void Eat()
	{
		if(numRations > 0)
		{
			// With healthMax 100 the regeneration rate becomes 13.33. When no rations remain,
			// nothing changes.
			HandItemController.Instance.healthRegRate = HandItemController.Instance.healthMax * 0.4f / 3;
			HandItemController.Instance.stamina = HandItemController.Instance.staminaMax;
			numRations --;
			textRations.text = numRations.ToString();
			PlayerPrefs.SetInt("ration", numRations);

			SoundManager.Instance.eatRation.Play();
		}
	}

	public void OnLoading()
	{
		AdvertisingPack.Advertising.Banner.Hide();
		DOVirtual.DelayedCall(2f, ()=> {
			PopupManager.Instance.Hide();
			PopupManager.Instance.Show("game");
			
			StartWave();
		});
	}
	public void UnPause()
	{
		Time.timeScale = 1f;
	}
	public void OnPause()
	{
		// The setup callback is registered before Show is called; it clears the IsRestart and Wave
		// flags and freezes time.
		PopupManager.CallbackOpenPopup(() =>
		{
			PlayerPrefs.SetInt("IsRestart", 0);
			PlayerPrefs.SetInt("Wave", 0);
			Time.timeScale = 0f;
			
			PopupManager.current_info_popup.CallbackOnUpdate(() =>
			{
				
			});
		});
		PopupManager.Instance.Show("pause");
	}
	public void OnLose()
	{
		PopupManager.CallbackOpenPopup(() =>
		{
			PlayerPrefs.SetInt("IsRestart", 0);
			PlayerPrefs.SetInt("Wave", 0);
			Time.timeScale = 0f;

			// Adds this run's subCurrency to the saved total before the popup displays it.
			PlayerPrefs.SetInt("currency", subCurrency + PlayerPrefs.GetInt("currency"));

			PopupManager.current_info_popup.additional_fields["money"].text = PlayerPrefs.GetInt("currency").ToString();
			PopupManager.current_info_popup.additional_fields["ration"].text = PlayerPrefs.GetInt("ration").ToString();

			PopupManager.current_info_popup.CallbackOnUpdate(() =>
			{
				
			});
		});
		PopupManager.Instance.Show("lose");
	}
	public void OnRevival()
	{
		PopupManager.CallbackOpenPopup(() =>
		{
			Time.timeScale = 0f;
			PopupManager.current_info_popup.CallbackOnUpdate(() =>
			{
				
			});
		});
		PopupManager.Instance.Show("revival");
	}
	public void OnWin()
	{
		PopupManager.CallbackOpenPopup(() =>
		{
			PlayerPrefs.SetInt("IsRestart", 0);
			PlayerPrefs.SetInt("Wave", 0);
			Time.timeScale = 0f;

			// A win pays subCurrency plus a fixed 104. For example, a saved 200 and subCurrency 30
			// give 334.
			PlayerPrefs.SetInt("currency", subCurrency + PlayerPrefs.GetInt("currency") + 104);
			
			PopupManager.current_info_popup.additional_fields["money"].text = PlayerPrefs.GetInt("currency").ToString();
			PopupManager.current_info_popup.additional_fields["ration"].text = PlayerPrefs.GetInt("ration").ToString();

			PopupManager.current_info_popup.CallbackOnUpdate(() =>
			{
				
			});
		});
		PopupManager.Instance.Show("win");
	}

	public void OnCheat()
	{
		// Marks a restart and stores Wave 24 before reloading scene 1.
		PlayerPrefs.SetInt("IsRestart", 1);

		PlayerPrefs.SetInt("currency", subCurrency + PlayerPrefs.GetInt("currency"));

		PlayerPrefs.SetInt("Wave", 24);

		Application.LoadLevel(1);
	}
	public void OnRestartLose()
	{
		PlayerPrefs.SetInt("IsRestart", 0);

		PlayerPrefs.SetInt("currency", subCurrency + PlayerPrefs.GetInt("currency"));

		Application.LoadLevel(1);
	}
	public void OnRestartPause()
	{
		PlayerPrefs.SetInt("IsRestart", 0);
		Application.LoadLevel(1);
	}
	public void OnMenu()
	{
		Application.LoadLevel(0);
	}
	public void OnShop()
	{
		// Stores the shop request in PlayerPrefs before scene 0 loads.
		PlayerPrefs.SetInt("ToShop", 1);
		Application.LoadLevel(0);
	}

	public void StartWave()
	{
		timerTxt.gameObject.SetActive(true);
		
		var sequence = DOTween.Sequence();

		for(int count = seconds; count >= 0; count--)
		{
			// Copies the loop variable so each callback captures its own step value.
			int s = count;

			sequence.AppendCallback(()=> 
			{
				timerTxt.color = new Color(originColor.r, originColor.g, originColor.b, 0);
	            // SetUpdate(true) uses unscaled time, so the fade still runs while timeScale is 0.
	            // The two yoyo loops fade the text in and back out.
	            timerTxt.DOFade(originColor.a, 0.4f).SetLoops(2, LoopType.Yoyo).SetUpdate(true);
				// The first step shows the label. waveLevel 24 means the wave about to start is
				// the last, because the increment happens only when the countdown ends.
				timerTxt.text = s >= seconds ? BotController.Instance.waveLevel == 24 ? "LAST WAVE IN" : "NEXT WAVE IN" : s.ToString();
			})
			.Append(timerTxt.rectTransform.DOAnchorPosX(originPos.x + 100f, 0.8f, false))
			.Append(timerTxt.rectTransform.DOAnchorPosX(originPos.x - 100f, 0.2f, false));
		}

		sequence.AppendCallback(()=>
		{
			timerTxt.gameObject.SetActive(false);

			// Adds -95 degrees about the world X axis to the gate's current rotation, with a
			// bounce ease.
			BotController.Instance.gate.transform.DOLocalRotate(new Vector3(-95f, 0, 0), 3f, RotateMode.WorldAxisAdd).SetEase(Ease.OutBounce);
			BotController.Instance.isWaveCompleted = true;
			BotController.Instance.SpawnBots();
			// Runs after SpawnBots, so during the last wave waveLevel is 25. EndWave relies on
			// that value.
			BotController.Instance.waveLevel ++;
		}).SetUpdate(true);
	}

	public void EndWave()
	{
		timerTxt.gameObject.SetActive(true);
		
		// StartWave leaves the text 100 units left of its origin, so its position is reset here.
		timerTxt.rectTransform.anchoredPosition = originPos;
		timerTxt.text = BotController.Instance.waveLevel == 25 ? "LAST WAVE CLEARED" : "WAVE " + (BotController.Instance.waveLevel - 1) + " CLEARED";
		PlayerPrefs.SetInt("Wave", BotController.Instance.waveLevel);

		var sequence = DOTween.Sequence();

		// Fades in from the zero alpha the countdown left, then back out, taking 6 seconds in all
		// on unscaled time.
		sequence.Append(timerTxt.DOFade(originColor.a, 3f).SetLoops(2, LoopType.Yoyo).SetUpdate(true))
				.AppendCallback(()=> 
				{
					if(BotController.Instance.waveLevel == 25)
					{
						// Clears the saved wave once every wave is cleared, then freezes time
						// before showing the win popup.
						PlayerPrefs.SetInt("Wave", 0);
						Time.timeScale = 0f;
						OnWin();
					}
					else
					{
						StartWave();
					}
				});
	}

}
