/*
 * Shows or hides the options object according to the given flag.
 */
using UnityEngine;

public class SCR_Pause : MonoBehaviour
{
    public GameObject options;

    public void ShowSettings(bool show)
    {
        options.SetActive(show);
    }
}
