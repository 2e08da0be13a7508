/*
 * Runs when a bot's death animation state is exited. It leaves a particle effect and a
 * helm-and-weapons object at the bot, credits a kill and currency scaled by the wave level, and
 * may grant a saved ration. It then removes the bot from the shared bot list, and if that list is
 * now empty it schedules the end of the wave.
 */
using DG.Tweening;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

public class DeathController : StateMachineBehaviour
{

    public override void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        // Each object is created as a child so that localPosition places it relative to the bot.
        // It is then detached so it survives the bot's destruction below and removes itself after
        // 5 seconds.
        var particleDeath = Instantiate(animator.GetComponentInParent<Bot>().prefabParticleDeath, animator.gameObject.transform);
        particleDeath.transform.localPosition = Vector3.zero;
        particleDeath.transform.parent = null;
        Destroy(particleDeath, 5);

        var helmAndWeapons = Instantiate(animator.GetComponentInParent<Bot>().prefabHelmAndWeapons, animator.gameObject.transform);
        helmAndWeapons.transform.localPosition = Vector3.up * 2;
        helmAndWeapons.transform.parent = null;
        Destroy(helmAndWeapons, 5);

        // At wave level 3 a boss adds 3 * 4 = 12, and a regular bot adds CeilToInt(1.5) = 2. The
        // 2f divisor keeps the half instead of truncating it.
        if (animator.GetComponentInParent<Bot>().isBoss)
        {
            GameController.Instance.killBossCount++;
            GameController.Instance.subCurrency += (BotController.Instance.waveLevel)*4;
        }
        else
        {
            GameController.Instance.killNonBossCount++;
            GameController.Instance.subCurrency += Mathf.CeilToInt(BotController.Instance.waveLevel / 2f);
        }

        // Removal must come before the count check below, so that killing the last bot is what
        // ends the wave.
        BotController.Instance.bots.Remove(animator.GetComponentInParent<Bot>());

        // Random.value lies in 0..1, so rationChance works as a percentage; 25 gives about a
        // one-in-four drop.
        if (Random.value*100 < HandItemController.Instance.rationChance)
        {
            GameController.Instance.numRations++;
            GameController.Instance.textRations.text = GameController.Instance.numRations.ToString();
            PlayerPrefs.SetInt("ration", GameController.Instance.numRations);
        }
        if (BotController.Instance.bots.Count <= 0)
        {
            // The callback uses only singletons and a fresh lookup, never this bot, so it still
            // runs correctly after the bot is destroyed.
            DOVirtual.DelayedCall(1f, delegate ()
            {
                RigidbodyFirstPersonController firstPersonController = FindObjectOfType<RigidbodyFirstPersonController>();
                Vector3 forward = firstPersonController.cam.transform.forward;
                Quaternion quaternion = Quaternion.Euler(0f, firstPersonController.transform.rotation.eulerAngles.y, 0f);
                // Quaternion.Lerp clamps t to 1, so the body takes a yaw-only rotation. The
                // mouse-look targets are then synced to the new rotations so the next look update
                // does not snap back.
                firstPersonController.transform.rotation = Quaternion.Lerp(firstPersonController.transform.rotation, quaternion, 3f);
                firstPersonController.cam.transform.forward = forward;
                firstPersonController.cam.transform.localEulerAngles = new Vector3(5f, 0f, 0f);
                firstPersonController.mouseLook.m_CharacterTargetRot = Quaternion.Lerp(firstPersonController.mouseLook.m_CharacterTargetRot, firstPersonController.transform.localRotation, 1f);
                firstPersonController.mouseLook.m_CameraTargetRot = Quaternion.Lerp(firstPersonController.mouseLook.m_CameraTargetRot, firstPersonController.cam.transform.localRotation, 1f);
                HandItemController.Instance.rgp.mouseLook.lockRotation = false;
                BotController.Instance.gate.transform.DOLocalRotate(new Vector3(95f, 0, 0), 3, RotateMode.WorldAxisAdd);
                GameController.Instance.EndWave();
            }, true);
        }

        Destroy(animator.GetComponentInParent<Bot>().gameObject);
    }
}
