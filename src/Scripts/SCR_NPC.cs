/*
 * Each NPC picks a random weapon type and repair need on Awake and spawns that weapon as a child
 * that carries the same repair need. Once the NPC is down to one child, its weapon counts as taken
 * and Timer starts raising a waiting bonus. Bringing back this NPC's own repaired weapon
 * reattaches it, freezes it, clears the player's held weapon and pays the weapon's reward minus
 * the bonus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SCR_NPC : MonoBehaviour
{
    SCR_GameManager gameManager;
    public bool hasWeapon;
    public bool isDone;

    public int repairNeeded;
    public int weaponType;
    public GameObject[] P_Weapons;
    GameObject I_Weapon;
    public Renderer model;

    int bonus;
    bool repairing;

    void Awake()
    {
        // Integer ranges exclude the upper bound, so both values fall between 0 and 2.
        weaponType = Random.Range(0, 3);
        repairNeeded = Random.Range(0, 3);
        gameManager = Camera.main.GetComponent<SCR_GameManager>();
        hasWeapon = true;
        isDone = false;
        I_Weapon = Instantiate(P_Weapons[weaponType], transform.position + new Vector3(0, 1, 1), Quaternion.identity, transform);
        I_Weapon.GetComponent<SCR_Weapon>().repairNeeded = repairNeeded;
    }

    private void FixedUpdate()
    {
        // More than one child means the spawned weapon is still attached.
        if (transform.childCount > 1)
        {
            hasWeapon = true;
        }
        else
        {
            hasWeapon = false;
            // repairing stays true after this point, so only one Timer is ever started.
            if (!repairing)
            {
                repairing = true;
                StartCoroutine(Timer());
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("PickUp"))
        {
            I_Weapon = other.gameObject;
            SCR_Weapon weaponSCR = I_Weapon.GetComponent<SCR_Weapon>();
            // Weapons belonging to other NPCs are ignored, as are unrepaired ones.
            if (weaponSCR.npc == this)
            {
                if (weaponSCR.bRepaired)
                {
                    repairing = true;
                    I_Weapon.transform.SetParent(transform);
                    I_Weapon.transform.position = transform.position + new Vector3(0, 1, -1);
                    GameObject.FindGameObjectWithTag("Player").GetComponent<SCR_Player>().weapon = null;
                    // The reward loses one unit for every six seconds the NPC has waited.
                    gameManager.IncreaseScore(weaponSCR.reward, bonus);
                    I_Weapon.GetComponent<Rigidbody>().isKinematic = true;
                    foreach (BoxCollider box in I_Weapon.GetComponentsInChildren<BoxCollider>())
                    {
                        box.enabled = false;
                    }
                    isDone = true;
                }
            }
        }
    }
    /// <summary>
    /// bonus rises by 1 every six real seconds and is capped at 10, so after 30 seconds it is 5 and
    /// it stops growing after 60.
    /// </summary>
    IEnumerator Timer()
    {
        while (repairing)
        {
            yield return new WaitForSecondsRealtime(6);
            bonus += 1;
            if (bonus > 10)
            {
                bonus = 10;
            }
        }
    }
}
