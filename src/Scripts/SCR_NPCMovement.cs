/*
 * Moves an NPC with its NavMeshAgent. It goes first to the spawner manager's first point, then to
 * its own point in manager.points, and turns to face 180° yaw while it waits there. Once its
 * SCR_NPC reports isDone, it walks to the exit, leaves the game manager's active list, and
 * destroys itself and its first child. Update only maps agent movement to animation flags; all
 * destination changes happen in FixedUpdate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class SCR_NPCMovement : MonoBehaviour
{
    public SCR_NPC npc;
    NavMeshAgent agent;
    public Transform target;
    SCR_NPCManager manager;
    Transform player;
    SCR_GameManager gameManager;
    /// <summary>
    /// Index of this NPC's waiting spot, taken at Start as nextPoint minus one (nextPoint 3 gives
    /// 2), and passed to ReShuffle when it leaves.
    /// </summary>
    public int targetPoint;
    float step;
    public float rotSpeed;

    Animator anim;

    // Start is called before the first frame update
    void Start()
    {
        // step is the growing turn cap for the waiting rotation and is set back to zero only here.
        step = 0;
        gameManager = Camera.main.GetComponent<SCR_GameManager>();
        player = GameObject.FindGameObjectWithTag("Player").transform;
        npc = GetComponent<SCR_NPC>();
        agent = GetComponent<NavMeshAgent>();
        manager = GameObject.FindGameObjectWithTag("Spawner").GetComponent<SCR_NPCManager>();
        // The first leg always heads for points[0]; the assigned spot comes after arriving there.
        target = manager.points[0];
        targetPoint = manager.nextPoint - 1;
        agent.destination = target.position;
        anim = GetComponentInChildren<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // A path still left means carrying-walk; a finished path with a weapon means
        // carrying-idle; otherwise both flags are off.
        if (agent.remainingDistance > 0)
        {
            anim.SetBool("isCarryingIdle", false);
            anim.SetBool("isCarrying", true);
        }
        else if (agent.remainingDistance == 0 && npc.hasWeapon)
        {
            anim.SetBool("isCarryingIdle", true);
            anim.SetBool("isCarrying", false);
        }
        else
        {
            anim.SetBool("isCarryingIdle", false);
            anim.SetBool("isCarrying", false);
        }
    }

    private void FixedUpdate()
    {
        // Reassigned every physics step so the agent follows the target even if the target moves.
        agent.destination = target.position;

        // A zero remaining distance switches the target to the assigned point; once the NPC is
        // there, the same point keeps being reassigned.
        if (agent.remainingDistance == 0 && !npc.isDone)
        {
            target = manager.points[targetPoint];
            agent.destination = target.position;
        }
        
        if(npc.isDone)
        {
            // With no child, this falls back to the NPC's own transform, so the later Destroy hits
            // the NPC object itself.
            Transform weapon = this.transform;
            if (transform.childCount != 0)
            {
                weapon = transform.GetChild(0);
            }
            target = manager.exitPoint;
            agent.destination = target.position;

            // Both straight-line distance and path distance must agree, so a zero
            // remainingDistance alone is not taken as arrival; the agent can report zero while a
            // new path is still pending.
            if (Vector3.Distance(transform.position, agent.destination) <= 1  && agent.remainingDistance == 0)
            {
                agent.destination = target.position;

                // ReShuffle runs only when this NPC was actually found and removed.
                if (gameManager.activeNPCs.Remove(this))
                {
                    gameManager.ReShuffle(targetPoint);
                }

                Destroy(weapon.gameObject);
                Destroy(gameObject);
                
            }
        }
        else if(agent.remainingDistance == 0)
        {
            // step keeps growing while the NPC waits, so the turn toward 180° speeds up; with
            // rotSpeed 90 and a 0.02 step, each step adds 1.8 degrees to the cap.
            step += rotSpeed * Time.deltaTime;
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(0, 180, 0), step);
        }    
    }
}
