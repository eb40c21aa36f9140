/*
 * Runs a round: pressing Jump while the story panel shows hides it and starts GameTimer, which
 * enables the player, starts SpawnTimer and counts 300 real-time seconds on screen. SpawnTimer
 * keeps spawning NPCs through the NPC manager and records their movement components in activeNPCs,
 * whose order ReShuffle uses to renumber queue targets and icons. The IncreaseScore overloads add
 * money, refresh the score text and play the coin sound. When time runs out the player is stopped,
 * the final score is shown and every coroutine on this object is stopped.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class SCR_GameManager : MonoBehaviour
{
    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI timerText;
    public SCR_NPCManager NPCManager;
    public int moneyReward;
    public int timeBonus;
    public int money;
    public float gameTime;
    public GameObject gameOverScreen;
    public TextMeshProUGUI gameOverScore;
    public SCR_Player player;

    public List<SCR_NPCMovement> activeNPCs;
    public SCR_Icon[] icons;

    public float minSpawnTimer;
    public float maxSpawnTimer;

    public SCR_Counter [] counters;
    SCR_Counter activeCounter;
    SCR_Weapon activeWeapon;


    int activeModifier;

    public GameObject story;

    public AudioSource coin;

    // Start is called before the first frame update
    void Start()
    {
        scoreText.text = money + "";
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<SCR_Player>();
    }

    // Update is called once per frame
    void Update()
    {
        // The story check makes this start the timer only once, since the panel stays hidden
        // afterwards.
        if(Input.GetButtonDown("Jump") && story.activeSelf)
        {
            story.SetActive(false);
            StartCoroutine(GameTimer());
        }
    }

    public void IncreaseScore()
    {
        money += moneyReward;
        scoreText.text = money + "";
        coin.Play();
    }

    public void IncreaseScore(int inMoney)
    {
        money += inMoney;
        scoreText.text = money + "";
        coin.Play();
    }

    public void IncreaseScore(int inMoney, int bonus)
    {
        // A waiting bonus is a penalty: reward 50 with bonus 4 adds 46.
        money += (inMoney - bonus);
        scoreText.text = money + "";
        coin.Play();
    }

    public void ReShuffle(int oldPoint)
    {
        // Shifts every NPC from oldPoint-1 onward one point forward and redraws its icon; icons
        // needs at least as many entries as activeNPCs.
        for (int i = oldPoint-1; i < activeNPCs.Count; i++)
        {
            activeNPCs[i].targetPoint -= 1;
            icons[i].UpdateUI(activeNPCs[i].npc.weaponType, activeNPCs[i].npc.repairNeeded);
        }
        if (activeNPCs.Count > 0)
        {
            NPCManager.nextPoint = activeNPCs[activeNPCs.Count - 1].targetPoint + 1;
        }
        else
        {
            // Matches the manager's starting value, so the next Spawn uses point 2 and icon 0.
            NPCManager.nextPoint = 1;
        }
    }
    IEnumerator SpawnTimer()
    {
        // Float range, so min 5 and max 10 waits anywhere from 4 to 10 seconds.
        yield return new WaitForSeconds(Random.Range(minSpawnTimer-1, maxSpawnTimer));

        // Spawning is still allowed at three, so up to four NPCs can be active.
        if (activeNPCs.Count <= 3)
        {
            NPCManager.Spawn();
            activeNPCs.Add(NPCManager.I_NPC.GetComponent<SCR_NPCMovement>());
        }
        StartCoroutine(SpawnTimer());

        
    }

    IEnumerator GameTimer()
    {
        StartCoroutine(SpawnTimer());
        player.gameRunning = true;

        float time = 300;

        timerText.text = time + "";

        for (int i = 0; i < 300; i++)
        {
            yield return new WaitForSecondsRealtime(1);
            time -= 1;
            timerText.text = time + "";
        }
        player.gameRunning = false;
        gameOverScore.text = "Score: " + money;       
        gameOverScreen.SetActive(true);

        StopAllCoroutines();
    }
}
