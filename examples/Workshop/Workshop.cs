// The host's part: builds the scenes that Unity's scene files would hold, runs frames, clicks and shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public static class Workshop
{
    /// <summary>
    /// Time.timeScale is static, and a paused scene leaves it at 0, so it is reset before loading.
    /// With loader set to Build, any later load, including one a script starts, is built by Build
    /// when PlayerLoop.Frame finds a pending name in SceneManager.next. The frame after LoadScene
    /// gives the new scripts their Awake and Start.
    /// </summary>
    public static void Open(string scene)
    {
        Time.timeScale = 1;
        SceneManager.loader = Build;
        SceneManager.LoadScene(scene);
        PlayerLoop.Frame();
    }

    public static void Run(float seconds)
    {
        // The frame count is seconds over frameTime, rounded with Math.Round's default
        // round-half-to-even rule. For example, 0.1 gives 5 frames, 290 gives 14500, and 0.01
        // gives round(0.5) = 0, so no frame runs.
        for (int i = 0; i < Math.Round(seconds / PlayerLoop.frameTime); i++)
        {
            PlayerLoop.Frame();
        }
    }

    public static void Press(string name)
    {
        // Frame clears Input.pressed at its end, so the name counts as pressed for this one frame
        // only.
        Input.pressed.Add(name);
        PlayerLoop.Frame();
    }

    // What a UI button, toggle, slider or dropdown does: calls the method of the object's scripts.
    public static void Click(string objectName, string method, string argument)
    {
        GameObject target = PlayerLoop.Find(objectName);
        // A null argument picks a method with no parameters, and any other argument picks a
        // one-parameter method.
        int count = argument == null ? 0 : 1;
        // Find searches every object, inactive ones too, so a hidden panel can still be clicked.
        // Scripts are tried in the order they were added, and the first one with a matching name
        // and parameter count wins. A missing object gives an empty array and the message below.
        foreach (MonoBehaviour script in target?.GetComponents<MonoBehaviour>() ?? new MonoBehaviour[0])
        {
            MethodInfo found = PlayerLoop.FindMethod(script.GetType(), method, count);
            if (found != null)
            {
                // The string is converted to the parameter's type, so "false" becomes a bool and
                // "-10" becomes a float.
                object[] arguments = count == 0 ? null : new[] { Convert.ChangeType(argument, found.GetParameters()[0].ParameterType) };
                // DoNotWrapExceptions lets an exception from the script reach the caller as itself
                // instead of inside a TargetInvocationException. The frame after the call lets its
                // effects run through Update and the end-of-frame steps.
                found.Invoke(script, BindingFlags.DoNotWrapExceptions, null, arguments, null);
                PlayerLoop.Frame();
                return;
            }
        }
        Console.WriteLine(target == null ? "No object " + objectName : "No method " + method + " on " + objectName);
    }

    public static void Show(string name)
    {
        GameObject target = PlayerLoop.Find(name);
        // Show("") lists every object with its own active flag and world position. A name lists
        // one object with its parent and the public instance fields of each component except its
        // transform. Properties are not listed.
        if (name == "")
        {
            foreach (GameObject shown in PlayerLoop.objects)
            {
                Console.WriteLine(shown.name + (shown.activeSelf ? " active " : " inactive ") + shown.transform.position);
            }
        }
        else if (target == null)
        {
            Console.WriteLine("No object " + name);
        }
        else
        {
            Console.WriteLine(target.name + (target.activeSelf ? " active" : " inactive") + " at " + target.transform.position + ", parent " + (target.transform.parent?.gameObject.name ?? "none"));
            foreach (Component component in target.GetComponents<Component>().Where(c => c != target.transform))
            {
                IEnumerable<string> fields = component.GetType().GetFields().Select(f => f.Name + " = " + Format(f.GetValue(component)));
                Console.WriteLine("  " + component.GetType().Name + ": " + string.Join(", ", fields));
            }
        }
    }

    /// <summary>
    /// Any enumerable except a string prints as a bracketed list of its items' ToString, such as
    /// [Look0, Look1, Look2, Repaired] for a weapon's models. Null prints as null.
    /// </summary>
    static string Format(object value) => value is IEnumerable list && value is not string ? "[" + string.Join(", ", list.Cast<object>()) + "]" : value?.ToString() ?? "null";

    static void Build(string scene)
    {
        // Every scene gets a Main Camera at (0, 12, -8) tagged MainCamera, which Camera.main looks
        // up by tag. Any scene name other than Game or Credits, "Main Menu" among them, builds the
        // menu with a LevelManager.
        Console.WriteLine("Scene: " + scene);
        GameObject camera = Make("Main Camera", 0, 12, -8);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        if (scene == "Game")
        {
            Game(camera);
        }
        else if (scene == "Credits")
        {
            Make("Credits").AddComponent<SCR_Credits>();
        }
        else
        {
            Make("LevelManager").AddComponent<SCR_LevelManager>();
            Menu("Menu", true);
        }
    }

    // Counters at z 0, the queue at z 6 facing them, the smith between.
    static void Game(GameObject camera)
    {
        GameObject player = Make("Player", 0, 0, 3);
        player.tag = "Player";
        player.AddComponent<Rigidbody>();
        // The smith's box is 1.5 x 4 x 2. Under the loop's overlap test, two boxes touch when, on
        // every axis, their centres are closer than half the sum of their sizes. Against a
        // counter's 3 x 4 x 3 box that means within 2.25 in x.
        player.AddComponent<BoxCollider>().size = new Vector3(1.5f, 4, 2);
        player.AddComponent<AudioSource>().name = "Footsteps";
        SCR_Player smith = player.AddComponent<SCR_Player>();
        smith.xInput = "Horizontal";
        smith.yInput = "Vertical";
        smith.pickupString = "Fire1";
        smith.speed = 5;
        smith.rSpeed = 10;
        // The holder is local to the player: 1 up and 0.6 ahead.
        smith.weaponHolder = Make("WeaponHolder", 0, 1, 0.6f, player.transform).transform;
        smith.anim = player.AddComponent<Animator>();
        smith.icons = Row("RepairIcon", 3, player.transform);
        // The pause menu starts inactive. Besides the SCR_Pause and options panel that Menu gives
        // it, it also carries a SCR_LevelManager.
        smith.pauseMenu = Menu("PauseMenu", false);
        smith.pauseMenu.AddComponent<SCR_LevelManager>();

        // The game manager sits on the camera, which also holds the coin sound.
        SCR_GameManager manager = camera.AddComponent<SCR_GameManager>();
        manager.scoreText = Make("Score").AddComponent<TextMeshProUGUI>();
        manager.timerText = Make("Timer").AddComponent<TextMeshProUGUI>();
        manager.moneyReward = 20;
        manager.timeBonus = 10;
        manager.story = Make("Story");
        manager.gameOverScreen = Make("GameOver", active: false);
        manager.gameOverScore = Make("GameOverScore", parent: manager.gameOverScreen.transform).AddComponent<TextMeshProUGUI>();
        manager.activeNPCs = new List<SCR_NPCMovement>();
        manager.minSpawnTimer = 2;
        manager.maxSpawnTimer = 4;
        manager.coin = camera.AddComponent<AudioSource>();
        manager.coin.name = "Coin";
        // There are four icons, as many as the queue places Place1 to Place4. Each one gets three
        // weapon and three repair children, all starting hidden.
        manager.icons = Enumerable.Range(0, 4).Select(i => Make("Icon" + i, active: false).AddComponent<SCR_Icon>()).ToArray();
        foreach (SCR_Icon icon in manager.icons)
        {
            icon.weapons = Row("Weapon", 3, icon.transform);
            icon.repairs = Row("Repair", 3, icon.transform);
        }

        GameObject spawner = Make("NPCManager", 12, 0, 10);
        spawner.tag = "Spawner";
        SCR_NPCManager npcManager = spawner.AddComponent<SCR_NPCManager>();
        manager.NPCManager = npcManager;
        npcManager.spawner = spawner.transform;
        // points[0] is the entrance at (9, 0, 10). points[1] to points[4] are the queue places
        // along z 6 at x 0, 3, 6 and 9, so a targetPoint of 1 is the front of the queue.
        npcManager.points = new[] { Make("Entrance", 9, 0, 10), Make("Place1", 0, 0, 6), Make("Place2", 3, 0, 6), Make("Place3", 6, 0, 6), Make("Place4", 9, 0, 6) }.Select(p => p.transform).ToArray();
        npcManager.exitPoint = Make("Exit", -10, 0, 10).transform;
        npcManager.npcMats = Enumerable.Range(0, 3).Select(i => new Material { name = "Customer" + i }).ToArray();
        npcManager.icons = manager.icons;

        // Prefabs sit under an inactive object, so they never run.
        Transform prefabs = Make("Prefabs", active: false).transform;
        string[] weaponNames = { "Sword", "Axe", "Hammer" };
        GameObject[] weapons = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            weapons[i] = Make(weaponNames[i], parent: prefabs);
            weapons[i].tag = "PickUp";
            weapons[i].AddComponent<BoxCollider>();
            weapons[i].AddComponent<Rigidbody>();
            SCR_Weapon weapon = weapons[i].AddComponent<SCR_Weapon>();
            weapon.weaponType = i;
            // Sword, Axe and Hammer take 3, 4 and 5 seconds and scale the reward by 1, 1.5 and 2.
            weapon.timeNeeded = 3 + i;
            weapon.modifier = 1 + i * 0.5f;
            // models holds four objects: Look0 to Look2 and, at index 3, an inactive Repaired.
            weapon.models = Row("Look", 3, weapons[i].transform).Append(Make("Repaired", parent: weapons[i].transform, active: false)).ToArray();
        }
        GameObject npc = Make("NPC", parent: prefabs);
        npc.AddComponent<BoxCollider>().size = new Vector3(1.5f, 4, 2);
        npc.AddComponent<NavMeshAgent>().speed = 5;
        GameObject model = Make("Model", parent: npc.transform);
        model.AddComponent<Animator>();
        SCR_NPC customer = npc.AddComponent<SCR_NPC>();
        customer.P_Weapons = weapons;
        // The Renderer sits on the NPC's Model child, so Instantiate remaps it to the copy's own
        // Model. P_Weapons points outside the NPC, so copies keep pointing at the weapon prefabs.
        customer.model = model.AddComponent<Renderer>();
        npc.AddComponent<SCR_NPCMovement>().rotSpeed = 5;
        npcManager.P_NPC = npc;

        manager.counters = new SCR_Counter[3];
        for (int i = 0; i < 3; i++)
        {
            // Counters 0, 1 and 2 stand at x -4, 0 and 4 on z 0. Each counter's type is its index,
            // and its Extra and Done markers share its x.
            GameObject table = Make("Counter" + i, -4 + 4 * i);
            table.AddComponent<BoxCollider>().size = new Vector3(3, 4, 3);
            SCR_Counter counter = manager.counters[i] = table.AddComponent<SCR_Counter>();
            counter.counterType = i;
            counter.rotSpeed = 20;
            counter.extra = Make("Extra" + i, -4 + 4 * i, 1, -1.5f, active: false);
            counter.done = Make("Done" + i, -4 + 4 * i, 3, active: false);
        }

        SCR_AnimatedTexture fire = Make("ForgeFire", 4, 1, -2).AddComponent<SCR_AnimatedTexture>();
        fire.textures = Enumerable.Range(0, 3).Select(i => new Texture { name = "Fire" + i }).ToArray();
        fire.animSpeed = 20;
        fire.material = new Material { name = "Fire" };
    }

    /// <summary>
    /// The Options panel starts hidden under the menu. Music and sfx are two groups on one
    /// AudioMixer, so both volumes land on the same mixer under their own parameter names.
    /// </summary>
    static GameObject Menu(string name, bool active)
    {
        GameObject menu = Make(name, active: active);
        GameObject panel = Make("Options", parent: menu.transform, active: false);
        SCR_Options options = panel.AddComponent<SCR_Options>();
        options.rDropdown = panel.AddComponent<TMP_Dropdown>();
        var mixer = new AudioMixer();
        options.music = new AudioMixerGroup { audioMixer = mixer };
        options.sfx = new AudioMixerGroup { audioMixer = mixer };
        menu.AddComponent<SCR_Pause>().options = panel;
        return menu;
    }

    /// <summary>
    /// Each child is inactive at local (0, 2, 0) and named with its index, e.g. Weapon0 to Weapon2.
    /// </summary>
    static GameObject[] Row(string name, int count, Transform parent) => Enumerable.Range(0, count).Select(i => Make(name + i, 0, 2, 0, parent, false)).ToArray();

    static GameObject Make(string name, float x = 0, float y = 0, float z = 0, Transform parent = null, bool active = true)
    {
        var made = new GameObject(name);
        // The parent is set before the position, so x, y and z are local to the parent. The
        // constructor has already added the object to PlayerLoop.objects, where Find and the
        // frames see it.
        made.transform.SetParent(parent);
        made.transform.localPosition = new Vector3(x, y, z);
        made.SetActive(active);
        return made;
    }
}
