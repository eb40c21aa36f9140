/*
 * Scrolls this object upward as a credits roll and returns to the Main Menu scene after 60
 * seconds, or sooner while the Pause button is held.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SCR_Credits : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Credits());
        Invoke("MainMenu", 60);
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetButton("Pause"))
        {
            SceneManager.LoadScene("Main Menu");
        }
    }

    void MainMenu()
    {
        SceneManager.LoadScene("Main Menu");
    }

    IEnumerator Credits()
    {
        bool finished = false;

        while(!finished)
        {
            transform.Translate(0, 0.75f, 0);
            // A yield resumes at most once per frame, so the scroll is effectively 0.75 units per
            // frame and depends on frame rate.
            yield return new WaitForSecondsRealtime(0.001f);
        }
    }
}
