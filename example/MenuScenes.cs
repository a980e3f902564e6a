using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu (volume and brightness sliders, the black brightness overlay, Play and Quit) and
/// the intro cutscene: five frames played with clicks, hovers and a slider, then "Continue" to the Tribe.
/// </summary>
public static partial class Scenes
{
    static void MainMenuScene()
    {
        Transform canvas = Ui("Canvas", null).AddComponent<Canvas>().transform;
        MainMenu menu = canvas.gameObject.AddComponent<MainMenu>();
        menu.volumeSlider = Slider("Volume", canvas, 1f);
        menu.volumeSlider.onValueChanged.AddListener(menu.SetVolume);
        menu.brightnessSlider = Slider("Brightness", canvas, 1f);
        menu.brightnessSlider.onValueChanged.AddListener(menu.SetBrightness);
        Button("Play", canvas, menu.Play);
        Button("Quit", canvas, menu.Quit);
        // Drawn last, over the whole menu; brightness 1 makes it fully clear.
        menu.brightnessOverlay = Ui("Overlay", canvas).AddComponent<Image>();
        menu.brightnessOverlay.color = new Color(0f, 0f, 0f, 0f);
    }

    /// <summary>
    /// Frame 1: click the bush requiredBushClicks times. Frame 2: click the flower, then hover the
    /// burst items that its bloom throws out. Frame 3: drag the slider down to 0. Frame 4: click the
    /// moon, then the orb. Frame 5: click the button; then Continue loads the Tribe.
    /// </summary>
    static void CutsceneScene()
    {
        Canvas canvas = Ui("Canvas", null).AddComponent<Canvas>();
        CutsceneManager cut = canvas.gameObject.AddComponent<CutsceneManager>();
        cut.canvas = canvas;
        cut.frames = new GameObject[5];
        cut.frameFades = new CanvasGroup[cut.frames.Length];
        for (int i = 0; i < cut.frames.Length; i++)
        {
            cut.frames[i] = Ui("Frame" + (i + 1), canvas.transform);
            cut.frameFades[i] = cut.frames[i].AddComponent<CanvasGroup>();
        }
        Transform f1 = cut.frames[0].transform, f2 = cut.frames[1].transform;

        // Frame 1: the bush, whose clicks throw out leaves.
        cut.bushButton = Button("Bush", f1, cut.OnBushClick).gameObject;
        GameObject leaf = Engine.Prefab("Leaf", typeof(RectTransform), typeof(Image));
        leaf.GetComponent<Image>().color = Color.green;
        cut.leafPrefabs = new[] { leaf };
        cut.leafSpawnPoint = Ui("LeafSpawn", f1).transform;
        cut.leafAnimator = Ui("Leaves", f1).AddComponent<Animator>();

        // Frame 2: the flower; its bloom ends with the event that throws out the burst items.
        cut.flowerButton = Button("Flower", f2, cut.OnFlowerClick).gameObject;
        GameObject bloom = Ui("Bloom", f2);
        cut.flowerAnimator = bloom.AddComponent<Animator>();
        cut.flowerAnimator.AddClip("Play", 1f, "OnFlowerBloomFinished");
        bloom.AddComponent<FlowerEventHandler>();
        GameObject burst = Engine.Prefab("BurstItem", typeof(RectTransform), typeof(BurstItemLogic));
        Ui("Light", burst.transform).AddComponent<Image>().color = Color.yellow;
        cut.burstVariants = new[] { burst };
        cut.burstSpawnArea = Ui("BurstArea", f2).transform;
        cut.burstObjectCount = 5;

        // Frame 3: the slider the player drags down.
        cut.sceneSlider = Slider("SceneSlider", cut.frames[2].transform, 1f);

        // Frame 4: the moon, the orb, their slider and animations.
        Transform f4 = cut.frames[3].transform;
        cut.moonButton = Button("Moon", f4, cut.OnMoonClick);
        cut.orbButton = Button("Orb", f4, cut.OnOrbClick);
        cut.frame4Slider = Slider("Frame4Slider", f4);
        cut.animFrame4Controller = Ui("Frame4Anim", f4).AddComponent<Animator>();
        cut.animFrame4Controller.AddClip("Play1", 1f);
        cut.animFrame4Controller.AddClip("Play2", 1f);

        // Frame 5: the last button and animation.
        Transform f5 = cut.frames[4].transform;
        cut.Frame5_Button = Button("Frame5Button", f5, cut.OnCenterClick);
        cut.animFrame5Controller = Ui("Frame5Anim", f5).AddComponent<Animator>();
        cut.animFrame5Controller.AddClip("Play", 1f);

        cut.continueButton = Button("Continue", canvas.transform, cut.ContinueToScene);
    }
}
