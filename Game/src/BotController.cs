/*
 * Spawns each wave's enemy bots and gives each one free flee and melee slots in HitZone. Waves
 * come from two Odin-serialized dictionaries keyed by wave index: simple waves for levels not
 * divisible by 4 and boss waves for multiples of 4. Awake restores the wave level after a restart.
 * ChangeBehavour lets a bot react to a player attack by its type, overriding the state that
 * Bot.ChangeBehavour would pick.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BotController : SerializedMonoBehaviour
{

    /// <summary>
    /// One wave layout: prefabs to spawn and the spawn-point objects they are placed under.
    /// </summary>
    public class Level
    {
        public List<Bot> enemies;
        public List<GameObject> dummies;

    }

    static BotController instance;
    /// <summary>
    /// Looks the controller up in the scene on first access and caches it.
    /// </summary>
    public static BotController Instance => instance ? instance : instance = FindObjectOfType<BotController>();

    public List<Bot> bots;
    public GameObject gate;
    [OdinSerialize]
    public Dictionary<int, Level> simpleWave;
    [OdinSerialize]
    public Dictionary<int, Level> bossWave;
   

    public int waveLevel;

    public bool isWaveCompleted = false;


   
    /// <summary>
    /// Does nothing unless isWaveCompleted is set, and clears the flag afterwards, so each
    /// completed wave allows one spawn.
    /// </summary>
    public void SpawnBots()
    {

        if (isWaveCompleted)
        {

            // Example: wave 6 uses simpleWave[2], wave 4 uses bossWave[0] and wave 8 uses
            // bossWave[1].
            if (waveLevel % 4 > 0)
            {

                // Simple waves spawn one bot per spawn point, each using a prefab picked at random
                // from the level's enemies.
                for (int i = 0; i < simpleWave[waveLevel % 4].dummies.Count; i++)
                {
                    int id = Random.Range(0, simpleWave[waveLevel % 4].enemies.Count);

                    GameObject bot = Instantiate(simpleWave[waveLevel % 4].enemies[id].gameObject, simpleWave[waveLevel % 4].dummies[i].transform);
                    bot.transform.parent = simpleWave[waveLevel % 4].dummies[i].transform;
                    bot.transform.localPosition = Vector3.zero;
                    bot.transform.localEulerAngles = Vector3.zero;
                    if (!bots.Contains(bot.GetComponent<Bot>()))
                        bots.Add(bot.GetComponent<Bot>());

                    // The slot's index becomes the bot's id, and both lists are marked taken at
                    // that index; Bot.OnDestroy releases them.
                    int slot = HitZone.Instance.GetClosestAvaible(simpleWave[waveLevel % 4].dummies[i].transform.position);

                    bot.GetComponent<Bot>().id = slot;
                    bot.GetComponent<Bot>().currentPointMelee = HitZone.Instance.listToFollowMelee[slot].tr;
                    bot.GetComponent<Bot>().currentPointFlee = HitZone.Instance.listToFollowFlee[slot].tr;
                    HitZone.Instance.listToFollowMelee[slot].isAvaible = false;
                    HitZone.Instance.listToFollowFlee[slot].isAvaible = false;

                }
            }
            else
            {
                // Boss waves spawn each listed enemy at the spawn point with the same index, so
                // dummies needs at least as many entries as enemies.
                for (int i = 0; i < bossWave[waveLevel / 4 - 1].enemies.Count; i++)
                {

                    GameObject bot = Instantiate(bossWave[waveLevel / 4 - 1].enemies[i].gameObject, bossWave[waveLevel / 4 - 1].dummies[i].transform);
                    bot.transform.parent = bossWave[waveLevel / 4 - 1].dummies[i].transform;
                    bot.transform.localPosition = Vector3.zero;
                    bot.transform.localEulerAngles = Vector3.zero;
                    if (!bots.Contains(bot.GetComponent<Bot>()))
                        bots.Add(bot.GetComponent<Bot>());

                    int slot = HitZone.Instance.GetClosestAvaible(bossWave[waveLevel / 4 - 1].dummies[i].transform.position);

                    bot.GetComponent<Bot>().id = slot;
                    bot.GetComponent<Bot>().currentPointMelee = HitZone.Instance.listToFollowMelee[slot].tr;
                    bot.GetComponent<Bot>().currentPointFlee = HitZone.Instance.listToFollowFlee[slot].tr;
                    HitZone.Instance.listToFollowMelee[slot].isAvaible = false;
                    HitZone.Instance.listToFollowFlee[slot].isAvaible = false;

                }

            }


            isWaveCompleted = false;
        }
        
    }

    

    public void Awake()
    {
        OrderByPoints(ref HitZone.Instance.listToFollowFlee);
        OrderByPoints(ref HitZone.Instance.listToFollowMelee);
        
        // After a restart the saved wave is resumed and the restart flag cleared; otherwise play
        // starts at wave 1.
        if (PlayerPrefs.GetInt("IsRestart") == 1)
        {
        
            
            waveLevel = PlayerPrefs.GetInt("Wave");
            PlayerPrefs.SetInt("IsRestart", 0);
        
        }
        else
        {
            waveLevel = 1;
        }

 

    }

    
    /// <summary>
    /// Reacts to a player attack on bot i. A bot that is not fleeing switches by type: defenders
    /// attack 30% of the time, otherwise block; aggressors block half the time only when idAttack
    /// is 1; balanced bots block 11% of the time when idAttack is 0 and 30% otherwise. A fleeing
    /// bot switches to MoveToAttack 40% of the time. Any exception, such as an index out of range,
    /// is ignored.
    /// </summary>
    public void ChangeBehavour(int i, int idAttack)
    {
        try
        {
            if (bots[i].behaviour != Bot.Behaviour.Flee)
            {
                if (bots[i].type == Bot.Type.defender)
                {
                    if (Random.value <= 0.3f)
                    {
                        bots[i].behaviour = Bot.Behaviour.Attack;
                    }
                    else
                    {
                        bots[i].behaviour = Bot.Behaviour.Block;
                    }
                }

                if (bots[i].type == Bot.Type.aggressor)
                {

                    if (Random.value <= 0.5f && idAttack == 1)
                    {
                        bots[i].behaviour = Bot.Behaviour.Block;
                    }
                    else
                    {
                        bots[i].behaviour = Bot.Behaviour.Attack;

                    }

                }

                if (bots[i].type == Bot.Type.balance)
                {

                    float k = Random.value;
                    if (idAttack == 0)
                    {
                        if (k <= 0.11f)
                        {
                            bots[i].behaviour = Bot.Behaviour.Block;
                        }
                        else
                        {
                            bots[i].behaviour = Bot.Behaviour.Attack;

                        }

                    }
                    else
                    {
                        if (k <= 0.3f)
                        {
                            bots[i].behaviour = Bot.Behaviour.Block;
                        }
                        else
                        {
                            bots[i].behaviour = Bot.Behaviour.Attack;

                        }
                    }
                }


            }
            else
            {
                if (Random.value <= 0.4f)
                {
                    bots[i].behaviour = Bot.Behaviour.MoveToAttack;
                }

            }
        }
        catch
        {
            
        }
   

    }

   
    public void OrderByPoints( ref List<HitZone.HitZoneDummy> list)
    {
        IOrderedEnumerable<HitZone.HitZoneDummy> templist;
        templist = list.OrderBy(x => Random.value);
       
        

    }

    public void LateUpdate()
    {
     

    }
}
