/*
 * Builds two rings of child points around the player in Awake: a melee ring and a flee ring at
 * twice the melee radius. Each LateUpdate moves the holder onto the player's position, and the
 * rings move with it. Each point is wrapped in a HitZoneDummy that carries an availability flag.
 * GetClosestAvaible searches only the flee ring, for the nearest point still marked available.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG;
using DG.Tweening;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Linq;

public class HitZone : SerializedMonoBehaviour {
    private static HitZone instance;
    public GameObject player;
    public float radiusMelee;
    public float radiusFlee;
    public int fleeNum;
    public int meleeNum;
    [OdinSerialize]
    public List<HitZoneDummy> listToFollowFlee;
    [OdinSerialize]
    public List<HitZoneDummy> listToFollowMelee;

    public static HitZone Instance {
        get {
            if (!instance) {
                instance = FindObjectOfType<HitZone>();
            }
            return instance;
        }
    }

    public void Awake() {
        gameObject.transform.position = player.transform.position;
        // A saved weapon containing "2hS" gets a melee radius of 4 and a flee radius of 8. Any
        // other weapon gets 3 and 6.
        if (PlayerPrefs.GetString("Weapon").Contains("2hS")) {
            radiusMelee = 4;
        }
        else {
            radiusMelee = 3;
        }
        radiusFlee = 2 * radiusMelee;
        GameObject meleePoints = new GameObject();
        meleePoints.transform.parent = gameObject.transform;
        meleePoints.transform.localPosition = Vector3.zero;
        meleePoints.name = "MeleePoints";

        HitZoneDummy dummy;
        for (int i=0; i<meleeNum; i++) {
            var point = new GameObject();
            point.transform.parent = meleePoints.transform;
            point.name = i.ToString();
            // Point i sits at angle 2πi/meleeNum. With meleeNum 4 and radius 3, the points are
            // (3,0,0), (0,0,3), (-3,0,0) and (0,0,-3).
            point.transform.localPosition = new Vector3(Mathf.Cos(2 * Mathf.PI * i / meleeNum)*radiusMelee, 0,
               Mathf.Sin(2 * Mathf.PI * i / meleeNum)*radiusMelee);
            // Each point is turned toward the player once, when it is created.
            point.transform.LookAt(player.transform);
            dummy = new HitZoneDummy();
            dummy.tr = point.transform;
            dummy.isAvaible = true;
            listToFollowMelee.Add(dummy);
        }

        GameObject fleePoints = new GameObject();
        fleePoints.transform.parent = gameObject.transform;
        fleePoints.transform.localPosition = Vector3.zero;
        fleePoints.name = "FleePoints";
        for (int i = 0; i < fleeNum; i++) {
            var point = new GameObject();
            point.transform.parent = fleePoints.transform;
            point.name = i.ToString();
            point.transform.localPosition = new Vector3(Mathf.Cos(2 * Mathf.PI * i / fleeNum) * radiusFlee, 0,
               Mathf.Sin(2 * Mathf.PI * i / fleeNum) * radiusFlee);
            point.transform.LookAt(player.transform);
            dummy = new HitZoneDummy();
            dummy.tr = point.transform;
            dummy.isAvaible = true;
            listToFollowFlee.Add(dummy);
        }
    }

    void LateUpdate () {
		gameObject.transform.position = player.transform.position;
    }

    /// <summary>
    /// Each pass takes the smallest remaining distance and returns its index if that point is
    /// available. Otherwise it adds 10000 to that distance so the next pass picks the next nearest.
    /// Returns -1 when no flee point is available or the list is empty.
    /// </summary>
    public int GetClosestAvaible(Vector3 pos) {
        List<float> distancelist = new List<float>();
        for (int i=0; i<listToFollowFlee.Count; i++) {
            distancelist.Add(Vector3.Distance(pos, listToFollowFlee[i].tr.position));
        }
        for (int i = 0; i < listToFollowFlee.Count; i++) {
            var index = distancelist.IndexOf(distancelist.Min());
            if (listToFollowFlee[index].isAvaible) return index;
            else distancelist[index] += 10000;
        }
        return -1;
    }

    public void OnDrawGizmos() {
    }

    //вспомогательные классы
    #region Dummies

    public class HitZoneDummy {
        public bool isAvaible;
        public Transform tr;
    }

    #endregion
}
