/*
 * Runs a state machine over menuState each frame. MainMenu waits for a key and moves to FadeIn,
 * and FadeIn starts the fade and parks in Hold. In Game, Escape opens GameMenu; there, Escape
 * moves to FadeOut and any other key returns to Game. The branches are separate ifs, so a state
 * set without a return is handled later in the same frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu : MonoBehaviour 
{
	public enum MenuStates
	{
		MainMenu,
		FadeIn,
		Game,
		GameMenu,
		FadeOut,
		Hold,
        Anchor,
        Journal
	}

    public bool d_useMenu;
    public bool d_disableKeysAtStart;

	public MenuStates menuState;
	
	public GameObject mainMenuObjects;
	public Animator mainMenuAnim;
	
	public GameObject gameMenu;
	public Animator gameMenuAnim;
	
	public GameObject fadeCanvas;
	public Animator fadeCanvasAnim;
	
    public GameObject fadeCanvas2;
    public Animator fadeCanvas2Anim;

    public GameObject menuCamera;

    public Animator gameIntroCanvas;

    private GameObject FirstPersonCharacter;

    private Camera playerCamera;

	void Start () 
	{
		FirstPersonCharacter = GameObject.Find("FirstPersonCharacter");
        playerCamera = Camera.main;
        if(d_useMenu)
        {
		    menuState = MenuStates.MainMenu;
        }
        else
        {
            menuState = MenuStates.Game;
        }
	}
	

	void Update () 
	{
		if(menuState == MenuStates.MainMenu && d_disableKeysAtStart != true)
		{
			mainMenuObjects.SetActive(true);
			mainMenuAnim.SetBool("MainMenuActive", true);
			gameMenuAnim.SetBool("GameMenuActive", false);
            
            // The player camera is still on only in the first MainMenu frame, so
            // TrawlSteam.DoYourThings runs once per entry into the main menu.
            if(playerCamera.enabled == true) { FindObjectOfType<TrawlSteam>().DoYourThings(); }
			playerCamera.enabled = false;
			
			if(Input.GetKeyDown("escape"))
			{
				fadeCanvasAnim.SetTrigger("FadeCanvasTriggerQuitGame");
				return;
			}
			
			if(Input.anyKeyDown)
			{
				menuState = MenuStates.FadeIn;
				return;
			}
		}
		
		if(menuState == MenuStates.FadeIn)
		{
			mainMenuAnim.SetBool("MainMenuActive", false);
            fadeCanvasAnim.SetTrigger("FadeCanvasTriggerToGame");
            
			menuState = MenuStates.Hold;
		}
		
		if(menuState == MenuStates.Game)
		{
			mainMenuObjects.SetActive(false);
			mainMenuAnim.SetBool("MainMenuActive", false);
			gameMenuAnim.SetBool("GameMenuActive", false);

            gameIntroCanvas.SetTrigger("FadeCanvas");
            
            playerCamera.enabled = true;

			if(Input.GetKeyDown("escape"))
			{	
				menuState = MenuStates.GameMenu;
				return;
			}
		}
		
		if(menuState == MenuStates.GameMenu)
		{
			mainMenuObjects.SetActive(false);
			mainMenuAnim.SetBool("MainMenuActive", false);
			gameMenuAnim.SetBool("GameMenuActive", true);
            
             playerCamera.enabled = true;
			
			if(Input.GetKeyDown("escape"))
			{	
				menuState = MenuStates.FadeOut;
				return;
			}
			
			// Escape is checked first because anyKeyDown is also true for Escape; the return keeps
			// Escape from also resuming the game.
			if(Input.anyKeyDown)
			{
				menuState = MenuStates.Game;
				return;
			}
		}

        // The journal drives this state itself, so none of the Escape handling above runs while it
        // is open.
        if(menuState == MenuStates.Journal)
        {
        }

		if(menuState == MenuStates.FadeOut)
		{
			fadeCanvasAnim.SetTrigger("FadeCanvasTriggerToMenu");
		}
	}
}
