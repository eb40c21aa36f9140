/*
 * Loads a named scene or quits the running application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SCR_LevelManager : MonoBehaviour
{
    public void LoadLevelString(string level)
    {
        SceneManager.LoadScene(level);
    }

    public void Quit()
    {
        Application.Quit();
    }
}
