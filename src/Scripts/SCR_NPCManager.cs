/*
 * Spawns NPC instances at the spawner with a random material and assigns each one the next queue
 * slot, whose icon is filled with the NPC's weapon and repair needs and then shown.
 */
using UnityEngine;

public class SCR_NPCManager : MonoBehaviour
{
    public Transform spawner;
    public Transform[] points;
    public Transform exitPoint;

    public int nextPoint;

    public GameObject P_NPC;
    public GameObject I_NPC;

    public Material[] npcMats;

    SCR_NPC npcSCR;

    public SCR_Icon[] icons;

    // Start is called before the first frame update
    void Start()
    {
        nextPoint = 1;
    }

    public void Spawn()
    {
        nextPoint++;

        // nextPoint cycles from 2 to points.Length, so the icon index nextPoint-2 with four points
        // runs 0 to 2 and then wraps.
        if (nextPoint == points.Length + 1)
        {
            nextPoint = 2;
        }
        I_NPC = Instantiate(P_NPC, spawner.position, Quaternion.identity);
        npcSCR = I_NPC.GetComponent<SCR_NPC>();
        int npcMat = Random.Range(0, npcMats.Length);
        npcSCR.model.material = npcMats[npcMat];
        icons[nextPoint - 2].UpdateUI(npcSCR.weaponType, npcSCR.repairNeeded);
        icons[nextPoint - 2].gameObject.SetActive(true);
    }
}
