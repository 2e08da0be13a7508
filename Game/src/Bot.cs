/*
 * Runs one enemy fighter as a timed state machine with four behaviours: flee, move to attack,
 * block and attack. Start scales health and stamina from the wave level. Each Update frame runs
 * the current behaviour's action until a DOTween rotation finishes and clears its can* flag, then
 * counts the matching timer up to its maximum and calls ChangeBehavour to pick the next behaviour.
 * OnTriggerEnter turns weapon hits into damage, or into stamina loss while blocking. OnDestroy
 * frees the bot's flee and melee slots in HitZone.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Bot : MonoBehaviour
{
    public enum Behaviour { Flee,MoveToAttack,Block,Attack}
    public enum Type { aggressor, defender, balance }

    /// <summary>
    /// Index into HitZone's flee and melee lists, set by BotController when spawning; OnDestroy
    /// frees the slots at this index.
    /// </summary>
    public int id;
    public Behaviour behaviour;
    public Type type;
    public Animator anim;
    public NavMeshAgent agent;
    public float health;

    public float stamina;
    public float staminaMax;
    public float staminaRegRate;
    public float stamiaDecreaseRun;
    public float stamiaDecreaseAttack;
    public List<Weapon> currentWeapons;
    public Transform currentPointFlee;
    public Transform currentPointMelee;

    public GameObject prefabParticleDeath;
    public GameObject prefabHelmAndWeapons;

    public bool isAlive = true;
    /// <summary>
    /// Per-behaviour wait timers, counted only after the action phase ends (or while stamina is too
    /// low), and compared with the max* values below.
    /// </summary>
    public float fleeTime;
    public float moveToAttackTime;
    public float blockTime;
    public float attackTime;

    public float maxFleeTime;
    public float maxMoveToAttackTime;
    public float maxBlockTime;
    public float maxAttackTime;
    /// <summary>
    /// True while a behaviour is in its action phase; a tween completion sets it false so the timer
    /// starts counting.
    /// </summary>
    public bool canFlee;
    public bool canMoveToAttack;
    public bool canBlock;
    public bool canAttack;




    /// <summary>
    /// Weapon that delivered the latest "Hit" contact; its damage values are used for both health
    /// loss and block stamina loss.
    /// </summary>
    Weapon wHit;
    /// <summary>
    /// Once set, further "Hit" triggers are ignored by OnTriggerEnter.
    /// </summary>
    public bool isAlreadyAttacked;
    public bool isBoss;
    public bool hasShield;


    public void Awake()
    {
       
       
    }

    public void Start()
    {
        anim = GetComponent<Animator>();
        // Example: at wave 3 a normal bot gets 75 health and a boss gets 150.
        health = isBoss ? BotController.Instance.waveLevel * 50 : BotController.Instance.waveLevel * 25;
        // Normal bots start with half the player's stamina maximum, and that starting value
        // becomes their own cap.
        stamina =  isBoss? HandItemController.Instance.staminaMax  : HandItemController.Instance.staminaMax / 2f;
        staminaMax = stamina;
       
    }


  
    public void Update()
    {
        // Runs before the isAlive check, so the player's view rotation is locked whenever this
        // bot's melee point is within the flee radius, even after death.
        if (Vector3.Distance(currentPointMelee.transform.position,transform.position) <= HitZone.Instance.radiusFlee)
        {
            HandItemController.Instance.rgp.mouseLook.lockRotation = true;
        }
        if (isAlive)
        {
           
            anim.SetFloat("moveSpeed", agent.velocity.magnitude / agent.speed);
            
            if (behaviour == Behaviour.Flee)
            {
                // Each branch resets the other behaviours' flags and timers, so a behaviour
                // switched to later starts in its action phase with a zero timer.
                canMoveToAttack = true;
                moveToAttackTime = 0;
                canBlock = true;
                blockTime = 0;
                canAttack = true;
                attackTime = 0;
              
                // Only the move branches touch isStopped; the agent stays stopped during Block and
                // Attack if a move branch ended stopped.
                agent.isStopped = !canFlee;
                // Running needs more stamina than one second's drain; otherwise the else branch
                // runs the wait timer while stamina regenerates.
                if (canFlee && stamina > stamiaDecreaseRun)
                {
                    agent.SetDestination(currentPointFlee.transform.position);
                    stamina -= stamiaDecreaseRun * Time.deltaTime;
                 
                    // Returning here also skips stamina regeneration for this frame.
                    if (agent.pathPending)
                    {
                         return;
                    }

                    if (agent.remainingDistance <= agent.stoppingDistance)
                    {
                        agent.isStopped = true;
                        // Turns to face the flee point's rotation over one second; when the turn
                        // completes, the bot moves on to waiting out maxFleeTime.
                        agent.transform.DORotate(currentPointFlee.transform.rotation.eulerAngles,1f,RotateMode.FastBeyond360).OnComplete(()=> 
                        {
                            canFlee = false;

                        });
                    }

                }
                else
                {
                    fleeTime += Time.deltaTime;

                    if(fleeTime >= maxFleeTime)
                    {
                        fleeTime = 0;
                        canFlee = true ;
                        ChangeBehavour();
                    }
                    

                }
               

            }
           
            

            if (behaviour == Behaviour.MoveToAttack)
            {
                canFlee = true;
                fleeTime = 0;
                canBlock = true;
                blockTime = 0;
                canAttack = true;
                attackTime = 0;
                // Same flow as Flee, but aimed at the melee point beside the player.
                agent.isStopped = !canMoveToAttack;
                if (canMoveToAttack && stamina > stamiaDecreaseRun)
                {
                    agent.SetDestination(currentPointMelee.transform.position);
                    stamina -= stamiaDecreaseRun * Time.deltaTime;
                    if (agent.pathPending)
                    {
                        return;
                    }

                    if (agent.remainingDistance <= agent.stoppingDistance)
                    {
                        agent.isStopped = true;
                        agent.transform.DORotate(currentPointMelee.transform.rotation.eulerAngles, 1f, RotateMode.FastBeyond360).OnComplete(() =>
                        {
                            canMoveToAttack = false;

                        });
                    }

                }
                else
                {
                    moveToAttackTime += Time.deltaTime;

                    if (moveToAttackTime >= maxMoveToAttackTime)
                    {
                        moveToAttackTime = 0;
                        canMoveToAttack = true;
                        ChangeBehavour();
                    }


                }

            }

            if (behaviour == Behaviour.Block)
            {
   
                canFlee = true;
                fleeTime = 0;
                canMoveToAttack = true;
                moveToAttackTime = 0;
                canAttack = true;
                attackTime = 0;

                // Blocking needs more than 30% of the cap, e.g. over 30 stamina when staminaMax is
                // 100.
                if (canBlock && stamina > 0.3f*staminaMax)
                {
                    anim.SetBool("needBlock", canBlock);
                    // The block pose is held until this look-at completes, maxBlockTime*2 seconds,
                    // and is followed by a further maxBlockTime of waiting.
                    transform.DOLookAt(HandItemController.Instance.transform.position, maxBlockTime * 2).OnComplete(() =>
                    {
                       
                       
                        canBlock = false;
                        anim.SetBool("needBlock", canBlock);

                    });
                }
                else
                {

                    blockTime += Time.deltaTime;

                    if (blockTime >= maxBlockTime)
                    {
                        blockTime = 0;
                        canBlock = true;
                        ChangeBehavour();
                    }
                    
                }

                




            }

            if (behaviour == Behaviour.Attack)
            {
                
                canFlee = true;
                blockTime = 0;
                canMoveToAttack = true;
                moveToAttackTime = 0;
                canBlock = true;
                fleeTime = 0;
               

                // Stamina drains per second for as long as the attack phase lasts, which ends when
                // the look-at tween completes after maxAttackTime/2.
                if (canAttack && stamina > stamiaDecreaseAttack)
                {

                    agent.transform.LookAt(HandItemController.Instance.transform);


                    anim.SetBool("needToAttack", canAttack);
                    stamina -= stamiaDecreaseAttack * Time.deltaTime;

                    transform.DOLookAt(HandItemController.Instance.transform.position, maxAttackTime/2).OnComplete(() =>
                    {
                       

                        canAttack = false;
                        anim.SetBool("needToAttack", canAttack);

                    });


                }
                else
                {
                    attackTime += Time.deltaTime;

                    if (attackTime >= maxAttackTime)
                    {
                        attackTime = 0;
                        canAttack = true;
                        ChangeBehavour();
                    }



                }
            }

            // Regenerates only while alive; one frame's step can take stamina slightly above
            // staminaMax.
            if (stamina < staminaMax)
                stamina += Time.deltaTime * staminaRegRate;


        }

    }


    /// <summary>
    /// Chooses the next behaviour after a wait timer expires. The bot the player is targeting
    /// (idTarget equals id) flees again 30% of the time and blocks after attacking. Other bots
    /// never choose Flee from an expired Flee or Attack, and keep attacking while within melee
    /// radius.
    /// </summary>
    public void ChangeBehavour()
    {
        if(HandItemController.Instance.idTarget == id)
        {

            switch (behaviour)
            {
                case Behaviour.Flee:
                    behaviour = Random.value > 0.7f ? Behaviour.Flee : Behaviour.MoveToAttack;
                    break;

                case Behaviour.MoveToAttack:
                    behaviour = Behaviour.Attack;
                    break;

                case Behaviour.Attack:
                    behaviour = Behaviour.Block;
                    break;

                case Behaviour.Block:
                    // Random.value above 0.3 gives Attack about 70% of the time, otherwise Flee.
                    behaviour = Random.value > 0.3f ? Behaviour.Attack :Behaviour.Flee;
                    break;

               
            }



        }
        else
        {
            switch (behaviour)
            {
                case Behaviour.Flee:
                   behaviour = Behaviour.MoveToAttack;

                    break;

                case Behaviour.MoveToAttack:
                    behaviour = Behaviour.Attack;

                    break;

                case Behaviour.Attack:

                   
                    // Farther than melee radius from the player means walking back to the melee
                    // point before attacking again.
                    if(Vector3.Distance(transform.position,HandItemController.Instance.transform.position) > HitZone.Instance.radiusMelee)
                        behaviour = Behaviour.MoveToAttack;
                    else
                     behaviour = Behaviour.Attack;


                    break;


                case Behaviour.Block:
                    behaviour = Random.value > 0.3f ? Behaviour.Attack : Behaviour.Flee;
                    break;



            }
        }
    



    }
    public void OnTriggerEnter(Collider other)
    {
        if(other.name == "Hit" && !isAlreadyAttacked && isAlive)
        {
            wHit = other.GetComponentInParent<Weapon>();
             // The hit lands unless the bot is blocking, still in its block action phase, and has
             // at least 30% of its stamina cap.
             if( behaviour != Behaviour.Block || canBlock == false || stamina < 0.3f*staminaMax)
             {
                 
                 // Health at or below zero plays the death animation and clears isAlive, which
                 // stops all behaviour in Update.
                 health -= wHit.canAttackHard ? wHit.damageLight : wHit.damageHard;
                 if (health > 0)
                 {
                     anim.SetTrigger("getHit");
                     isAlreadyAttacked = true;
                     SoundManager.Instance.lightStrike.Play();
                 }
                 else
                 {
                     SoundManager.Instance.heavyStrike.Play();
                     anim.SetTrigger("isDeath");
                     isAlive = false;
                 }
             }
            else
            {
                if (hasShield)
                {
                    if (!SoundManager.Instance.shieldBlock.isPlaying)
                        SoundManager.Instance.shieldBlock.Play();
                }
                else
                {
                    if (!SoundManager.Instance.nonShieldBlock.isPlaying)
                        SoundManager.Instance.nonShieldBlock.Play();
                }

                 // A blocked hit costs stamina equal to the damage it would have dealt. If this
                 // empties stamina, it is clamped to 0 and isAlreadyAttacked stays false, so the
                 // next "Hit" contact can still land.
                 stamina -= wHit.canAttackHard ? wHit.damageLight : wHit.damageHard;
              
                if (stamina > 0)
                    isAlreadyAttacked = true;
                else
                    stamina = 0;
            }
            
        }
    }



    public void OnDestroy()
    {
        // Any exception while freeing the slots is ignored.
        try
        {

            HitZone.Instance.listToFollowFlee[id].isAvaible = true;
            HitZone.Instance.listToFollowMelee[id].isAvaible = true;
        }
        catch
        {
           

        }
    }

    
}
