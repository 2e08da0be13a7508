/*
 * Runs one cell of an equipment menu built on Unity UI drag events. A cell whose isCurrent is
 * false is an item: once bought, dragging it spawns a floating copy from its prefab that follows
 * the pointer. Releasing that copy over an object tagged CurrentArmour, CurrentLeftHand or
 * CurrentRightHand rewrites the matching cell on MenuController.Instance. A cell whose isCurrent
 * is true is an equipped hand slot: dragging it onto the other hand swaps the two slots, and
 * releasing it away from its own tag empties it. Calls run OnBeginDrag, then OnDrag, then
 * OnEndDrag, which hit-tests the release point, applies the hand rules, saves through
 * SetPlayerPrefs and destroys the copy. State is shared through the label, sprite, prefab,
 * isShield and isBought of the hand and armour cells, and the hand cells' prefab is read back to
 * tell one-hand, two-hand and shield items apart.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One component serves both roles, chosen by isCurrent. The three drag interfaces make the
/// EventSystem call OnBeginDrag, OnDrag and OnEndDrag on it while a pointer drags this object.
/// </summary>
public class GUIElemCell : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Label text doubles as an item identity. OnBeginDrag and OnEndDrag compare slot labels with
    /// the clearPrefab and initialPrefab labels to detect an empty or default hand, and Update
    /// derives the image's visibility from it.
    /// </summary>
    public Text count_text, label;
    public Image image;    
    /// <summary>
    /// Instantiated as the drag copy, so it needs a GUIDrag component. When an item is equipped,
    /// this same prefab is stored on the hand cell, and later drops read its GUIWeaponDrag grip or
    /// GUIShieldDrag from there.
    /// </summary>
    public GameObject prefab;
    /// <summary>
    /// Compared with MenuController.Instance.currency by BuyThis and passed to ChangeMoney when the
    /// purchase goes through.
    /// </summary>
    public int cost;
    /// <summary>
    /// Gates dragging in OnBeginDrag: an unbought cell spawns no copy and so can equip nothing. On
    /// hand cells it is set true when an item is placed and false when the slot is cleared.
    /// </summary>
    public bool isBought;
    /// <summary>
    /// True for equipped hand slots and false for item cells; it picks the branch taken in Awake,
    /// OnBeginDrag and OnEndDrag.
    /// </summary>
    public bool isCurrent;

    /// <summary>
    /// For item cells, shown only while the item is unbought; Awake and BuyThis are where it is
    /// toggled here.
    /// </summary>
    public Button buy;

    /// <summary>
    /// Found in Awake on this object or a parent. It is the parent of the drag copy and the
    /// raycaster that hit-tests the release point in OnEndDrag.
    /// </summary>
    public GraphicRaycaster raycaster;
    /// <summary>
    /// Marks a hand cell that holds a shield. The shield drops set it true, and the hand swaps
    /// carry it across with the rest of the slot.
    /// </summary>
    public bool isShield;
    /// <summary>
    /// The floating copy for the drag in progress. It is not set back to null after Destroy, but
    /// Unity's overloaded null checks treat a destroyed object as null, so the tests in OnDrag,
    /// OnEndDrag and OnApplicationFocus see it as gone.
    /// </summary>
    GameObject drag_obj;

    /// <summary>
    /// Scratch flags for a single OnEndDrag on a hand slot. That path sets them at its start and
    /// resets all three to false before it finishes, so the values left between drags carry no
    /// meaning.
    /// </summary>
    public bool needToDrop = true;
    public bool needToSwitchRightToLeft = true;
    public bool needToSwitchLeftToRight = true;

    /// <summary>
    /// Runs before any drag.
    /// </summary>
    void Awake()
    {
        // GetComponentInParent searches this object first and then its parents, so the nearest
        // raycaster above the cell is used.
        raycaster = GetComponentInParent<GraphicRaycaster>();
        // Only item cells touch the buy button: it is shown exactly when the item is not yet
        // bought. Hand slots skip this, so their buy field is not read here.
        if (!isCurrent)
        {
            buy.gameObject.SetActive(!isBought);
        }
    }

    void Update()
    {
        // Every frame, the image is shown unless the label is a single space. Because this runs
        // each frame, any image.enabled value set in OnEndDrag lasts only until the next Update
        // unless the label agrees with it.
        if(label.text != " ")
        {
            image.enabled = true;
        } else
        {
            image.enabled = false;
        }
    }

    /// <summary>
    /// Decides whether a drag copy is created. With no copy, OnDrag ignores the drag and item cells
    /// equip nothing on release.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Only the first touch (0) or the left mouse button (-1) starts a drag, so other
        // buttons and extra fingers are ignored.
        if (eventData.pointerId != 0 && eventData.pointerId != -1)
        {
            return;
        }
        // Item cell path: any bought item may be dragged.
        if (!isCurrent)
        {       
            if (isBought)
            {
                // The copy becomes the last child of the raycaster's object, so Unity UI draws it
                // after its earlier siblings and it stays visible over them while dragged.
                drag_obj = Instantiate(prefab, raycaster.transform);
                // The copy takes this cell's sprite, label text and current image visibility, so
                // it looks like the cell being dragged.
                drag_obj.GetComponent<GUIDrag>().im.sprite = image.sprite;
                drag_obj.GetComponent<GUIDrag>().label.text = label.text;
                drag_obj.GetComponent<GUIDrag>().im.enabled = image.enabled;
            }
        } else
        {
            // Hand slot path: a bought slot may be dragged except in the one case tested below.
            if (isBought)
            {
                // The whole conjunction is negated, so only this combination blocks the drag: the
                // pressed object shares the right slot's tag, the right slot shows the
                // initialPrefab label, and the left slot shows the clearPrefab label. For example,
                // with the default item in the right hand and the left hand empty, pressing the
                // right slot spawns nothing. With anything in the left hand, the same press starts
                // a drag.
                if((MenuController.Instance.gUIWeaponRightHand.gameObject.tag == eventData.pointerPressRaycast.gameObject.tag
                    && MenuController.Instance.gUIWeaponRightHand.label.text == MenuController.Instance.initialPrefab.label.text
                    && MenuController.Instance.gUIWeaponLeftHand.label.text == MenuController.Instance.clearPrefab.label.text) == false)
                {
                    drag_obj = Instantiate(prefab, raycaster.transform);
                    drag_obj.GetComponent<GUIDrag>().im.sprite = image.sprite;
                    drag_obj.GetComponent<GUIDrag>().label.text = label.text;
                    drag_obj.GetComponent<GUIDrag>().im.enabled = image.enabled;
                }                
            }
        }
    }
    
    /// <summary>
    /// Moves the copy with the pointer every time the EventSystem reports movement.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        // No copy means OnBeginDrag declined this drag, so there is nothing to move.
        if (!drag_obj) { return; }
        // Same pointer filter as OnBeginDrag, so moving a second finger does not pull the copy.
        if (eventData.pointerId != 0 && eventData.pointerId != -1)
        {
            return;
        }
        // The pointer position is in screen pixels. Assigning it to the world position puts the
        // copy under the pointer when the canvas maps world units to screen pixels, as a
        // screen-space overlay canvas does.
        drag_obj.transform.position = eventData.position; 
    }
    
    /// <summary>
    /// Resolves the drop. Item cells equip into the first slot they hit; hand slots swap or clear.
    /// Each route saves with SetPlayerPrefs, either inside a slot branch before returning or at the
    /// bottom.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        // Collects every graphic under this raycaster at the release point. The list stays empty
        // when nothing there takes raycasts, and then both paths go straight to their final steps.
        List<RaycastResult> results = new List<RaycastResult>();
        raycaster.Raycast(eventData, results);
        if (!isCurrent)
        {
            // The drag_obj test in the loop condition ends the scan at once for an unbought item,
            // which spawned no copy, so control falls through to the save and cleanup at the end.
            for (int i = 0; drag_obj != null && i < results.Count; i++)
            {
                // Results are checked in list order, and the first hit carrying a slot tag wins,
                // because the slot branches destroy the copy and return.
                if (results[i].gameObject.CompareTag("CurrentArmour"))
                {
                    Debug.Log("armour placed to current");
                    // Only a copy carrying GUIArmourDrag changes the armour cell. Any other item
                    // dropped here is just discarded, though prefs are still saved.
                    if (drag_obj.GetComponent<GUIArmourDrag>())
                    {
                        // The armour cell's label gets a suffix, so a copy labelled IRON shows
                        // IRON ARMOUR. Only label and sprite are copied; the cell's prefab and
                        // isBought stay as they were.
                        MenuController.Instance.gUIArmour.label.text = drag_obj.GetComponent<GUIArmourDrag>().label.text + " ARMOUR";
                        MenuController.Instance.gUIArmour.image.sprite = drag_obj.GetComponent<GUIArmourDrag>().im.sprite;
                    }
                    // Destroying, saving and returning here ends the drop, so later hits are
                    // ignored and the save at the bottom is not reached a second time.
                    Destroy(drag_obj.gameObject);
                    MenuController.Instance.SetPlayerPrefs();
                    return;
                }
                if (results[i].gameObject.CompareTag("CurrentLeftHand"))
                {
                    Debug.Log("weapon placed to left hand");

                    if (drag_obj.GetComponent<GUIDrag>())
                    {
                        // A weapon dropped on the left hand. The grip read from the copy decides
                        // which slot actually receives it.
                        if (drag_obj.GetComponent<GUIWeaponDrag>())
                        {
                            // A two-hander is placed in the right hand even when dropped on the
                            // left. The left cell is emptied to clearPrefab values with isBought
                            // false, and the weapon fills the right cell.
                            if (drag_obj.GetComponent<GUIWeaponDrag>().gripOfArms == Weapon.GripOfArms.TwoHand)
                            {
                                MenuController.Instance.gUIWeaponLeftHand.label.text = MenuController.Instance.clearPrefab.label.text;
                                MenuController.Instance.gUIWeaponLeftHand.image.enabled = false;
                                MenuController.Instance.gUIWeaponLeftHand.isShield = false;
                                MenuController.Instance.gUIWeaponLeftHand.isBought = false;
                                // The emptied left cell takes clearPrefab's prefab rather than
                                // null, so the null checks in later drops see it as filled.
                                MenuController.Instance.gUIWeaponLeftHand.prefab = MenuController.Instance.clearPrefab.prefab;

                                MenuController.Instance.gUIWeaponRightHand.label.text = drag_obj.GetComponent<GUIWeaponDrag>().label.text;
                                MenuController.Instance.gUIWeaponRightHand.image.sprite = drag_obj.GetComponent<GUIWeaponDrag>().im.sprite;
                                MenuController.Instance.gUIWeaponRightHand.isShield = false;
                                MenuController.Instance.gUIWeaponRightHand.isBought = true;
                                // The right cell's prefab comes from the GUIElemCell on the object
                                // pressed when the drag began, so later drops can read the
                                // weapon's grip back from it.
                                MenuController.Instance.gUIWeaponRightHand.prefab = eventData.pointerPressRaycast.gameObject.GetComponent<GUIElemCell>().prefab;
                            }
                            else
                            {
                                // A one-hander in the left hand cannot sit beside a two-hander, so
                                // a two-handed right slot is first reset to the initialPrefab
                                // item. A null right prefab skips this check.
                                if (MenuController.Instance.gUIWeaponRightHand.prefab != null)
                                {
                                    if (MenuController.Instance.gUIWeaponRightHand.prefab.GetComponent<GUIWeaponDrag>())
                                    {
                                        if (MenuController.Instance.gUIWeaponRightHand.prefab.GetComponent<GUIWeaponDrag>().gripOfArms == Weapon.GripOfArms.TwoHand)
                                        {

                                            MenuController.Instance.gUIWeaponRightHand.label.text = MenuController.Instance.initialPrefab.label.text;
                                            MenuController.Instance.gUIWeaponRightHand.image.sprite = MenuController.Instance.initialPrefab.image.sprite;
                                            MenuController.Instance.gUIWeaponRightHand.prefab = MenuController.Instance.initialPrefab.prefab;
                                            MenuController.Instance.gUIWeaponRightHand.isBought = true;
                                            MenuController.Instance.gUIWeaponRightHand.isShield = false;
                                        }
                                    }
                                }
                                // Label, prefab, sprite and flags are written, but image.enabled
                                // is not. Update turns the image back on once the label is not a
                                // single space.
                                MenuController.Instance.gUIWeaponLeftHand.label.text = drag_obj.GetComponent<GUIWeaponDrag>().label.text;
                                MenuController.Instance.gUIWeaponLeftHand.prefab = eventData.pointerPressRaycast.gameObject.GetComponent<GUIElemCell>().prefab;
                                MenuController.Instance.gUIWeaponLeftHand.image.sprite = drag_obj.GetComponent<GUIWeaponDrag>().im.sprite;
                                MenuController.Instance.gUIWeaponLeftHand.isShield = false;
                                MenuController.Instance.gUIWeaponLeftHand.isBought = true;
                            }
                        }
                        // A shield dropped on the left hand. This is a separate test of the copy,
                        // not an else of the weapon test.
                        if (drag_obj.GetComponent<GUIShieldDrag>())
                        {
                            // With an item in the right hand, a two-hander there is reset to the
                            // initialPrefab item first, just as for a one-hander.
                            if (MenuController.Instance.gUIWeaponRightHand.prefab != null)
                            {
                                if (MenuController.Instance.gUIWeaponRightHand.prefab.GetComponent<GUIWeaponDrag>())
                                {
                                    if (MenuController.Instance.gUIWeaponRightHand.prefab.GetComponent<GUIWeaponDrag>().gripOfArms == Weapon.GripOfArms.TwoHand)
                                    {

                                        MenuController.Instance.gUIWeaponRightHand.label.text = MenuController.Instance.initialPrefab.label.text;
                                        MenuController.Instance.gUIWeaponRightHand.image.sprite = MenuController.Instance.initialPrefab.image.sprite;
                                        MenuController.Instance.gUIWeaponRightHand.prefab = MenuController.Instance.initialPrefab.prefab;
                                        MenuController.Instance.gUIWeaponRightHand.isBought = true;
                                        MenuController.Instance.gUIWeaponRightHand.isShield = false;
                                    }
                                }

                                // If the right hand then holds a shield, the left hand's current
                                // item moves into the right cell before the new shield overwrites
                                // the left. Example: left holds sword L, right holds shield S1,
                                // and shield S2 is dropped on the left; the right ends with L and
                                // the left with S2.
                                if (MenuController.Instance.gUIWeaponRightHand.prefab.GetComponent<GUIShieldDrag>())
                                {
                                    if (MenuController.Instance.gUIWeaponRightHand.prefab.GetComponent<GUIShieldDrag>().IsShield)
                                    {
                                        if (MenuController.Instance.gUIWeaponRightHand.prefab != null)
                                        {
                                            MenuController.Instance.gUIWeaponRightHand.label.text = MenuController.Instance.gUIWeaponLeftHand.label.text;
                                            MenuController.Instance.gUIWeaponRightHand.image.sprite = MenuController.Instance.gUIWeaponLeftHand.image.sprite;
                                            MenuController.Instance.gUIWeaponRightHand.prefab = MenuController.Instance.gUIWeaponLeftHand.prefab;
                                            MenuController.Instance.gUIWeaponRightHand.isBought = true;
                                            MenuController.Instance.gUIWeaponRightHand.isShield = false;
                                        } else
                                        {
                                            MenuController.Instance.gUIWeaponRightHand.label.text = MenuController.Instance.initialPrefab.label.text;
                                            MenuController.Instance.gUIWeaponRightHand.image.sprite = MenuController.Instance.initialPrefab.image.sprite;
                                            MenuController.Instance.gUIWeaponRightHand.prefab = MenuController.Instance.initialPrefab.prefab;
                                            MenuController.Instance.gUIWeaponRightHand.isBought = true;
                                            MenuController.Instance.gUIWeaponRightHand.isShield = false;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // An empty right hand, with a null prefab, is filled with the
                                // initialPrefab item.
                                MenuController.Instance.gUIWeaponRightHand.label.text = MenuController.Instance.initialPrefab.label.text;
                                MenuController.Instance.gUIWeaponRightHand.image.sprite = MenuController.Instance.initialPrefab.image.sprite;
                                MenuController.Instance.gUIWeaponRightHand.prefab = MenuController.Instance.initialPrefab.prefab;
                                MenuController.Instance.gUIWeaponRightHand.isBought = true;
                                MenuController.Instance.gUIWeaponRightHand.isShield = false;
                            }

                            // Finally, the shield fills the left cell with isShield true.
                            MenuController.Instance.gUIWeaponLeftHand.label.text = drag_obj.GetComponent<GUIShieldDrag>().label.text;
                            MenuController.Instance.gUIWeaponLeftHand.image.sprite = drag_obj.GetComponent<GUIShieldDrag>().im.sprite;
                            MenuController.Instance.gUIWeaponLeftHand.prefab = eventData.pointerPressRaycast.gameObject.GetComponent<GUIElemCell>().prefab;
                            MenuController.Instance.gUIWeaponLeftHand.isShield = true;
                            MenuController.Instance.gUIWeaponLeftHand.isBought = true;
                        }
                    }
                    // Reached for every drop on the left hand, including a copy that is neither
                    // weapon nor shield, which is then only destroyed and saved.
                    Destroy(drag_obj.gameObject);
                    MenuController.Instance.SetPlayerPrefs();
                    return;
                }
                // Mirrors the left-hand rules with the hands reversed. Here the destroy, save and
                // return sit inside the GUIDrag check.
                if (results[i].gameObject.CompareTag("CurrentRightHand"))
                {
                    Debug.Log("weapon placed to right hand");


                    if (drag_obj.GetComponent<GUIDrag>())
                    {
                        if (drag_obj.GetComponent<GUIWeaponDrag>())
                        {
                            // A two-hander dropped on the right clears the left cell to
                            // clearPrefab values and fills the right.
                            if (drag_obj.GetComponent<GUIWeaponDrag>().gripOfArms == Weapon.GripOfArms.TwoHand)
                            {
                                MenuController.Instance.gUIWeaponLeftHand.label.text = MenuController.Instance.clearPrefab.label.text;
                                MenuController.Instance.gUIWeaponLeftHand.image.enabled = false;
                                MenuController.Instance.gUIWeaponLeftHand.isShield = false;
                                MenuController.Instance.gUIWeaponLeftHand.isBought = false;
                                MenuController.Instance.gUIWeaponLeftHand.prefab = MenuController.Instance.clearPrefab.prefab;

                                MenuController.Instance.gUIWeaponRightHand.label.text = drag_obj.GetComponent<GUIWeaponDrag>().label.text;
                                MenuController.Instance.gUIWeaponRightHand.image.sprite = drag_obj.GetComponent<GUIWeaponDrag>().im.sprite;
                                MenuController.Instance.gUIWeaponRightHand.isShield = false;
                                MenuController.Instance.gUIWeaponRightHand.isBought = true;
                                MenuController.Instance.gUIWeaponRightHand.prefab = eventData.pointerPressRaycast.gameObject.GetComponent<GUIElemCell>().prefab;
                            }
                            else
                            {
                                // A one-hander placed on the right resets a two-handed left slot
                                // to the initialPrefab item first; a null left prefab skips this.
                                if (MenuController.Instance.gUIWeaponLeftHand.prefab != null)
                                {
                                    if (MenuController.Instance.gUIWeaponLeftHand.prefab.GetComponent<GUIWeaponDrag>())
                                    {
                                        if (MenuController.Instance.gUIWeaponLeftHand.prefab.GetComponent<GUIWeaponDrag>().gripOfArms == Weapon.GripOfArms.TwoHand)
                                        {

                                            MenuController.Instance.gUIWeaponLeftHand.label.text = MenuController.Instance.initialPrefab.label.text;
                                            MenuController.Instance.gUIWeaponLeftHand.image.sprite = MenuController.Instance.initialPrefab.image.sprite;
                                            MenuController.Instance.gUIWeaponLeftHand.prefab = MenuController.Instance.initialPrefab.prefab;
                                            MenuController.Instance.gUIWeaponLeftHand.isBought = true;
                                            MenuController.Instance.gUIWeaponLeftHand.isShield = false;
                                        }
                                    }
                                }
                                MenuController.Instance.gUIWeaponRightHand.label.text = drag_obj.GetComponent<GUIWeaponDrag>().label.text;
                                MenuController.Instance.gUIWeaponRightHand.prefab = eventData.pointerPressRaycast.gameObject.GetComponent<GUIElemCell>().prefab;
                                MenuController.Instance.gUIWeaponRightHand.image.sprite = drag_obj.GetComponent<GUIWeaponDrag>().im.sprite;
                                MenuController.Instance.gUIWeaponRightHand.isShield = false;
                                MenuController.Instance.gUIWeaponRightHand.isBought = true;
                            }
                        }
                        // A shield dropped on the right hand follows the same displacement rules,
                        // applied to the left cell.
                        if (drag_obj.GetComponent<GUIShieldDrag>())
                        {
                            // With an item in the left hand, a two-hander there is first reset to
                            // the initialPrefab item.
                            if (MenuController.Instance.gUIWeaponLeftHand.prefab != null)
                            {
                                if (MenuController.Instance.gUIWeaponLeftHand.prefab.GetComponent<GUIWeaponDrag>())
                                {
                                    if (MenuController.Instance.gUIWeaponLeftHand.prefab.GetComponent<GUIWeaponDrag>().gripOfArms == Weapon.GripOfArms.TwoHand)
                                    {

                                        MenuController.Instance.gUIWeaponLeftHand.label.text = MenuController.Instance.initialPrefab.label.text;
                                        MenuController.Instance.gUIWeaponLeftHand.image.sprite = MenuController.Instance.initialPrefab.image.sprite;
                                        MenuController.Instance.gUIWeaponLeftHand.prefab = MenuController.Instance.initialPrefab.prefab;
                                        MenuController.Instance.gUIWeaponLeftHand.isBought = true;
                                        MenuController.Instance.gUIWeaponLeftHand.isShield = false;
                                    }
                                }

                                // If the left hand holds a shield, it receives the right hand's
                                // current item, or the initialPrefab item when the right prefab is
                                // null, before the new shield takes the right cell. Example: right
                                // holds sword R, left holds shield S1, and shield S2 is dropped on
                                // the right; the left ends with R and the right with S2.
                                if (MenuController.Instance.gUIWeaponLeftHand.prefab.GetComponent<GUIShieldDrag>())
                                {
                                    if (MenuController.Instance.gUIWeaponLeftHand.prefab.GetComponent<GUIShieldDrag>().IsShield)
                                    {
                                        if (MenuController.Instance.gUIWeaponRightHand.prefab != null)
                                        {
                                            MenuController.Instance.gUIWeaponLeftHand.label.text = MenuController.Instance.gUIWeaponRightHand.label.text;
                                            MenuController.Instance.gUIWeaponLeftHand.image.sprite = MenuController.Instance.gUIWeaponRightHand.image.sprite;
                                            MenuController.Instance.gUIWeaponLeftHand.prefab = MenuController.Instance.gUIWeaponRightHand.prefab;
                                            MenuController.Instance.gUIWeaponLeftHand.isBought = true;
                                            MenuController.Instance.gUIWeaponLeftHand.isShield = false;
                                        }
                                        else
                                        {
                                            MenuController.Instance.gUIWeaponLeftHand.label.text = MenuController.Instance.initialPrefab.label.text;
                                            MenuController.Instance.gUIWeaponLeftHand.image.sprite = MenuController.Instance.initialPrefab.image.sprite;
                                            MenuController.Instance.gUIWeaponLeftHand.prefab = MenuController.Instance.initialPrefab.prefab;
                                            MenuController.Instance.gUIWeaponLeftHand.isBought = true;
                                            MenuController.Instance.gUIWeaponLeftHand.isShield = false;
                                        }
                                    }
                                }
                            } else
                            {
                                // An empty left hand, with a null prefab, gets the initialPrefab
                                // item.
                                MenuController.Instance.gUIWeaponLeftHand.label.text = MenuController.Instance.initialPrefab.label.text;
                                MenuController.Instance.gUIWeaponLeftHand.image.sprite = MenuController.Instance.initialPrefab.image.sprite;
                                MenuController.Instance.gUIWeaponLeftHand.prefab = MenuController.Instance.initialPrefab.prefab;
                                MenuController.Instance.gUIWeaponLeftHand.isBought = true;
                                MenuController.Instance.gUIWeaponLeftHand.isShield = false;
                            }

                            // The shield fills the right cell with isShield true.
                            MenuController.Instance.gUIWeaponRightHand.label.text = drag_obj.GetComponent<GUIShieldDrag>().label.text;
                            MenuController.Instance.gUIWeaponRightHand.image.sprite = drag_obj.GetComponent<GUIShieldDrag>().im.sprite;
                            MenuController.Instance.gUIWeaponRightHand.prefab = eventData.pointerPressRaycast.gameObject.GetComponent<GUIElemCell>().prefab;
                            MenuController.Instance.gUIWeaponRightHand.isShield = true;
                            MenuController.Instance.gUIWeaponRightHand.isBought = true;
                        }

                        // Destroying, saving and returning here keeps later hits from being
                        // processed for this drop.
                        Destroy(drag_obj.gameObject);
                        MenuController.Instance.SetPlayerPrefs();
                        return;
                    }
                }
            }
        } else
        {
            // Hand slot path. needToDrop starts true and stays true only if no hit shares the
            // pressed object's tag, that is, when the slot was released away from its own tag.
            needToDrop = true;
            needToSwitchLeftToRight = false;
            needToSwitchRightToLeft = false;
            for (int i = 0; i < results.Count; i++)
            {
                // Example: dragging the left slot and releasing it back over itself yields a hit
                // with its own tag, so needToDrop turns false and nothing is cleared.
                if (eventData.pointerPressRaycast.gameObject.tag == results[i].gameObject.tag)
                {
                    needToDrop = false;
                }
                // pointerDrag is the object receiving the drag events; its tag tells which hand
                // the drag started from. A hit carrying the other hand's tag marks a swap.
                if (eventData.pointerDrag.gameObject.tag == MenuController.Instance.gUIWeaponLeftHand.tag ||
                eventData.pointerDrag.gameObject.tag == MenuController.Instance.gUIWeaponRightHand.tag)
                {
                    // The left tag is tested first and the else covers the right, so at most one
                    // of the two switch flags is set per release.
                    if (eventData.pointerDrag.gameObject.tag == MenuController.Instance.gUIWeaponLeftHand.tag)
                    {
                        if (results[i].gameObject.tag == MenuController.Instance.gUIWeaponRightHand.tag)
                        {
                            needToSwitchLeftToRight = true;
                            Debug.Log("weapon in left hand moved to right hand");
                        }
                    } else
                    {
                        if (results[i].gameObject.tag == MenuController.Instance.gUIWeaponLeftHand.tag)
                        {
                            needToSwitchRightToLeft = true;
                            Debug.Log("weapon in right hand moved to left hand");
                        }
                    }
                }
            }

            // A swap takes priority over clearing: when either flag is set, the clearing branch
            // below is skipped.
            if (needToSwitchRightToLeft || needToSwitchLeftToRight)
            {
                // Each swap exchanges label, sprite, prefab and isShield through temporaries,
                // while isBought stays with its cell. Which item's type gates the swap depends on
                // whether the left prefab is null.
                if (needToSwitchRightToLeft)
                {
                    if (MenuController.Instance.gUIWeaponLeftHand.prefab != null)
                    {
                        if (MenuController.Instance.gUIWeaponLeftHand.prefab.GetComponent<GUIWeaponDrag>())
                        {
                            // With a filled left slot, the swap happens only if the left item is a
                            // one-handed weapon. A two-handed left item leaves both slots
                            // unchanged.
                            if (MenuController.Instance.gUIWeaponLeftHand.prefab.GetComponent<GUIWeaponDrag>().gripOfArms == Weapon.GripOfArms.OneHand)
                            {
                                // Example: left holds one-hand axe A and right holds sword B.
                                // After the swap, the left shows B and the right shows A, each
                                // carrying the other's isShield.
                                string label = MenuController.Instance.gUIWeaponLeftHand.label.text;
                                Sprite image = MenuController.Instance.gUIWeaponLeftHand.image.sprite;
                                GameObject prefab = MenuController.Instance.gUIWeaponLeftHand.prefab;
                                bool isShield = MenuController.Instance.gUIWeaponLeftHand.isShield;

                                MenuController.Instance.gUIWeaponLeftHand.label.text = MenuController.Instance.gUIWeaponRightHand.label.text;
                                MenuController.Instance.gUIWeaponLeftHand.image.sprite = MenuController.Instance.gUIWeaponRightHand.image.sprite;
                                MenuController.Instance.gUIWeaponLeftHand.prefab = MenuController.Instance.gUIWeaponRightHand.prefab;
                                MenuController.Instance.gUIWeaponLeftHand.isShield = MenuController.Instance.gUIWeaponRightHand.isShield;

                                MenuController.Instance.gUIWeaponRightHand.label.text = label;
                                MenuController.Instance.gUIWeaponRightHand.image.sprite = image;
                                MenuController.Instance.gUIWeaponRightHand.prefab = prefab;
                                MenuController.Instance.gUIWeaponRightHand.isShield = isShield;
                            }
                        }
                        else
                        {
                            // A left item whose prefab has GUIShieldDrag instead of GUIWeaponDrag
                            // is also swapped across.
                            if (MenuController.Instance.gUIWeaponLeftHand.prefab.GetComponent<GUIShieldDrag>())
                            {
                                string label = MenuController.Instance.gUIWeaponLeftHand.label.text;
                                Sprite image = MenuController.Instance.gUIWeaponLeftHand.image.sprite;
                                GameObject prefab = MenuController.Instance.gUIWeaponLeftHand.prefab;
                                bool isShield = MenuController.Instance.gUIWeaponLeftHand.isShield;

                                MenuController.Instance.gUIWeaponLeftHand.label.text = MenuController.Instance.gUIWeaponRightHand.label.text;
                                MenuController.Instance.gUIWeaponLeftHand.image.sprite = MenuController.Instance.gUIWeaponRightHand.image.sprite;
                                MenuController.Instance.gUIWeaponLeftHand.prefab = MenuController.Instance.gUIWeaponRightHand.prefab;
                                MenuController.Instance.gUIWeaponLeftHand.isShield = MenuController.Instance.gUIWeaponRightHand.isShield;

                                MenuController.Instance.gUIWeaponRightHand.label.text = label;
                                MenuController.Instance.gUIWeaponRightHand.image.sprite = image;
                                MenuController.Instance.gUIWeaponRightHand.prefab = prefab;
                                MenuController.Instance.gUIWeaponRightHand.isShield = isShield;
                            }
                        }
                    }
                    else
                    {
                        // With a null left prefab, as set by a clear, the right item itself is
                        // tested. A one-handed weapon or a shield moves left, and the left's empty
                        // values move right.
                        if (MenuController.Instance.gUIWeaponRightHand.prefab.GetComponent<GUIWeaponDrag>())
                        {
                            if (MenuController.Instance.gUIWeaponRightHand.prefab.GetComponent<GUIWeaponDrag>().gripOfArms == Weapon.GripOfArms.OneHand)
                            {
                                string label = MenuController.Instance.gUIWeaponLeftHand.label.text;
                                Sprite image = MenuController.Instance.gUIWeaponLeftHand.image.sprite;
                                GameObject prefab = MenuController.Instance.gUIWeaponLeftHand.prefab;
                                bool isShield = MenuController.Instance.gUIWeaponLeftHand.isShield;

                                MenuController.Instance.gUIWeaponLeftHand.label.text = MenuController.Instance.gUIWeaponRightHand.label.text;
                                MenuController.Instance.gUIWeaponLeftHand.image.sprite = MenuController.Instance.gUIWeaponRightHand.image.sprite;
                                MenuController.Instance.gUIWeaponLeftHand.prefab = MenuController.Instance.gUIWeaponRightHand.prefab;
                                MenuController.Instance.gUIWeaponLeftHand.isShield = MenuController.Instance.gUIWeaponRightHand.isShield;

                                MenuController.Instance.gUIWeaponRightHand.label.text = label;
                                MenuController.Instance.gUIWeaponRightHand.image.sprite = image;
                                MenuController.Instance.gUIWeaponRightHand.prefab = prefab;
                                MenuController.Instance.gUIWeaponRightHand.isShield = isShield;
                            }
                        }
                        else
                        {
                            // A right prefab with GUIShieldDrag and no GUIWeaponDrag reaches this
                            // branch and is swapped the same way.
                            if (MenuController.Instance.gUIWeaponRightHand.prefab.GetComponent<GUIShieldDrag>())
                            {
                                if (MenuController.Instance.gUIWeaponRightHand.prefab.GetComponent<GUIShieldDrag>())
                                {
                                    string label = MenuController.Instance.gUIWeaponLeftHand.label.text;
                                    Sprite image = MenuController.Instance.gUIWeaponLeftHand.image.sprite;
                                    GameObject prefab = MenuController.Instance.gUIWeaponLeftHand.prefab;
                                    bool isShield = MenuController.Instance.gUIWeaponLeftHand.isShield;

                                    MenuController.Instance.gUIWeaponLeftHand.label.text = MenuController.Instance.gUIWeaponRightHand.label.text;
                                    MenuController.Instance.gUIWeaponLeftHand.image.sprite = MenuController.Instance.gUIWeaponRightHand.image.sprite;
                                    MenuController.Instance.gUIWeaponLeftHand.prefab = MenuController.Instance.gUIWeaponRightHand.prefab;
                                    MenuController.Instance.gUIWeaponLeftHand.isShield = MenuController.Instance.gUIWeaponRightHand.isShield;

                                    MenuController.Instance.gUIWeaponRightHand.label.text = label;
                                    MenuController.Instance.gUIWeaponRightHand.image.sprite = image;
                                    MenuController.Instance.gUIWeaponRightHand.prefab = prefab;
                                    MenuController.Instance.gUIWeaponRightHand.isShield = isShield;
                                }
                            }
                        }
                    }
                }

                // Mirror for dragging the left slot onto the right. A filled right slot swaps only
                // if it holds a one-handed weapon or a shield.
                if (needToSwitchLeftToRight)
                {
                    if (MenuController.Instance.gUIWeaponRightHand.prefab != null)
                    {
                        if (MenuController.Instance.gUIWeaponRightHand.prefab.GetComponent<GUIWeaponDrag>())
                        {
                            if (MenuController.Instance.gUIWeaponRightHand.prefab.GetComponent<GUIWeaponDrag>().gripOfArms == Weapon.GripOfArms.OneHand)
                            {
                                string label = MenuController.Instance.gUIWeaponRightHand.label.text;
                                Sprite image = MenuController.Instance.gUIWeaponRightHand.image.sprite;
                                GameObject prefab = MenuController.Instance.gUIWeaponRightHand.prefab;
                                bool isShield = MenuController.Instance.gUIWeaponRightHand.isShield;

                                MenuController.Instance.gUIWeaponRightHand.label.text = MenuController.Instance.gUIWeaponLeftHand.label.text;
                                MenuController.Instance.gUIWeaponRightHand.image.sprite = MenuController.Instance.gUIWeaponLeftHand.image.sprite;
                                MenuController.Instance.gUIWeaponRightHand.prefab = MenuController.Instance.gUIWeaponLeftHand.prefab;
                                MenuController.Instance.gUIWeaponRightHand.isShield = MenuController.Instance.gUIWeaponLeftHand.isShield;

                                MenuController.Instance.gUIWeaponLeftHand.label.text = label;
                                MenuController.Instance.gUIWeaponLeftHand.image.sprite = image;
                                MenuController.Instance.gUIWeaponLeftHand.prefab = prefab;
                                MenuController.Instance.gUIWeaponLeftHand.isShield = isShield;
                            }
                        }
                        else
                        {
                            if (MenuController.Instance.gUIWeaponRightHand.prefab.GetComponent<GUIShieldDrag>())
                            {
                                string label = MenuController.Instance.gUIWeaponRightHand.label.text;
                                Sprite image = MenuController.Instance.gUIWeaponRightHand.image.sprite;
                                GameObject prefab = MenuController.Instance.gUIWeaponRightHand.prefab;
                                bool isShield = MenuController.Instance.gUIWeaponRightHand.isShield;

                                MenuController.Instance.gUIWeaponRightHand.label.text = MenuController.Instance.gUIWeaponLeftHand.label.text;
                                MenuController.Instance.gUIWeaponRightHand.image.sprite = MenuController.Instance.gUIWeaponLeftHand.image.sprite;
                                MenuController.Instance.gUIWeaponRightHand.prefab = MenuController.Instance.gUIWeaponLeftHand.prefab;
                                MenuController.Instance.gUIWeaponRightHand.isShield = MenuController.Instance.gUIWeaponLeftHand.isShield;

                                MenuController.Instance.gUIWeaponLeftHand.label.text = label;
                                MenuController.Instance.gUIWeaponLeftHand.image.sprite = image;
                                MenuController.Instance.gUIWeaponLeftHand.prefab = prefab;
                                MenuController.Instance.gUIWeaponLeftHand.isShield = isShield;
                            }
                        }
                    }
                    else
                    {
                        // With a null right prefab, the left item itself is tested before it moves
                        // right.
                        if (MenuController.Instance.gUIWeaponLeftHand.prefab.GetComponent<GUIWeaponDrag>())
                        {
                            if (MenuController.Instance.gUIWeaponLeftHand.prefab.GetComponent<GUIWeaponDrag>().gripOfArms == Weapon.GripOfArms.OneHand)
                            {
                                string label = MenuController.Instance.gUIWeaponLeftHand.label.text;
                                Sprite image = MenuController.Instance.gUIWeaponLeftHand.image.sprite;
                                GameObject prefab = MenuController.Instance.gUIWeaponLeftHand.prefab;
                                bool isShield = MenuController.Instance.gUIWeaponLeftHand.isShield;

                                MenuController.Instance.gUIWeaponLeftHand.label.text = MenuController.Instance.gUIWeaponRightHand.label.text;
                                MenuController.Instance.gUIWeaponLeftHand.image.sprite = MenuController.Instance.gUIWeaponRightHand.image.sprite;
                                MenuController.Instance.gUIWeaponLeftHand.prefab = MenuController.Instance.gUIWeaponRightHand.prefab;
                                MenuController.Instance.gUIWeaponLeftHand.isShield = MenuController.Instance.gUIWeaponRightHand.isShield;

                                MenuController.Instance.gUIWeaponRightHand.label.text = label;
                                MenuController.Instance.gUIWeaponRightHand.image.sprite = image;
                                MenuController.Instance.gUIWeaponRightHand.prefab = prefab;
                                MenuController.Instance.gUIWeaponRightHand.isShield = isShield;
                            }
                        }
                        else
                        {
                            if (MenuController.Instance.gUIWeaponLeftHand.prefab.GetComponent<GUIShieldDrag>())
                            {
                                if (MenuController.Instance.gUIWeaponLeftHand.prefab.GetComponent<GUIShieldDrag>())
                                {
                                    string label = MenuController.Instance.gUIWeaponLeftHand.label.text;
                                    Sprite image = MenuController.Instance.gUIWeaponLeftHand.image.sprite;
                                    GameObject prefab = MenuController.Instance.gUIWeaponLeftHand.prefab;
                                    bool isShield = MenuController.Instance.gUIWeaponLeftHand.isShield;

                                    MenuController.Instance.gUIWeaponLeftHand.label.text = MenuController.Instance.gUIWeaponRightHand.label.text;
                                    MenuController.Instance.gUIWeaponLeftHand.image.sprite = MenuController.Instance.gUIWeaponRightHand.image.sprite;
                                    MenuController.Instance.gUIWeaponLeftHand.prefab = MenuController.Instance.gUIWeaponRightHand.prefab;
                                    MenuController.Instance.gUIWeaponLeftHand.isShield = MenuController.Instance.gUIWeaponRightHand.isShield;

                                    MenuController.Instance.gUIWeaponRightHand.label.text = label;
                                    MenuController.Instance.gUIWeaponRightHand.image.sprite = image;
                                    MenuController.Instance.gUIWeaponRightHand.prefab = prefab;
                                    MenuController.Instance.gUIWeaponRightHand.isShield = isShield;
                                }
                            }
                        }
                    }
                }

                
            } else
            {
                // With no swap and a release away from its own tag, the hand whose tag matches the
                // pressed object is emptied. Its prefab becomes null so later swaps treat it as
                // empty, while isShield keeps its old value.
                if (needToDrop)
                {
                    if (MenuController.Instance.gUIWeaponLeftHand.gameObject.tag == eventData.pointerPressRaycast.gameObject.tag)
                    {
                        MenuController.Instance.gUIWeaponLeftHand.label.text = MenuController.Instance.clearPrefab.label.text;
                        MenuController.Instance.gUIWeaponLeftHand.image.enabled = false;
                        MenuController.Instance.gUIWeaponLeftHand.isBought = false;
                        MenuController.Instance.gUIWeaponLeftHand.prefab = null;
                    }

                    if (MenuController.Instance.gUIWeaponRightHand.gameObject.tag == eventData.pointerPressRaycast.gameObject.tag)
                    {
                        MenuController.Instance.gUIWeaponRightHand.label.text = MenuController.Instance.clearPrefab.label.text;
                        MenuController.Instance.gUIWeaponRightHand.image.enabled = false;
                        MenuController.Instance.gUIWeaponRightHand.isBought = false;
                        MenuController.Instance.gUIWeaponRightHand.prefab = null;
                    }
                }
            }

            // Reset so the flags carry nothing into the next drag.
            needToSwitchLeftToRight = false;
            needToSwitchRightToLeft = false;
            needToDrop = false;

            // These fallbacks run after every hand-slot release. If both hands now show the
            // clearPrefab label, the right hand gets the initialPrefab item, so clearing both
            // hands puts the default back in the right.
            if (MenuController.Instance.gUIWeaponRightHand.label.text == MenuController.Instance.clearPrefab.label.text &&
                MenuController.Instance.gUIWeaponLeftHand.label.text == MenuController.Instance.clearPrefab.label.text)
            {
                MenuController.Instance.gUIWeaponRightHand.label.text = MenuController.Instance.initialPrefab.label.text;
                MenuController.Instance.gUIWeaponRightHand.image.sprite = MenuController.Instance.initialPrefab.image.sprite;
                MenuController.Instance.gUIWeaponRightHand.prefab = MenuController.Instance.initialPrefab.prefab;
                MenuController.Instance.gUIWeaponRightHand.isBought = true;
                MenuController.Instance.gUIWeaponRightHand.isShield = false;
            }

            // When the right hand is clear and the left shows the label of gUIAllWeapon[3], the
            // right hand also gets the initialPrefab item.
            if (MenuController.Instance.gUIWeaponRightHand.label.text == MenuController.Instance.clearPrefab.label.text &&
                MenuController.Instance.gUIWeaponLeftHand.label.text == MenuController.Instance.gUIAllWeapon[3].label.text)
            {
                MenuController.Instance.gUIWeaponRightHand.label.text = MenuController.Instance.initialPrefab.label.text;
                MenuController.Instance.gUIWeaponRightHand.image.sprite = MenuController.Instance.initialPrefab.image.sprite;
                MenuController.Instance.gUIWeaponRightHand.prefab = MenuController.Instance.initialPrefab.prefab;
                MenuController.Instance.gUIWeaponRightHand.isBought = true;
                MenuController.Instance.gUIWeaponRightHand.isShield = false;
            }

            // The same rule with the hands reversed: a clear left beside gUIAllWeapon[3] in the
            // right gets the initialPrefab item.
            if (MenuController.Instance.gUIWeaponLeftHand.label.text == MenuController.Instance.clearPrefab.label.text &&
                MenuController.Instance.gUIWeaponRightHand.label.text == MenuController.Instance.gUIAllWeapon[3].label.text)
            {
                MenuController.Instance.gUIWeaponLeftHand.label.text = MenuController.Instance.initialPrefab.label.text;
                MenuController.Instance.gUIWeaponLeftHand.image.sprite = MenuController.Instance.initialPrefab.image.sprite;
                MenuController.Instance.gUIWeaponLeftHand.prefab = MenuController.Instance.initialPrefab.prefab;
                MenuController.Instance.gUIWeaponLeftHand.isBought = true;
                MenuController.Instance.gUIWeaponLeftHand.isShield = false;
            }
        }
        // Saves for item drops that hit no slot, including unbought items, and for every hand-slot
        // release.
        MenuController.Instance.SetPlayerPrefs();
        // For hand slots, drag_obj exists only if OnBeginDrag created a copy for this drag.
        if (drag_obj)
        {
            Destroy(drag_obj.gameObject);
        }
    }
    
    /// <summary>
    /// Attempts a purchase. It succeeds when currency is at least cost, so currency 50 and cost 50
    /// buys. The cost is passed to ChangeMoney as is. The bool tells the caller whether the item
    /// was bought, and no save happens here.
    /// </summary>
    public bool BuyThis()
    {
        if(MenuController.Instance.currency >= cost)
        {
            MenuController.Instance.ChangeMoney(cost);
            isBought = true;
            buy.gameObject.SetActive(false);
            return true;
        } else
        {
            return false;
        }
    }
    
    /// <summary>
    /// Unity calls this when the application gains or loses focus. Losing focus while a copy exists
    /// destroys that floating copy.
    /// </summary>
    public void OnApplicationFocus(bool focus)
    {
        
        if (drag_obj)
        {
            if (!focus)
            {
                Destroy(drag_obj.gameObject);
            }
        }
       
    }
}
