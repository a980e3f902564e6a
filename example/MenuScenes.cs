public static partial class Scenes
{
    static void MainMenuScene() { }
    static void CutsceneScene() { }
}
