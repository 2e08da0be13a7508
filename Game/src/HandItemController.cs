/*
 * Loads the player's weapon and stats from PlayerPrefs, then handles attacks, blocking, incoming
 * hits and per-frame regeneration. InitWeapon picks the dummy stored under the saved "Weapon" key,
 * assigns its animator controller and gathers its Weapon components into currentWeapons, which
 * Attack and AttackHard check and reset. OnTriggerEnter sends hits from colliders named "Hit" to
 * stamina, armour or health, depending on blocking. LateUpdate runs the regen, hit-immunity and
 * camera-switch cooldowns, turns the parent toward the targeted bot and redraws the bars. idTarget
 * is shared: ChangeView cycles it, and the attacks report it to BotController.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG;
using DG.Tweening;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityStandardAssets.Characters.FirstPerson;

public class HandItemController : SerializedMonoBehaviour {
    /// <summary>
    /// Filled lazily by Instance with the first HandItemController found in the scene, and searched
    /// for again if that object is destroyed.
    /// </summary>
    private static HandItemController instance;

    //логика драггинга и ударов
    public RigidbodyFirstPersonController rgp;
    public GameObject joy;
    public Animator animator;
    [OdinSerialize]
    [Tooltip("Список всех даммиков")]
    public Dictionary<string, Dummy> handWeaponDummies;
    /// <summary>
    /// Filled by InitWeapon. The attack methods read index 0 directly, so they need at least one
    /// entry. With two or more entries, only the first two are checked.
    /// </summary>
    public List<Weapon> currentWeapons;
    public float health;
    public float healthMax;
    public float healthRegRate;
    public float maxlengthHP;
    public RectTransform hpRect;
    public int armour;
    public float armourMax;
    public float maxlengthArmour;
    public RectTransform armourRect;
    public float stamina;
    public float staminaMax;
    public float staminaRegRate;
    public RectTransform staminaRect;
    public float maxlengthStamina;
    public float stamiaDecreaseRun;
    public float stamiaDecreaseAttack;
    public float critMult;
    public float critChance;
    public float rationChance;
    public bool isBlock;
    public bool isInCombat;
    public bool canBeHit;
    public bool canChangeCam;
    public bool isTweeningCam;
    public bool hasShield;
    private Weapon wHit;
    private Bot wBot;
    public float hitTimer;
    public float regTimer;
    public float changeTimer;
    /// <summary>
    /// Counts attacks so that AttackBlend alternates between 0 and 1.
    /// </summary>
    int prevattackint;
    /// <summary>
    /// Index into BotController.Instance.bots, used for look-at targeting and for attack
    /// notifications.
    /// </summary>
    public int idTarget;

    public static HandItemController Instance {
        get {
            if (!instance) {
                instance = FindObjectOfType<HandItemController>();
            }
            return instance;
        }
    }

    /// <summary>
    /// The animator has to be fetched before InitWeapon, because InitWeapon assigns its
    /// runtimeAnimatorController. The low-stamina sound starts here, and InitBars then sets its
    /// volume every frame.
    /// </summary>
    void Start () {
        animator = GetComponent<Animator>();
        InitWeapon();
        SoundManager.Instance.lowStamina.Play();
    }

    /// <summary>
    /// Scales each bar's width by its fill ratio. For example, stamina 60 of 120 with
    /// maxlengthStamina 200 gives width 100 and a low-stamina volume of 0.5. The armourMax check
    /// avoids dividing by zero when no armour is saved.
    /// </summary>
    void InitBars() {
        var stam = Mathf.Clamp01(stamina / staminaMax);
        var hp = Mathf.Clamp01(health / healthMax);
        var arm = armourMax > 0 ? Mathf.Clamp01(armour / armourMax) : 0;
        staminaRect.sizeDelta = new Vector2(stam * maxlengthStamina, staminaRect.rect.height);
        hpRect.sizeDelta = new Vector2(hp * maxlengthHP, hpRect.rect.height);
        armourRect.sizeDelta = new Vector2(arm * maxlengthArmour, armourRect.rect.height);
		SoundManager.Instance.lowStamina.volume = 1-stam;
    }

    void InitWeapon() {
        // Without a saved weapon, "1hRDagger" is used and stored.
        if (!PlayerPrefs.HasKey("Weapon")) PlayerPrefs.SetString("Weapon", "1hRDagger");
        // Any weapon key containing "Shield" counts as having a shield.
        hasShield = PlayerPrefs.GetString("Weapon").Contains("Shield");
        // Each saved armour level adds 25, so level 2 gives 50, which also becomes the maximum.
        armour = PlayerPrefs.GetInt("currentArmour") * 25;
        armourMax = armour;
        // For example, healthBar 3 gives 200 + 75 = 275.
        health = 200 + PlayerPrefs.GetInt("healthBar") * 25;
        healthMax = health;
        stamina = 100 + PlayerPrefs.GetInt("staminaBar") * 20;
        // Adds to the value set in the Inspector rather than replacing it, at 0.5 per staminaBar
        // level.
        staminaRegRate += PlayerPrefs.GetInt("staminaBar") * 0.5f;
        staminaMax = stamina;
        // For example, agilityBar 4 gives a crit multiplier of 1.5 + 0.2 = 1.7.
        critMult = 1.5f + PlayerPrefs.GetInt("agilityBar") * 0.05f;
        // Used as a percentage in GetChanceToCrit.
        critChance = PlayerPrefs.GetInt("luckBar");
        rationChance = 15f + 1f * PlayerPrefs.GetInt("luckBar");
        string weapon = PlayerPrefs.GetString("Weapon");
        animator.runtimeAnimatorController = handWeaponDummies[weapon].anim;
        // Activates every object of the dummy, but only those with a Weapon component join
        // currentWeapons.
        for (int i = 0; i < handWeaponDummies[weapon].obj.Count; i++) {
            handWeaponDummies[weapon].obj[i].SetActive(true);
            if (handWeaponDummies[weapon].obj[i].GetComponent<Weapon>()) {
                currentWeapons.Add(handWeaponDummies[weapon].obj[i].GetComponent<Weapon>());
            }
        }
    }

    /// <summary>
    /// Starts a light attack only when every checked weapon is ready and stamina exceeds
    /// stamiaDecreaseAttack. The stamina check only compares; nothing in this method changes
    /// stamina.
    /// </summary>
    public void Attack() {
        if (currentWeapons.Count > 1) {
            if (currentWeapons[0].canAttackLight && currentWeapons[1].canAttackLight && stamina > stamiaDecreaseAttack) {
                // Clearing both flags and both timers on each weapon blocks light and hard attacks
                // alike until the flags are set true again.
                currentWeapons[0].canAttackLight = false;
                currentWeapons[0].canAttackHard = false;
                currentWeapons[0].attackTimerLight = 0;
                currentWeapons[0].attackTimerHard = 0;
                currentWeapons[1].canAttackLight = false;
                currentWeapons[1].canAttackHard = false;
                currentWeapons[1].attackTimerLight = 0;
                currentWeapons[1].attackTimerHard = 0;
                // The animation speed comes from the first weapon, even when two weapons are
                // equipped.
                animator.speed = currentWeapons[0].animspeedLight;
                animator.SetBool("boolAttack", true);
                // Alternates the blend value, so prevattackint 5 gives 1 and 6 gives 0.
                animator.SetFloat("AttackBlend", prevattackint % 2);
                prevattackint += 1;
                // Behaviour code 0 is sent for light attacks and 1 for hard ones, always for the
                // current idTarget.
                BotController.Instance.ChangeBehavour(idTarget, 0);
                SoundManager.Instance.lightSlash.Play();
            }
        }
        else if (currentWeapons[0].canAttackLight && stamina > stamiaDecreaseAttack) {
            currentWeapons[0].canAttackLight = false;
            currentWeapons[0].canAttackHard = false;
            currentWeapons[0].attackTimerLight = 0;
            currentWeapons[0].attackTimerHard = 0;
            animator.speed = currentWeapons[0].animspeedLight;
            animator.SetBool("boolAttack", true);
            animator.SetFloat("AttackBlend", prevattackint % 2);
            prevattackint += 1;
            BotController.Instance.ChangeBehavour(idTarget, 0);
            SoundManager.Instance.lightSlash.Play();
        }
    }

    /// <summary>
    /// Hard attacks need more than twice the attack cost. For example, a cost of 10 needs stamina
    /// above 20.
    /// </summary>
    public void AttackHard() {
        if (currentWeapons.Count > 1) {
            if (currentWeapons[0].canAttackHard && currentWeapons[1].canAttackHard && stamina > 2*stamiaDecreaseAttack) {
                currentWeapons[0].canAttackLight = false;
                currentWeapons[0].canAttackHard = false;
                currentWeapons[0].attackTimerLight = 0;
                currentWeapons[0].attackTimerHard = 0;
                currentWeapons[1].canAttackLight = false;
                currentWeapons[1].canAttackHard = false;
                currentWeapons[1].attackTimerLight = 0;
                currentWeapons[1].attackTimerHard = 0;
                animator.speed = currentWeapons[0].animspeedHard;
                animator.SetBool("boolAttack", true);
                animator.SetFloat("AttackBlend", prevattackint % 2);
                prevattackint += 1;
                BotController.Instance.ChangeBehavour(idTarget, 1);
                SoundManager.Instance.heavySlash.Play();
            }
        }
        else if (currentWeapons[0].canAttackHard && stamina > 2*stamiaDecreaseAttack) {
            currentWeapons[0].canAttackLight = false;
            currentWeapons[0].canAttackHard = false;
            currentWeapons[0].attackTimerLight = 0;
            currentWeapons[0].attackTimerHard = 0;
            animator.speed = currentWeapons[0].animspeedHard;
            animator.SetBool("boolAttack", true);
            animator.SetFloat("AttackBlend", prevattackint % 2);
            prevattackint += 1;
            BotController.Instance.ChangeBehavour(idTarget, 1);
            SoundManager.Instance.heavySlash.Play();
        }
    }

    public void Block(bool needtrue) {
        isBlock = needtrue;
        animator.SetBool("boolBlock", needtrue);
    }

    /// <summary>
    /// Random.value lies in [0, 1], so it is scaled to 0–100 and compared with critChance. A
    /// critChance of 5 returns true about 5% of the time.
    /// </summary>
    public bool GetChanceToCrit() {
        if (Random.value * 100 <= critChance)
            return true;
        return false;
    }

    /// <summary>
    /// Reacts only to colliders named "Hit", and only while canBeHit is set. LateUpdate sets
    /// canBeHit again about one second later.
    /// </summary>
    public void OnTriggerEnter(Collider other) {
        if (other.name == "Hit" && canBeHit) {
            // Setting regTimer to 3 makes the next LateUpdate reach the limit and zero
            // healthRegRate, so a hit ends regeneration.
            if (healthRegRate > 0)
                regTimer = 3;
            canBeHit = false;
            // The damage value is read from the Weapon on the hitting collider or one of its
            // parents.
            wHit = other.GetComponentInParent<Weapon>();
            wBot = other.GetComponentInParent<Bot>();
            // An unblocked hit goes to armour while armour is above zero, even if it exceeds what
            // is left. For example, armour 10 hit for 25 becomes -15 with health untouched. The
            // next hit resets armour to 0 and goes to health.
            if (!isBlock) {
                if (armour > 0) {
                    armour -= wHit.damageLight;
                }
                else {
                    armour = 0;
                    health -= wHit.damageLight;
                }
                SoundManager.Instance.lightStrike.Play();
            }
            else if (stamina > 0) {
				SoundManager.Instance.nonShieldBlock.Play();
                stamina -= wHit.damageLight;
            }
            else if (armour > 0) {
                armour -= wHit.damageLight;
                SoundManager.Instance.lightStrike.Play();
            }
            else {
                armour = 0;
                health -= wHit.damageLight;
                SoundManager.Instance.heavyStrike.Play();
            }

            // Death freezes time by setting timeScale to 0 and hands control to
            // GameController.OnRevival.
            if (health <= 0) {
                Time.timeScale = 0;
                GameController.Instance.OnRevival();
            }
        }
    }

    public void LateUpdate() {
        // Regeneration runs only while healthRegRate is positive, and for at most 3 seconds of
        // regTimer. After that the rate is set to 0 and stays there until something else sets it.
        if (healthRegRate > 0) {
            regTimer += Time.deltaTime;
            if (health < healthMax) {
                health += healthRegRate * Time.deltaTime;
            }
            else {
                health = healthMax;
            }
            if (regTimer >= 3) {
                healthRegRate = 0;
                regTimer = 0;
            }
        }
        // Makes the player immune to further hits for just over a second after each hit.
        if (!canBeHit) {
            hitTimer += Time.deltaTime;
            if (hitTimer > 1) {
                hitTimer = 0;
                canBeHit = true;
            }
        }
        // Enforces a gap of just over two seconds between target switches in ChangeView.
        if (!canChangeCam) {
            changeTimer += Time.deltaTime;
            if (changeTimer > 2) {
                changeTimer = 0;
                canChangeCam = true;
            }
        }
        // While rotation is locked and no switch tween is running, this restarts a 1-second Y-only
        // look-at toward the target every frame. Any exception is swallowed, for example when
        // idTarget no longer fits a shrunken bots list.
        if (!isTweeningCam && BotController.Instance.bots.Count > 0 && rgp.mouseLook.lockRotation) {
            try {
                DOTween.Kill(transform.parent);
                var targPos = BotController.Instance.bots[idTarget].transform.position;
                transform.parent.DOLookAt(targPos, 1f, AxisConstraint.Y);
            }
            catch (System.Exception) {
            }
        }
        // The bars are drawn before the clamp, but Clamp01 already shows negative stamina as an
        // empty bar.
        InitBars();
        if (stamina<0)
            stamina = 0;
        else if (stamina < staminaMax) {
            stamina += Time.deltaTime*staminaRegRate;
        }
    }

    /// <summary>
    /// Moves the target in the direction of the sign of xRot, where Mathf.Sign(0) is 1, and wraps
    /// at both ends. For example, with 3 bots, 2 + 1 wraps to 0 and 0 − 1 wraps to 2. isTweeningCam
    /// keeps LateUpdate from restarting the tween until OnComplete clears it.
    /// </summary>
    public void ChangeView(bool need) {
        if (rgp.mouseLook.lockRotation) {
            if (need && canChangeCam && BotController.Instance.bots.Count > 0) {
                canChangeCam = false;
                isTweeningCam = true;
                idTarget += (int)Mathf.Sign(rgp.mouseLook.xRot);
                if (idTarget > BotController.Instance.bots.Count-1) {
                    idTarget = 0;
                }
                if (idTarget < 0) {
                    idTarget = BotController.Instance.bots.Count - 1;
                }
                DOTween.Kill(transform.parent);
                var targPos = BotController.Instance.bots[idTarget].transform.position;
                transform.parent.DOLookAt(targPos, 1f, AxisConstraint.Y).OnComplete(() => isTweeningCam = false);
            }
        }
    }
}
