/*
 * Animator state behaviour that arms the player's current weapons for the length of an attack
 * state. On enter, each weapon costs stamina, gets its hit trigger on and rolls for a crit that
 * scales its damage and shows its trail. On exit the triggers go off and damage returns to base
 * values. Trails also switch off if a crit happened, the animator is reset and every bot can be
 * hit again.
 */
using UnityEngine;

public class TrailController : StateMachineBehaviour
{
    /// <summary>
    /// One field for all weapons, set when any of them crits, so exit switches every trail off.
    /// </summary>
    private bool needToSwitchOff;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        needToSwitchOff = false;
        if (HandItemController.Instance.currentWeapons.Count > 0)
        {
            for (int i = 0; i < HandItemController.Instance.currentWeapons.Count; i++)
            {
                // Stamina is charged once per weapon, so two held weapons cost
                // stamiaDecreaseAttack twice.
                HandItemController.Instance.stamina -= HandItemController.Instance.stamiaDecreaseAttack;
                HandItemController.Instance.currentWeapons[i].HitTrigger.SetActive(true);
                if (HandItemController.Instance.GetChanceToCrit())
                {
                    needToSwitchOff = true;
                    // Scales from base damage, not current damage, and truncates: base 7 with
                    // critMult 1.5 gives 10.
                    HandItemController.Instance.currentWeapons[i].damageLight = (int)(HandItemController.Instance.currentWeapons[i].baseDamageLight * HandItemController.Instance.critMult);
                    HandItemController.Instance.currentWeapons[i].damageHard = (int)(HandItemController.Instance.currentWeapons[i].baseDamageHard * HandItemController.Instance.critMult);
                    HandItemController.Instance.currentWeapons[i].ActivateTrail(true);
                }
            }
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        if (HandItemController.Instance.currentWeapons.Count > 0)
        {
            for (int i = 0; i < HandItemController.Instance.currentWeapons.Count; i++)
            {
                HandItemController.Instance.currentWeapons[i].HitTrigger.SetActive(false);
                // Restoring from base undoes any crit multiplier applied on enter.
                HandItemController.Instance.currentWeapons[i].damageLight = HandItemController.Instance.currentWeapons[i].baseDamageLight;
                HandItemController.Instance.currentWeapons[i].damageHard = HandItemController.Instance.currentWeapons[i].baseDamageHard;
                if (needToSwitchOff)
                {
                    HandItemController.Instance.currentWeapons[i].ActivateTrail(false);
                }
            }
        }

        animator.speed = 1;
        animator.SetBool("boolAttack", false);
        // Clearing isAlreadyAttacked lets each bot take a hit again from the next attack.
        for(int i =0; i < BotController.Instance.bots.Count; i++)
        {
            BotController.Instance.bots[i].isAlreadyAttacked = false;
        }
    }
}
