/*
 * Holds the game's music and effect AudioSources as inspector fields and keeps one instance alive
 * across scene loads.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    static SoundManager instance;
    public AudioSource musicMenu;
    public AudioSource musicGame;
    public AudioSource lightStrike;
    public AudioSource heavyStrike;
    public AudioSource shieldBlock;
    public AudioSource nonShieldBlock;
    public AudioSource eatRation;
    public AudioSource lightSlash;
    public AudioSource heavySlash;
    public AudioSource lowStamina;

    public static SoundManager Instance
    {
        get
        {
            // Finds the first SoundManager in the scene on first use and caches it. Awake compares
            // against this to tell the kept copy from later ones.
            if (instance == null)
                instance = FindObjectOfType<SoundManager>();

            return instance;
        }
    }

    public void Awake()
    {
        // The copy in a scene loaded again goes, so one SoundManager lives across loads.
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }
}
