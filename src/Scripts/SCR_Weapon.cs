/*
 * A weapon finds its owning NPC, computes its reward and shows the damage model matching its
 * repair need. Repair scales the reward and, after timeNeeded seconds, re-enables its colliders,
 * marks it repaired for the NPC's delivery check and switches to the final model.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SCR_Weapon : MonoBehaviour
{
    SCR_GameManager gameManager;
    public SCR_NPC npc;
    public int weaponType;
    public int repairNeeded;
    public bool bRepaired;
    public float modifier;
    public int reward;
    public int timeNeeded;

    Transform player;
    public GameObject[] models;
    // Start is called before the first frame update
    void Start()
    {
        npc = GetComponentInParent<SCR_NPC>();
        gameManager = Camera.main.GetComponent<SCR_GameManager>();
        reward = gameManager.moneyReward + gameManager.timeBonus;
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // Start runs after the NPC's Awake has already set repairNeeded, so the model that matches
        // it is the one shown.
        models[repairNeeded].SetActive(true);
    }

    public void Repair()
    {
        // Truncates toward zero: a reward of 60 with modifier 1.5 becomes 90, and with modifier
        // 0.75 it becomes 45.
        reward = (int)(reward * modifier);
        StartCoroutine(Repairing());
    }

    public IEnumerator Repairing()
    {
        yield return new WaitForSeconds(timeNeeded);

        print("done");
        foreach (BoxCollider box in GetComponentsInChildren<BoxCollider>())
        {
            box.enabled = true;
        }
        bRepaired = true;
        models[repairNeeded].SetActive(false);
        // The last entry in models is the repaired model.
        models[models.Length-1].SetActive(true);
    }

    void OnTriggerStay(Collider other)
    {
        // Applies only while the weapon is not parented to its owner NPC.
        if(other.CompareTag("Wall") && transform.parent != npc.transform)
        {
            if(transform.CompareTag("Counter"))
            {
                transform.position = player.position + new Vector3(0, 1.5f, 0);
            }
        }
    }
}
