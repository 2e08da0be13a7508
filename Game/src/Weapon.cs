/*
 * Hand item holding a weapon's attack speeds, cooldowns and damage, plus its hit trigger and
 * trail. Start stores inspector damage as the base that crits scale from and restore to. Update
 * runs separate light and hard cooldowns.
 */
using UnityEngine;

public class Weapon : HandItem
{
    public enum GripOfArms { OneHand, TwoHand }

    public WTrail.MehWeaponTrail trail;

    public float animspeedLight;
    public float animspeedHard;
    public float attackWaitLight;
    public float attackWaitHard;
    public float attackTimerLight;
    public float attackTimerHard;
    public bool canAttackLight;
    public bool canAttackHard;
    public int damageLight;
    public int damageHard;
    public int baseDamageLight;
    public int baseDamageHard;
    public GameObject HitTrigger;
    public GripOfArms grip;

    public void Start()
    {
        baseDamageLight = damageLight;
        baseDamageHard = damageHard;
        trail.Deactivate();
    }

    public void ActivateTrail(bool need)
    {
        if (need)
            trail.Activate();
        else
            trail.Deactivate();
    }

    public void Update()
    {
        if (!canAttackLight)
        {
            attackTimerLight += Time.deltaTime;
            // The cooldown ends when the timer reaches the wait plus the length reported for layer
            // 0's next animator state. For example, a wait of 0.5 and a length of 0.8 re-enable
            // the attack after 1.3 s, and the timer then restarts from zero.
            if (attackTimerLight >= attackWaitLight + HandItemController.Instance.animator.GetNextAnimatorStateInfo(0).length)
            {
                attackTimerLight = 0;
                canAttackLight = true;
            }
        }

        if (!canAttackHard)
        {
            attackTimerHard += Time.deltaTime;
            if (attackTimerHard >= attackWaitHard + HandItemController.Instance.animator.GetNextAnimatorStateInfo(0).length)
            {
                attackTimerHard = 0;
                canAttackHard = true;
            }
        }
    }
}
