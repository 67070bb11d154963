using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
    Animator fade, mainAnim, gameAnim;

    Menu BuildMenu(bool useMenu)
    {
        var cam = new GameObject("FirstPersonCharacter") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        new GameObject("TrawlSteam").AddComponent<TrawlSteam>();
        Menu menu = new GameObject("Menu").AddComponent<Menu>();
        menu.d_useMenu = useMenu;
        menu.mainMenuObjects = new GameObject("MainMenuObjects");
        menu.mainMenuAnim = mainAnim = menu.mainMenuObjects.AddComponent<Animator>();
        menu.gameMenu = new GameObject("GameMenu");
        menu.gameMenuAnim = gameAnim = menu.gameMenu.AddComponent<Animator>();
        menu.fadeCanvas = new GameObject("FadeCanvas");
        menu.fadeCanvasAnim = fade = menu.fadeCanvas.AddComponent<Animator>();
        menu.gameIntroCanvas = new GameObject("GameIntroCanvas").AddComponent<Animator>();
        return menu;
    }

    static void Press(string key)
    {
        Input.SetKey(key, true);
        Host.Frame();
        Input.SetKey(key, false);
        Host.Frame();
    }

    [Fact]
    public void KeyPressInMainMenuFadesIntoTheGameAndUnlocksAchievementsOnce()
    {
        SteamManager.saveData.bHasWrote = true;
        Menu menu = BuildMenu(true);
        Host.Frame();
        Assert.True(Unlocked("ACH_WROTE"));
        Assert.False(Unlocked("ACH_FINISHED"));
        Assert.True(mainAnim.GetBool("MainMenuActive"));

        Steamworks.SteamUserStats.ResetAllStats(true);
        Input.SetKey("a", true);
        Host.Frame();
        Assert.Equal(Menu.MenuStates.FadeIn, menu.menuState);
        Host.Frame();
        Assert.Equal(Menu.MenuStates.Hold, menu.menuState);
        Assert.True(fade.GetBool("FadeCanvasTriggerToGame"));
        Assert.False(mainAnim.GetBool("MainMenuActive"));
        Assert.False(Unlocked("ACH_WROTE"));
    }

    [Fact]
    public void EscapeInMainMenuQuitsInsteadOfStarting()
    {
        Menu menu = BuildMenu(true);
        Host.Frame();
        Press("escape");
        Assert.Equal(Menu.MenuStates.MainMenu, menu.menuState);
        Assert.True(fade.GetBool("FadeCanvasTriggerQuitGame"));
        Assert.False(fade.GetBool("FadeCanvasTriggerToGame"));
    }

    [Fact]
    public void EscapeInGameOpensTheGameMenuWhereAKeyResumesAndEscapeFadesOut()
    {
        Menu menu = BuildMenu(false);
        Host.Frame();
        Assert.Equal(Menu.MenuStates.Game, menu.menuState);
        Assert.True(Camera.main.enabled);

        Press("escape");
        Assert.Equal(Menu.MenuStates.GameMenu, menu.menuState);
        Assert.True(gameAnim.GetBool("GameMenuActive"));
        Press("a");
        Assert.Equal(Menu.MenuStates.Game, menu.menuState);
        Assert.False(gameAnim.GetBool("GameMenuActive"));

        Press("escape");
        Press("escape");
        Assert.Equal(Menu.MenuStates.FadeOut, menu.menuState);
        Assert.True(fade.GetBool("FadeCanvasTriggerToMenu"));
    }
}
