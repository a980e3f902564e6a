using System;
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
