using System;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>What the tests share: the Tribe started with its first frame run, and frames run until the game reaches a state.</summary>
static class Play
{
    public static Player_Manager Tribe()
    {
        Host.Start("Tribe");
        Host.Wait(1);
        return Player_Manager.instance;
    }

    /// <summary>The Tribe again after a visit to the Arena, each scene with its own copy of the player that the kept one replaces.</summary>
    public static Player_Manager BackFromArena()
    {
        Tribe();
        SceneManager.LoadScene("Arena");
        Host.Wait(1);
        SceneManager.LoadScene("Tribe");
        Host.Wait(2);
        return Player_Manager.instance;
    }

    /// <summary>Frames waited until the condition holds; fails past max.</summary>
    public static int Until(Func<bool> condition, int max = 300)
    {
        for (int i = 0; i < max; i++)
        {
            if (condition()) return i;
            Host.Wait(1);
        }
        Assert.True(condition(), "not reached in " + max + " frames");
        return max;
    }
}
