using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG;
using DG.Tweening;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Linq;

/// <summary>
/// Builds two rings of stand points around the player: melee at radiusMelee and flee at twice that.
/// </summary>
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

    /// <summary>
    /// Two-handed saved weapons (name containing "2hS") get a wider melee ring, 4 instead of 3.
    /// </summary>
    public void Awake() {
        gameObject.transform.position = player.transform.position;
        if (PlayerPrefs.GetString("Weapon").Contains("2hS")) {
            radiusMelee = 4;
        }
        else {
            radiusMelee = 3;
        }
        radiusFlee = 2 * radiusMelee;
        GameObject temp = new GameObject();
        temp.transform.parent = gameObject.transform;
        temp.transform.localPosition = Vector3.zero;
        temp.name = "MeleePoints";

        HitZoneDummy dummy = new HitZoneDummy();
        for (int i=0; i<meleeNum; i++) {
            var tempObj = new GameObject();
            tempObj.transform.parent = temp.transform;
            tempObj.name = i.ToString();
            // Points are spaced evenly; e.g. meleeNum 8 puts one every 45 degrees, with point 0 on
            // local +X.
            tempObj.transform.localPosition = new Vector3(Mathf.Cos(2 * Mathf.PI * i / meleeNum)*radiusMelee, 0,
               Mathf.Sin(2 * Mathf.PI * i / meleeNum)*radiusMelee);
            // Each point faces the player so enemies standing there look inward.
            tempObj.transform.LookAt(player.transform);
            dummy = new HitZoneDummy();
            dummy.tr = tempObj.transform;
            dummy.isAvaible = true;
            listToFollowMelee.Add(dummy);
        }

        GameObject temp2 = new GameObject();
        temp2.transform.parent = gameObject.transform;
        temp2.transform.localPosition = Vector3.zero;
        temp2.name = "FleePoints";
        for (int i = 0; i < fleeNum; i++) {
            var tempObj = new GameObject();
            tempObj.transform.parent = temp2.transform;
            tempObj.name = i.ToString();
            tempObj.transform.localPosition = new Vector3(Mathf.Cos(2 * Mathf.PI * i / fleeNum) * radiusFlee, 0,
               Mathf.Sin(2 * Mathf.PI * i / fleeNum) * radiusFlee);
            tempObj.transform.LookAt(player.transform);
            dummy = new HitZoneDummy();
            dummy.tr = tempObj.transform;
            dummy.isAvaible = true;
            listToFollowFlee.Add(dummy);
        }
    }

    /// <summary>
    /// Follows the player's position without rotating, so the rings keep world orientation.
    /// </summary>
    void LateUpdate () {
		gameObject.transform.position = player.transform.position;
    }

    /// <summary>
    /// Returns the index of the nearest available flee point, or -1 when none is free or the list
    /// is empty.
    /// </summary>
    public int SetClosestAvaible(Vector3 pos) {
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
