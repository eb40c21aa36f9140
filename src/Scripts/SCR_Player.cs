/*
 * Controls the player. Update reads two named input axes, a pickup button and Escape for pause.
 * FixedUpdate turns the axes into a normalized rigidbody velocity and a facing, and drives
 * footsteps, walk and carry animation flags, and repair icons. Pickups are found through trigger
 * events: entering a PickUp trigger empty-handed stores it in weapon and marks it in range, and
 * PickUp then either parents it to the player or drops it. The weapon field serves for both the
 * nearby item and the carried item. Other code setting it to null resets pickedUp and hides the
 * icons on the next physics step.
 */
using UnityEngine;

public class SCR_Player : MonoBehaviour
{
    SCR_GameManager gameManager;

    Rigidbody rb;

    public string xInput;
    public string yInput;
    public string pickupString;
    public float speed;
    float xMovement;
    float yMovement;

    Vector3 movement;
    Quaternion faceDirection;
    public float rSpeed;

    bool pickUpRange;

    /// <summary>
    /// Changed by trigger events only while not carrying, so it stays on the held item during a
    /// carry.
    /// </summary>
    public GameObject weapon;
    SCR_Weapon weaponSCR;
    public Transform weaponHolder;
    public bool pickedUp;
    public Animator anim;

    public GameObject pauseMenu;
    bool paused;
    AudioSource footsteps;
    bool isWalking;

    /// <summary>
    /// Indexed by a weapon's repairNeeded, so there must be one entry for every repair type used.
    /// </summary>
    public GameObject [] icons;

    public bool gameRunning;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        gameManager = Camera.main.GetComponent<SCR_GameManager>();
        footsteps = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if(gameRunning)
        {
            xMovement = Input.GetAxisRaw(xInput);
            yMovement = Input.GetAxisRaw(yInput);

            if(Input.GetButtonDown(pickupString))
            {
                PickUp();
            }
            // Update keeps running when timeScale is 0, so the same key can resume the game.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (!paused)
                {
                    pauseMenu.SetActive(true);
                    paused = true;
                    Time.timeScale = 0;
                }
                else
                {
                    pauseMenu.SetActive(false);
                    paused = false;
                    Time.timeScale = 1;
                }
            }
        }
        else
        {
            // Zeroing the axes stops movement, because FixedUpdate builds velocity from these
            // fields.
            xMovement = 0;
            yMovement = 0;
        }
        
    }

    void FixedUpdate()
    {
        // Null means there is nothing near or held, whether it was never set or taken by a
        // counter.
        if (weapon == null)
        {
            pickedUp = false;
            pickUpRange = false;
            for (int i = 0; i < icons.Length; i++)
            {
                icons[i].SetActive(false);
            }
        }
        else
        {
            if (pickedUp)
            {
                if (!weaponSCR.bRepaired)
                {
                    // Only the needed icon, switched on in PickUp, is turned toward the camera.
                    icons[weaponSCR.repairNeeded].transform.LookAt(Camera.main.transform);
                }
            }
            else
            {
                for(int i = 0; i < icons.Length; i++)
                {
                    icons[i].SetActive(false);
                }
            }
        }

        if (xMovement != 0 || yMovement != 0)
        {
            movement = new Vector3(xMovement, 0, yMovement);

            // Starts the footstep clip once per walk; when it ends, isPlaying is false and the
            // flag clears, so the next step restarts the clip and it loops while the player moves.
            if(isWalking == false)
            {
                footsteps.Play();
                isWalking = true;
            }

            if(footsteps.isPlaying == false)
            {
                isWalking = false;
            }

            if (!pickedUp)
            {
                anim.SetBool("isWalking", true);
                anim.SetBool("isCarryingIdle", false);
                anim.SetBool("isCarrying", false);
            }
            else if (pickedUp)
            {
                anim.SetBool("isCarrying", true);
                anim.SetBool("isWalking", false);
                anim.SetBool("isCarryingIdle", false);
            }
            
        }
        else
        {
            movement = Vector3.zero;
            footsteps.Stop();

            if (!pickedUp)
            {
                anim.SetBool("isWalking", false);
                anim.SetBool("isCarryingIdle", false);
                anim.SetBool("isCarrying", false);
            }
            else if (pickedUp)
            {
                anim.SetBool("isCarryingIdle", true);
                anim.SetBool("isCarrying", false);
                anim.SetBool("isWalking", false);
            }
        }

        // Keeps diagonal input (1,0,1) at length 1 instead of about 1.41, so diagonal speed
        // matches straight speed.
        movement = movement.normalized;

        rb.velocity = movement * speed;

        if (movement != Vector3.zero)
        {
            faceDirection = Quaternion.LookRotation(movement);
            // Eases toward the move direction; with rSpeed 10 and a 0.02 step it closes 20% of the
            // remaining angle each step.
            transform.rotation = Quaternion.Slerp(transform.rotation, faceDirection, Time.deltaTime * rSpeed);
        }
    }

    void PickUp()
    {
        // Picks up when in range and empty-handed; otherwise, if already carrying, the button
        // drops the item.
        if (pickUpRange && !pickedUp)
        {
            // Parenting, a kinematic body and disabled box colliders make the item follow the
            // player without physics or further triggers.
            weapon.transform.SetParent(transform);
            weapon.GetComponent<Rigidbody>().isKinematic = true;
            weapon.transform.rotation = Quaternion.identity;
            foreach (BoxCollider box in weapon.GetComponentsInChildren<BoxCollider>())
            {
                box.enabled = false;
            }

            if (!weaponSCR.bRepaired)
            {
                icons[weaponSCR.repairNeeded].SetActive(true);
            }
            
            // The held spot is the holder's local position plus 0.2 up and 0.2 forward.
            weapon.transform.localPosition = weaponHolder.localPosition + new Vector3(0, 0.2f, 0.2f);
            pickedUp = true;
            pickUpRange = false;
        }
        else if (pickedUp)
        {
            // Dropping gives the item back its physics and colliders; pickUpRange stays false
            // until a new trigger entry.
            weapon.transform.SetParent(null);
            weapon.GetComponent<Rigidbody>().isKinematic = false;
            foreach (BoxCollider box in weapon.GetComponentsInChildren<BoxCollider>())
            {
                box.enabled = true;
            }
            pickedUp = false;
            pickUpRange = false;
        }
    }

    void OnTriggerEnter (Collider other)
    {
        if (other.CompareTag("PickUp"))
        {
            if (!pickedUp)
            {
                pickUpRange = true;
                weapon = other.gameObject;
                weaponSCR = weapon.GetComponent<SCR_Weapon>();
                print("PU");
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("PickUp"))
        {
            // Leaving only clears pickUpRange; weapon keeps its reference, so FixedUpdate still
            // treats it as non-null.
            if (!pickedUp)
            {
                pickUpRange = false;
                print("PD");
            }
        }
    }
}
