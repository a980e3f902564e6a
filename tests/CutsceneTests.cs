/*
 * Plays the Cutscene scene through its five frames by clicking, hovering and sliding its UI
 * through Host, ending in the scene at build index 2. A second test checks that the Bush needs
 * every click and that a burst item hovered many times counts only once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

public class CutsceneTests
{
    /// <summary>
    /// A frame counts as shown only when its object is active and its fade group's alpha is above
    /// 0.
    /// </summary>
    static bool Shown(CutsceneManager cut, int frame) => cut.frames[frame].activeSelf && cut.frameFades[frame].alpha > 0f;

    static CutsceneManager Begin()
    {
        Host.Start("Cutscene");
        Host.Wait(1);
        CutsceneManager cut = CutsceneManager.Instance;
        Assert.True(Shown(cut, 0));
        Assert.False(cut.frames[1].activeSelf);
        return cut;
    }

    [Fact]
    public void CutscenePlaysThroughIntoTheTribe()
    {
        CutsceneManager cut = Begin();
        // Five clicks remove the Bush and bring in frame 1.
        for (int i = 0; i < 5; i++) Host.Click("Bush");
        Until(() => Shown(cut, 1));
        Assert.Empty(Host.FindAll("Bush"));

        Host.Click("Flower");
        Until(() => Host.FindAll("BurstItem(Clone)").Count == 5);
        Host.Wait(1);
        Host.Hover("BurstItem(Clone)");
        Until(() => Shown(cut, 2));

        // The test waits for the slider to become interactable before dragging it to 0.
        Until(() => cut.sceneSlider.interactable);
        Host.Slide("SceneSlider", 0f);
        Until(() => Shown(cut, 3));

        Host.Click("Moon");
        Until(() => cut.orbButton.gameObject.activeSelf && cut.orbButton.interactable);
        Host.Click("Orb");
        Until(() => Shown(cut, 4));

        Host.Click("Frame5Button");
        Until(() => cut.continueButton.gameObject.activeSelf);
        Host.Click("Continue");
        Host.Wait(1);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void BushNeedsEveryClickAndABurstItemCountsOnce()
    {
        CutsceneManager cut = Begin();
        // Four clicks are not enough: even 200 waits later, frame 1 has not appeared.
        for (int i = 0; i < 4; i++) Host.Click("Bush");
        Host.Wait(200);
        Assert.False(cut.frames[1].activeSelf);
        Host.Click("Bush");
        Until(() => Shown(cut, 1));

        Host.Click("Flower");
        Until(() => Host.FindAll("BurstItem(Clone)").Count == 5);
        Host.Wait(1);
        GameObject item = Host.Find("BurstItem(Clone)");
        // Five hovers on one item remove only that item. Four items remain and frame 2 never
        // appears, so the item counted once.
        for (int i = 0; i < 5; i++) Engine.Hover(item);
        Until(() => item == null);
        Host.Wait(60);
        Assert.False(cut.frames[2].activeSelf);
        Assert.Equal(4, Host.FindAll("BurstItem(Clone)").Count);
    }
}
