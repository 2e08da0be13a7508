/*
 * Turns a bot's weapon hit triggers on while an animator state is active, using the Bot component
 * on the animated object.
 */
using UnityEngine;

public class BotTrailController : StateMachineBehaviour
{


    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        if (animator.GetComponent<Bot>().currentWeapons.Count > 0)
        {
            for (int i = 0; i < animator.GetComponent<Bot>().currentWeapons.Count; i++)
            {
                animator.GetComponent<Bot>().currentWeapons[i].HitTrigger.SetActive(true);
            }
        }
       
    }


    public override void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        if (animator.GetComponent<Bot>().currentWeapons.Count > 0)
        {
            for (int i = 0; i < animator.GetComponent<Bot>().currentWeapons.Count; i++)
            {
                animator.GetComponent<Bot>().currentWeapons[i].HitTrigger.SetActive(false);

            }
        }
      
        // Clears needToAttack on exit, so the attack bool is off after leaving the state whether
        // or not Bot's tween has cleared it yet.
        animator.SetBool("needToAttack", false);
    }



}
