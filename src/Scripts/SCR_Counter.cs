/*
 * Runs a repair station that accepts a pickup only when the station is empty, the pickup is
 * unrepaired, and its repairNeeded equals this counter's counterType. Once accepted,
 * PlaceOnCounter takes the pickup from the player, freezes its physics, parents it here at a
 * per-type offset and starts its repair. FixedUpdate treats having any child as being occupied.
 * While occupied it spins the extra object and the weapon (type 0) or shows extra (type 1), and
 * shows done once the weapon reports repaired; when empty it resets those visuals.
 */
using UnityEngine;

public class SCR_Counter : MonoBehaviour
{
    SCR_GameManager gameManager;
    /// <summary>
    /// Chooses the placement offset and the per-step effect; 0, 1 and 2 have cases.
    /// </summary>
    public int counterType;
    /// <summary>
    /// Set when a weapon is accepted and set again every physics step from the child count, so
    /// taking the weapon off frees the counter.
    /// </summary>
    bool bWeapon;
    int repairNeeded;
    Transform weapon;
    SCR_Weapon weaponSCR;

    public float waitTime;

    public GameObject extra;
    public GameObject done;
    /// <summary>
    /// Running cap in degrees for the type 0 spin; it grows each step and returns to zero when the
    /// counter empties.
    /// </summary>
    float step;
    public float rotSpeed;

    SCR_Player player;
    // Start is called before the first frame update
    void Start()
    {
        // Needs a main camera carrying the game manager and a Player-tagged object to exist at
        // start.
        gameManager = Camera.main.GetComponent<SCR_GameManager>();
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<SCR_Player>();
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("PickUp"))
        {
            // A second pickup entering while occupied is ignored.
            if(!bWeapon)
            {
                weapon = other.transform;
                weaponSCR = weapon.GetComponent<SCR_Weapon>();
                repairNeeded = weaponSCR.repairNeeded;

                if(!weaponSCR.bRepaired)
                {
                    // For example, a weapon with repairNeeded 1 is accepted only by a counter
                    // whose counterType is 1.
                    if(repairNeeded == counterType)
                    {
                        bWeapon = true;
                        PlaceOnCounter();
                    }
                }
            }
        }
    }
    private void FixedUpdate()
    {
        // Goes by the child count rather than bWeapon, so anything parented to the counter counts
        // as occupying it.
        if(transform.childCount > 0)
        {
            bWeapon = true;
            switch(counterType)
            {
                case 0:
                    step += rotSpeed * Time.deltaTime;        
                    // The target is the current rotation plus 1 degree, so each step turns by at
                    // most min(step, 1) degrees; with rotSpeed 10 and a 0.02 step, step reaches 1
                    // after five steps and the spin then holds at 1 degree per step.
                    extra.transform.rotation = Quaternion.RotateTowards(extra.transform.rotation, extra.transform.rotation * Quaternion.Euler(0, 0, 1), step);
                    weapon.transform.rotation = Quaternion.RotateTowards(weapon.transform.rotation, weapon.transform.rotation * Quaternion.Euler(1, 0, 0), step);
                    break;
                case 1:
                    extra.SetActive(true);
                    break;
                case 2:
                    break;
            }

            if(weaponSCR.bRepaired)
            {
                done.SetActive(true);
            }
            else
            {
                done.SetActive(false);
            }
        }
        else
        {
            done.SetActive(false);
            bWeapon = false;
            switch(counterType)
            {
                case 0:
                    step = 0;                  
                    break;
                case 1:
                    extra.SetActive(false);
                    break;
            }
        }
    }

    void PlaceOnCounter()
    {
        print("Worked");
        // In SCR_Player a null weapon clears pickedUp and hides the icons on its next physics
        // step.
        gameManager.player.weapon = null;
        // The root and child box colliders are disabled and the body is made kinematic, so physics
        // and the player's triggers no longer move or pick up the weapon.
        weapon.GetComponent<BoxCollider>().enabled = false;
        foreach (BoxCollider box in weapon.GetComponentsInChildren<BoxCollider>())
        {
            box.enabled = false;
        }
        weapon.GetComponent<Rigidbody>().isKinematic = true;
        // Parenting comes before the local offsets so they are relative to the counter, and it
        // makes the child count in FixedUpdate see the weapon.
        weapon.SetParent(transform);
        switch(counterType)
        {
            case 0:
                weapon.localPosition = new Vector3(0, 1.2f, 0);
                weapon.localRotation = Quaternion.Euler(0, 90, 0);
                break;
            case 1:
                weapon.localPosition = new Vector3(0, 0, 0);
                weapon.localRotation = Quaternion.Euler(0, 0, 110);
                break;
            case 2:
                weapon.localPosition = new Vector3(0, 0.2f, 0);
                weapon.localRotation = Quaternion.Euler(0, 90, 0);
                break;
        }
        
        // Repair starts only after the weapon sits in its final position.
        weaponSCR.Repair();
    }
}
