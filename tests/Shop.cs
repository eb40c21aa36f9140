using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The smith's moves in the example's "Game" scene: counters at z 0 (x -4, 0, 4), the first place of the queue at (0, 0, 6).
static class Shop
{
    public static SCR_GameManager Manager => Camera.main.GetComponent<SCR_GameManager>();
    public static SCR_Player Smith => Get<SCR_Player>("Player");

    public static T Get<T>(string name) => PlayerLoop.Find(name).GetComponent<T>();

    public static void StartShift()
    {
        // Axes left over from an earlier test would otherwise keep the smith moving.
        Input.axes.Clear();
        Workshop.Open("Game");
        Workshop.Press("Jump");
    }

    public static void Walk(string axis, float value, float seconds)
    {
        Input.axes[axis] = value;
        Workshop.Run(seconds);
        // Resetting the axis and running 0.1 s lets the smith stop before the next step.
        Input.axes[axis] = 0;
        Workshop.Run(0.1f);
    }

    // Waits for the first customer to stand at its place, then takes its weapon.
    public static SCR_Weapon TakeWeapon()
    {
        Workshop.Run(10);
        Walk("Vertical", 1, 0.2f);
        SCR_Weapon weapon = Manager.activeNPCs[0].GetComponentInChildren<SCR_Weapon>();
        Workshop.Press("Fire1");
        return weapon;
    }

    public static void ToCounter(int type)
    {
        Walk("Vertical", -1, 0.56f);
        // repairNeeded 0, 1 or 2 gives axis -1, 0 or 1, so 0.8 s reaches the counter at x -4, 0 or
        // 4.
        Walk("Horizontal", type - 1, 0.8f);
    }

    // Serves the first customer, holding its weapon first: 4.6 to 8.4 s beside the hold.
    public static SCR_Weapon Serve(float hold)
    {
        SCR_Weapon weapon = TakeWeapon();
        Workshop.Run(hold);
        ToCounter(weapon.repairNeeded);
        Workshop.Press("Fire1");
        // The extra 0.2 s lets the work finish before the second press.
        Workshop.Run(weapon.timeNeeded + 0.2f);
        Workshop.Press("Fire1");
        // Reverses the counter walk: type 2 walks at -1 back to x 0.
        Walk("Horizontal", 1 - weapon.repairNeeded, 0.8f);
        Walk("Vertical", 1, 0.56f);
        Workshop.Press("Fire1");
        Workshop.Run(0.1f);
        return weapon;
    }
}
