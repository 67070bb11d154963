/*
 * Checks the menu state machine from the main menu and from inside the game. A new BoatScene
 * without Play starts at the main menu with the game camera off. Each step taps a key and then
 * reads the Menu state and the animator flags it set.
 */
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
    [Fact]
    public void KeyPressInMainMenuFadesIntoTheGame()
    {
        var s = new BoatScene();
        Menu menu = s.menu;
        Host.Frame();
        Assert.True(menu.mainMenuAnim.GetBool("MainMenuActive"));
        Assert.False(s.cameraObject.GetComponent<Camera>().enabled);

        Input.SetKey("a", true);
        Host.Frame();
        // Any key starts FadeIn, and the state becomes Hold on the next frame, with the fade
        // trigger set and the main menu animation turned off.
        Assert.Equal(Menu.MenuStates.FadeIn, menu.menuState);
        Host.Frame();
        Assert.Equal(Menu.MenuStates.Hold, menu.menuState);
        Assert.True(menu.fadeCanvasAnim.GetBool("FadeCanvasTriggerToGame"));
        Assert.False(menu.mainMenuAnim.GetBool("MainMenuActive"));
    }

    [Fact]
    public void EscapeInMainMenuQuitsInsteadOfStarting()
    {
        Menu menu = new BoatScene().menu;
        Host.Frame();
        BoatScene.Tap("escape");
        // Escape at the main menu sets the quit trigger and leaves the state as MainMenu instead
        // of starting the game.
        Assert.Equal(Menu.MenuStates.MainMenu, menu.menuState);
        Assert.True(menu.fadeCanvasAnim.GetBool("FadeCanvasTriggerQuitGame"));
        Assert.False(menu.fadeCanvasAnim.GetBool("FadeCanvasTriggerToGame"));
    }

    [Fact]
    public void EscapeInGameOpensTheGameMenuWhereAKeyResumesAndEscapeFadesOut()
    {
        BoatScene s = Play();
        Menu menu = s.menu;
        Assert.True(s.cameraObject.GetComponent<Camera>().enabled);

        BoatScene.Tap("escape");
        Assert.Equal(Menu.MenuStates.GameMenu, menu.menuState);
        Assert.True(menu.gameMenuAnim.GetBool("GameMenuActive"));
        BoatScene.Tap("a");
        Assert.Equal(Menu.MenuStates.Game, menu.menuState);
        Assert.False(menu.gameMenuAnim.GetBool("GameMenuActive"));

        BoatScene.Tap("escape");
        // The first Escape opens the game menu, and a second Escape from there fades out to the
        // main menu.
        BoatScene.Tap("escape");
        Assert.Equal(Menu.MenuStates.FadeOut, menu.menuState);
        Assert.True(menu.fadeCanvasAnim.GetBool("FadeCanvasTriggerToMenu"));
    }
}
