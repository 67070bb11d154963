/*
 * Steps Unity's quality level up or down based on the smoothed frame rate, but only while the menu
 * is in the Game state and the automator is enabled. A change needs the FPS to stay beyond its
 * limit for more than switchThreshold frames in a row, which smooths out brief spikes. Once the
 * number of decreases exceeds timesDecreasedCutoff, increases stop for good while decreases
 * continue. The rain particle budget follows the current level every frame, whether the automator
 * is enabled or not.
 */
using UnityEngine;

using UnityEngine.UI;

using UnityStandardAssets.Characters.FirstPerson;

using UnityEngine.SceneManagement;



public class QualityAutomator : MonoBehaviour 

{

    public int maxFrameRate;

    public int minFrameRate;

    private int maxQualityLevel;

    public int switchThreshold;

    private int upCounter;

    private int downCounter;

    private int timesIncreased;

    private int timesDecreased;

    public int timesDecreasedCutoff;

    public bool qualityLevelLocked;



    private float FPS;

    private int QualityLevel;



    private Text FPSText;

    private Text QualityLevelText;



    public bool enableQualityAutomator;



    [Header("Project Specific")]

    public ParticleSystem PFXHeavyRain;



    private Menu menu;



    // Use this for initialization

    void Start()

    {

        // GetUpperBound(0) is the highest index in the names array, that is, the top quality
        // level.
        maxQualityLevel = QualitySettings.names.GetUpperBound(0);

        menu=FindObjectOfType<Menu>();

        QualityLevel = QualitySettings.names.GetUpperBound(0);

    }



    // Update is called once per frame

    void Update()

    {

        // Example: a smoothDeltaTime of 0.02 seconds gives an FPS of 50.
        FPS = 1.0f / Time.smoothDeltaTime;

        QualityLevel = QualitySettings.GetQualityLevel();



        if (enableQualityAutomator && menu.menuState == Menu.MenuStates.Game)

        {

            if (timesDecreased > timesDecreasedCutoff)

            {

                qualityLevelLocked = true;

            }



            if (FPS > maxFrameRate && qualityLevelLocked == false)

            {

                upCounter += 1;

                // Example: with switchThreshold 30, the level rises on the 31st consecutive fast
                // frame, and the counter then starts over.
                if (upCounter > switchThreshold)

                {

                    if (QualityLevel < maxQualityLevel)

                    {



                        QualitySettings.IncreaseLevel();

                        QualityLevel = QualitySettings.GetQualityLevel();

                        upCounter = 0;

                        timesIncreased += 1;



                    }



                }

            }



            else

            {

                // Any frame that is not fast enough, or any frame while locked, resets the upward
                // streak.
                upCounter = 0;

            }



            if (FPS < minFrameRate)

            {

                downCounter += 1;

                if (downCounter > switchThreshold)

                {

                    // Stops at level 0, though the streak keeps counting.
                    if (QualityLevel > 0)

                    {

                        QualitySettings.DecreaseLevel();

                        QualityLevel = QualitySettings.GetQualityLevel();

                        downCounter = 0;

                        timesDecreased += 1;

                    }

                }

            }



            else

            {

                downCounter = 0;

            }

        }



        #region project specific

        //project specific

        //particle systems



        if (QualityLevel == 0)

        {

            // Levels 0 and 1 share the lowest setting, levels 4 and 5 the highest. Levels above 5
            // keep whatever was set last.
            PFXHeavyRain.maxParticles = 2000;

            PFXHeavyRain.emissionRate = 200;

        }



        if (QualityLevel == 1)

        {

            PFXHeavyRain.maxParticles = 2000;

            PFXHeavyRain.emissionRate = 200;

        }



        if (QualityLevel == 2)

        {

            PFXHeavyRain.maxParticles = 5000;

            PFXHeavyRain.emissionRate = 500;

        }



        if (QualityLevel == 3)

        {

            PFXHeavyRain.maxParticles = 7500;

            PFXHeavyRain.emissionRate = 750;

        }



        if (QualityLevel == 4)

        {

            PFXHeavyRain.maxParticles = 10000;

            PFXHeavyRain.emissionRate = 1000;

        }



        if (QualityLevel == 5)

        {

            PFXHeavyRain.maxParticles = 10000;

            PFXHeavyRain.emissionRate = 1000;

        }

        #endregion

    }

}
