/*
 * Runs the main menu and the upgrade shop, keeping all progress in PlayerPrefs: currency, four
 * stat levels, bought and equipped items, rations and a flag for opening straight into the shop.
 * Start calls OnLoading, which registers a load listener and calls InitShop to read those keys
 * into the UI and wire the buy buttons. Purchases debit through ChangeMoney and fire BuyEvent or
 * UpgradeEvent. SetPlayerPrefs maps the equipped GUI slots back to indices by label text, and
 * StartGame turns the saved hand indices into a weapon-set name before loading scene 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Sirenix.OdinInspector;
using DG.Tweening;
using AdvertisingPack.Ads;
using TELLEREN;

public class MenuController : SerializedMonoBehaviour
{
	/// <summary>
	/// Found with FindObjectOfType on first access and then cached; this gives null if no instance
	/// exists in the scene.
	/// </summary>
	private static MenuController instance;
	public static MenuController Instance {
		get { 
			if (!instance)
				instance = FindObjectOfType<MenuController> ();
			return instance;
		}
	}


	public GUIElemCell initialPrefab;
	public GUIElemCell clearPrefab;

	public GUIElemCell gUIWeaponLeftHand;
	public GUIElemCell gUIWeaponRightHand;
	public GUIElemCell gUIArmour;

	public GameObject colorElem;
	public GameObject nonColorElem;

	[Space(10)]
	public Transform healthParent;
	public Transform staminaParent;
	public Transform luckParent;
	public Transform agilityParent;

	[Space(10)]
	public List<GameObject> health;
	public List<GameObject> stamina;
	public List<GameObject> luck;
	public List<GameObject> agility;

	[Space(10)]
	public Button btnHealth;
	public Button btnStamina;
	public Button btnLuck;
	public Button btnAgility;

	[Space(20)]
	public List<GUIElemCell> gUIAllArmour;
	public List<GUIElemCell> gUIAllWeapon;

	public int currency;
	public Text textCurrency;

	[Space(10)]
	public int rationCount;
	public int rationCost;
	public Text textRationCount;

	public TELLEREN_BuyEvtsCaller BuyEvent;
	public TELLEREN_BuyEvtsCaller UpgradeEvent;

	/// <summary>
	/// Rebuilds a stat bar under tr by destroying the old elements, then adding numColor filled and
	/// maxnum - numColor empty elements. The button shows the next level's price, (numColor+1)*25,
	/// so level 3 shows 100, and it is hidden once the bar is full.
	/// </summary>
	public void InitBar(ref List<GameObject> list, ref Transform tr, Button price, int numColor, int maxnum)
	{
		while (list.Count > 0) {
			GameObject itm = list [0];
			list.RemoveAt (0);
			Destroy (itm);
		}

		for (int i = 0; i < numColor; i++)
		{
			GameObject _gObj = Instantiate (colorElem, tr);
			list.Add (_gObj);
		}	

		for (int i = numColor; i < maxnum; i++)
		{
			GameObject _gObj = Instantiate (nonColorElem, tr);
			list.Add (_gObj);
		}	

		price.GetComponentInChildren<Text>().text = ((numColor+1)*25).ToString ();
		price.gameObject.SetActive (numColor != maxnum);
	}

	/// <summary>
	/// elem picks the stat: 0 health, 1 stamina, 2 luck, 3 agility. The price for level L is
	/// 25*(L+1), and after the increment ChangeMoney charges 25*newLevel, which is the same amount;
	/// level 2 to 3 costs 75. At level 10 nothing happens even with enough money. UpgradeEvent
	/// receives elem, 1 and the new level divided by 10.
	/// </summary>
	public void PowerUp(int elem)
	{
		switch (elem) 
		{
		case 0:
			if (currency >= 25 * (PlayerPrefs.GetInt ("healthBar") + 1)) {
				if (PlayerPrefs.GetInt ("healthBar") < 10) {
					PlayerPrefs.SetInt ("healthBar", PlayerPrefs.GetInt("healthBar") + 1);
					ChangeMoney (25 * PlayerPrefs.GetInt ("healthBar"));
					InitBar (ref health, ref healthParent, btnHealth, PlayerPrefs.GetInt ("healthBar"), 10);
					UpgradeEvent.CallWithParams (elem, 1,
						((float)PlayerPrefs.GetInt ("healthBar")) / 10);
				}
			} else 
			{
				OnNoMoney ();
			}
			break;
		case 1:
			if (currency >= 25 * (PlayerPrefs.GetInt ("staminaBar") + 1)) {
				if (PlayerPrefs.GetInt ("staminaBar") < 10) {
					PlayerPrefs.SetInt ("staminaBar", PlayerPrefs.GetInt("staminaBar") + 1);
					ChangeMoney (25 * PlayerPrefs.GetInt ("staminaBar"));
					InitBar (ref stamina, ref staminaParent, btnStamina, PlayerPrefs.GetInt ("staminaBar"), 10);
					UpgradeEvent.CallWithParams (elem, 1,
						((float)PlayerPrefs.GetInt ("staminaBar")) / 10);
				}
			} else 
			{
				OnNoMoney ();
			}
			break;
		case 2:
			if (currency >= 25 * (PlayerPrefs.GetInt ("luckBar") + 1)) {
				if (PlayerPrefs.GetInt ("luckBar") < 10) {
					PlayerPrefs.SetInt ("luckBar", PlayerPrefs.GetInt("luckBar") + 1);
					ChangeMoney (25 * PlayerPrefs.GetInt ("luckBar"));
					InitBar (ref luck, ref luckParent, btnLuck, PlayerPrefs.GetInt ("luckBar"), 10);
					UpgradeEvent.CallWithParams (elem, 1,
						((float)PlayerPrefs.GetInt ("luckBar")) / 10);
				}
			} else 
			{
				OnNoMoney ();
			}
			break;
		case 3:
			if (currency >= 25 * (PlayerPrefs.GetInt ("agilityBar") + 1)) {
				if (PlayerPrefs.GetInt ("agilityBar") < 10) {
					PlayerPrefs.SetInt ("agilityBar", PlayerPrefs.GetInt("agilityBar") + 1);
					ChangeMoney (25 * PlayerPrefs.GetInt ("agilityBar"));
					InitBar (ref agility, ref agilityParent, btnAgility, PlayerPrefs.GetInt ("agilityBar"), 10);
					UpgradeEvent.CallWithParams (elem, 1,
						((float)PlayerPrefs.GetInt ("agilityBar")) / 10);
				}
			}
			else 
			{
				OnNoMoney ();
			}
			break;	
		}
	}

	public void InitShop()
	{
		currency = PlayerPrefs.GetInt ("currency");
		textCurrency.text = currency.ToString ();

		// Missing stat levels default to 0 before the bars are built from them.
		if (!PlayerPrefs.HasKey ("healthBar")) 
		{
			PlayerPrefs.SetInt ("healthBar", 0);
		}
		if (!PlayerPrefs.HasKey ("staminaBar")) 
		{
			PlayerPrefs.SetInt ("staminaBar", 0);
		}
		if (!PlayerPrefs.HasKey ("luckBar")) 
		{
			PlayerPrefs.SetInt ("luckBar", 0);
		}
		if (!PlayerPrefs.HasKey ("agilityBar")) 
		{
			PlayerPrefs.SetInt ("agilityBar", 0);
		}
		InitBar (ref health, ref healthParent, btnHealth, PlayerPrefs.GetInt ("healthBar"), 10);
		InitBar (ref stamina, ref staminaParent, btnStamina, PlayerPrefs.GetInt ("staminaBar"), 10);
		InitBar (ref luck, ref luckParent, btnLuck, PlayerPrefs.GetInt ("luckBar"), 10);
		InitBar (ref agility, ref agilityParent, btnAgility, PlayerPrefs.GetInt ("agilityBar"), 10);

		// Saved indices point into gUIAllArmour and gUIAllWeapon, and the chosen entry's sprite,
		// label and prefab are copied into the equipped slot. A missing key only writes its
		// default: armour 0, left hand -1 (empty), right hand 0.
		if (!PlayerPrefs.HasKey ("currentArmour")) 
		{
			PlayerPrefs.SetInt ("currentArmour", 0);
		}
		else {
			gUIArmour.image.sprite = gUIAllArmour [PlayerPrefs.GetInt ("currentArmour")].image.sprite;
			// SetPlayerPrefs appends the same " ARMOUR" suffix when it matches this label back to
			// an index.
			gUIArmour.label.text = gUIAllArmour [PlayerPrefs.GetInt ("currentArmour")].label.text + " ARMOUR";
			gUIArmour.prefab = gUIAllArmour [PlayerPrefs.GetInt ("currentArmour")].prefab;
			gUIArmour.isBought = false;
			gUIArmour.isCurrent = true;
		}
		if (!PlayerPrefs.HasKey ("currentLeftHand")) 
		{
			PlayerPrefs.SetInt ("currentLeftHand", -1);
		}
		else if (PlayerPrefs.GetInt ("currentLeftHand") != -1) {
			gUIWeaponLeftHand.image.sprite = gUIAllWeapon [PlayerPrefs.GetInt ("currentLeftHand")].image.sprite;
			gUIWeaponLeftHand.label.text = gUIAllWeapon [PlayerPrefs.GetInt ("currentLeftHand")].label.text;
			gUIWeaponLeftHand.prefab = gUIAllWeapon [PlayerPrefs.GetInt ("currentLeftHand")].prefab;
			gUIWeaponLeftHand.isBought = true;
			gUIWeaponLeftHand.isCurrent = true;
			// Weapon index 3 is treated as the shield, which matches StartGame.
			gUIWeaponLeftHand.isShield = PlayerPrefs.GetInt ("currentLeftHand") == 3;
		}
		if (!PlayerPrefs.HasKey ("currentRightHand")) 
		{
			PlayerPrefs.SetInt ("currentRightHand", 0);
		}
		else if (PlayerPrefs.GetInt ("currentRightHand") != -1) {
			gUIWeaponRightHand.image.sprite = gUIAllWeapon [PlayerPrefs.GetInt ("currentRightHand")].image.sprite;
			gUIWeaponRightHand.label.text = gUIAllWeapon [PlayerPrefs.GetInt ("currentRightHand")].label.text;
			gUIWeaponRightHand.prefab = gUIAllWeapon [PlayerPrefs.GetInt ("currentRightHand")].prefab;
			gUIWeaponRightHand.isBought = true;
			gUIWeaponRightHand.isCurrent = true;
			gUIWeaponRightHand.isShield = PlayerPrefs.GetInt ("currentRightHand") == 3;
		}

		rationCount = PlayerPrefs.GetInt ("ration");
		// Uses the singular form for 0 or 1 rations and the plural above that.
		textRationCount.text = rationCount <= 1 ? "YOU HAVE " + rationCount + " RATION"
			: "YOU HAVE " + rationCount + " RATIONS";

		for (int i = 0; i < gUIAllArmour.Count; i++)
		{
			if (PlayerPrefs.GetInt ("isBoughtArmour" + i) == 1) {
				gUIAllArmour [i].isBought = true;
				gUIAllArmour [i].buy.gameObject.SetActive (false); 
			}
			else
			{
				// Copies i so each listener captures its own index rather than the shared loop
				// variable.
				int k = i;
				gUIAllArmour[i].buy.onClick.AddListener (() => BuyArmour(k));
			}
		}
		for (int i = 0; i < gUIAllWeapon.Count; i++)
		{
			if (PlayerPrefs.GetInt ("isBoughtWeapon" + i) == 1) {
				gUIAllWeapon [i].isBought = true;
				gUIAllWeapon [i].buy.gameObject.SetActive (false); 
			}
			else
			{
				int k = i;
				gUIAllWeapon[i].buy.onClick.AddListener (() => BuyWeapon(k));
			}
		}
	}

	/// <summary>
	/// The item's BuyThis decides whether the purchase succeeds. On success the event gets index+1
	/// and category 1, and the bought flag is saved so that InitShop hides this buy button on the
	/// next load.
	/// </summary>
	public void BuyArmour(int index)
	{
		if (gUIAllArmour [index].BuyThis ())
		{
			BuyEvent.CallWithParams (index+1, 1);
			PlayerPrefs.SetInt ("isBoughtArmour" + index, 1);
		}
		else
		{
			OnNoMoney ();
		}
	}
	/// <summary>
	/// Same flow as BuyArmour, with category 2 and the weapon flag keys.
	/// </summary>
	public void BuyWeapon(int index)
	{
		if (gUIAllWeapon [index].BuyThis ())
		{
			BuyEvent.CallWithParams (index+1, 2);
			PlayerPrefs.SetInt ("isBoughtWeapon" + index, 1);
		}
		else
		{
			OnNoMoney ();
		}
	}

	/// <summary>
	/// Rations send category 3; ChangeMoney also saves the new currency.
	/// </summary>
	public void BuyRations()
	{
		if (currency >= rationCost) {
			BuyEvent.CallWithParams (1, 3);
			ChangeMoney (rationCost);
			rationCount++;
			PlayerPrefs.SetInt ("ration", rationCount);
			textRationCount.text = rationCount <= 1 ? "YOU HAVE " + rationCount + " RATION"
				: "YOU HAVE " + rationCount + " RATIONS";
		}
		else
		{
			OnNoMoney ();
		}
	}

	public void GetReward()
	{
		// A negative cost makes ChangeMoney add the amount returned by DevManager.GetDelay for
		// "reward1".
		ChangeMoney (-(int)DevManager.GetDelay ("reward1", false));
	}

	/// <summary>
	/// Subtracts cost, so a negative value adds money; the label and the saved currency are updated
	/// together.
	/// </summary>
	public void ChangeMoney(int cost)
	{
		currency -= cost;
		textCurrency.text = currency.ToString ();
		PlayerPrefs.SetInt ("currency", currency);
	}

	public void Start()
	{
		OnLoading ();
		SoundManager.Instance.musicMenu.Play ();
		SoundManager.Instance.lowStamina.Stop ();
		SoundManager.Instance.musicGame.Stop ();

		// Both callbacks reload scene 0 so that InitShop rereads the prefs. One reloads after
		// deleting every key, the other after adding 100 to the saved currency.
		AdvertAdmin.OnClearPrefs = delegate()
		{
			PlayerPrefs.DeleteAll();
			Application.LoadLevel(0);
		};
		
		AdvertAdmin.OnAddMoney = delegate (int a)
		{
			int addedMoney = 100;
			PlayerPrefs.SetInt ("currency", PlayerPrefs.GetInt ("currency") + addedMoney);
			Application.LoadLevel (0);
		};
	}

	/// <summary>
	/// Builds a weapon-set name from the saved hand indices (0 Dagger, 1 Sword, 2 Axe, 3 shield, 4
	/// Spear, 5 Sword in the 2h group, -1 empty). One empty hand gives "1h" plus the hand holding
	/// the weapon, so r 1 and l -1 gives "1hRSword". A shield gives r 3 and l 2 as
	/// "1hLAxeAndShield". Two weapons give "2hDual" with left then right, so l 2 and r 0 gives
	/// "2hDualAxeDagger".
	/// </summary>
	public void StartGame()
	{
		int r = PlayerPrefs.GetInt ("currentRightHand");
		int l = PlayerPrefs.GetInt ("currentLeftHand");
		string str = string.Empty;

		if (l == -1 || r == -1)
		{
			if (r < 3) {
				str += "1h";
				if (l == -1) {
					str += "R";
					if (r == 0) {
						str += "Dagger";
					}
					if (r == 1) {
						str += "Sword";
					}	
					if (r == 2) {
						str += "Axe";
					}
				} else {
					str += "L";
					if (l == 0) {
						str += "Dagger";
					}
					if (l == 1) {
						str += "Sword";
					}	
					if (l == 2) {
						str += "Axe";
					}
				}
			} else {
				str += "2h";
				if (r == 4) {
					str += "Spear";
				}
				if (r == 5) {
					str += "Sword";
				}	
			}
		}
		else if (r == 3 || l == 3)
		{
			str += "1h";
			if (r == 3) {
				str += "L";
				if (l == 0) {
					str += "Dagger";
				}
				if (l == 1) {
					str += "Sword";
				}	
				if (l == 2) {
					str += "Axe";
				}
			} else {
				str += "R";
				if (r == 0) {
					str += "Dagger";
				}
				if (r == 1) {
					str += "Sword";
				}	
				if (r == 2) {
					str += "Axe";
				}
			}
			str += "AndShield";
		}
		else
		{
			str += "2hDual";
			if (l == 0) {
				str += "Dagger";
			}
			if (l == 1) {
				str += "Sword";
			}	
			if (l == 2) {
				str += "Axe";
			}
			if (r == 0) {
				str += "Dagger";
			}
			if (r == 1) {
				str += "Sword";
			}	
			if (r == 2) {
				str += "Axe";
			}
		}
		// The name is saved under "Weapon" before scene 1 is loaded.
		PlayerPrefs.SetString ("Weapon", str);
		SceneManager.LoadScene (1);
	}


	/// <summary>
	/// The "ToShop" flag decides whether the load listener opens the shop with the banner hidden or
	/// the plain menu with the banner shown; InitShop runs in both cases.
	/// </summary>
	public void OnLoading()
	{
		if(PlayerPrefs.GetInt("ToShop") == 1)
		{
			Banner.Hide();
			DevManager.AddOnLoadListener(OnShowShopGromGame);
		}
		else
		{
			Banner.Show ();
			DevManager.AddOnLoadListener (OnShowMenu);
		}
		InitShop ();
	}

	/// <summary>
	/// Removes both handlers, so whichever one was added stops firing once its popup opens.
	/// </summary>
	public void OnRemoveLoading()
	{
		DevManager.RemoveOnLoadListener(OnShowMenu);
		DevManager.RemoveOnLoadListener(OnShowShopGromGame);
	}

	/// <summary>
	/// The popup-open callback is registered before Show, so it runs when "menu" opens and removes
	/// the load listeners.
	/// </summary>
	public void OnShowMenu(bool isSuccess)
	{
		PopupManager.Instance.Hide ();
		PopupManager.CallbackOpenPopup (delegate 
		{
			Banner.Show ();
			OnRemoveLoading ();
			PopupManager.current_info_popup.CallbackOnUpdate (delegate {});
		});
		PopupManager.Instance.Show ("menu");
		Banner.Show ();
	}

	/// <summary>
	/// Opens "menu" and then "shop". Once they are open, the ToShop flag is cleared so the next
	/// load shows the plain menu.
	/// </summary>
	public void OnShowShopGromGame(bool isSuccess)
	{
		PopupManager.Instance.Hide ();
		PopupManager.CallbackOpenPopup (delegate 
		{
			Banner.Hide();
			OnRemoveLoading ();
			PlayerPrefs.SetInt("ToShop", 0);
			PopupManager.current_info_popup.CallbackOnUpdate (delegate {});
		});
		PopupManager.Instance.Show ("menu");
		PopupManager.Instance.Show("shop");
		Banner.Hide();
	}

	public void OnShowShop()
	{
		PopupManager.CallbackOpenPopup (delegate 
		{
			Banner.Hide();
			PopupManager.current_info_popup.CallbackOnUpdate (delegate {});
		});
		PopupManager.Instance.Show("shop");
	}
	
	/// <summary>
	/// PowerUp, BuyArmour, BuyWeapon and BuyRations all call this on failure to open the "noMoney"
	/// popup.
	/// </summary>
	public void OnNoMoney()
	{
		PopupManager.CallbackOpenPopup (delegate 
		{
			Banner.Hide();
			PopupManager.current_info_popup.CallbackOnUpdate (delegate {});
		});
		PopupManager.Instance.Show("noMoney");
	}

	/// <summary>
	/// Saves the equipped slots as indices by matching labels against the item lists, the reverse
	/// of InitShop; if several labels match, the last index wins. A slot with no prefab saves
	/// armour 0 or hand -1.
	/// </summary>
	public void SetPlayerPrefs()
	{
		if (gUIArmour.prefab != null)
		{
			for (int i = 0; i < gUIAllArmour.Count; i++)
			{
				if (gUIAllArmour [i].label.text + " ARMOUR" == gUIArmour.label.text)
				{
					PlayerPrefs.SetInt ("currentArmour", i);
				}
			}
		}
		else
		{
			PlayerPrefs.SetInt ("currentArmour", 0);
		}

		if (gUIWeaponRightHand.prefab != null)
		{
			for (int i = 0; i < gUIAllWeapon.Count; i++)
			{
				if (gUIAllWeapon [i].label.text  == gUIWeaponRightHand.label.text)
				{
					PlayerPrefs.SetInt ("currentRightHand", i);
				}
			}
		}
		else
		{
			PlayerPrefs.SetInt ("currentRightHand", -1);
		}

		if (gUIWeaponLeftHand.prefab != null)
		{
			for (int i = 0; i < gUIAllWeapon.Count; i++)
			{
				if (gUIAllWeapon [i].label.text == gUIWeaponLeftHand.label.text)
				{
					PlayerPrefs.SetInt ("currentLeftHand", i);
				}
			}
		}
		else
		{
			PlayerPrefs.SetInt ("currentLeftHand", -1);
		}
	}
}
