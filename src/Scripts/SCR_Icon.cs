/*
 * Shows one weapon marker and one repair marker by hiding them all and then enabling the two
 * indexed entries.
 */
using UnityEngine;

public class SCR_Icon : MonoBehaviour
{
    public GameObject[] weapons;
    public GameObject[] repairs;

    public void UpdateUI(int weapon, int repair)
    {
        // repairs must have at least as many entries as weapons.
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i].SetActive(false);
            repairs[i].SetActive(false);
        }

        weapons[weapon].SetActive(true);
        repairs[repair].SetActive(true);
    }
}
