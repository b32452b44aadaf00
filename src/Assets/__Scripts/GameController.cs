/*
 * Drives one play session from scene load to game over and restart. Start calls Init, which runs
 * setup in a dependency order: ads (unless the no-ads purchase pref is 1), sound, vibration,
 * coins, the dog, GUI, camera, settings, levels and tiles. It then builds the player from the
 * saved skin and enters pre-game. StartPreGame hides pickups and active enemies, StartGame brings
 * them back and spawns a fresh player, GameOver counts deaths for ads and saves scores, and
 * Restart reloads the scene. Lasting state lives in PlayerPrefs and in GameSettings statics, which
 * outlive a scene reload.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameController : Singleton<GameController>
{
    public enum PHASE
    {
        preGame,
        game,
        gameEnded
    }

    //heyzap ID
    private const string HEYZAP_ID = "YOUR_HEYZAP_PUBLISHER_ID";

    //Static Members
    public static string tShirt_name;

    //Members
    private GameObject tutorialObject;
    /// <summary>
    /// Also used as the PlayerPrefs key that StartGame reads to decide whether the tutorial is
    /// shown.
    /// </summary>
    private string _tutorialStr = "TUTORIAL";
    private Player player;
    private Player dog;
    private CameraMove cameraMove;
    private PHASE _phase;
    /// <summary>
    /// Set from the "Dog" pref or by PurchaseDog; nothing here sets it back to false, so a rerun of
    /// Init keeps the dog alive.
    /// </summary>
    private bool _isDogPurchased;
    /// <summary>
    /// Filled by StartPreGame with the objects it deactivates, and emptied by StartGame after it
    /// reactivates them.
    /// </summary>
    private List<GameObject> turnedOffOnPregame = new List<GameObject>();
    /// <summary>
    /// Time scale saved by Pause(true); 0 means there is nothing to restore.
    /// </summary>
    private float storedTimeScale;
    private CheckBoxButton soundCheckBox;

    //Accessor Methods
    public string tutorialStr
    {
        get
        {
            return _tutorialStr;
        }
    }

    public PHASE phase
    {
        get
        {
            return _phase;
        }
        private set
        {
            _phase = value;
        }
    }

    public bool isDogPurchased
    {
        get
        {
            return _isDogPurchased;
        }
        private set
        {
            _isDogPurchased = value;
        }
    }

    /// <summary>
    /// Backed by the "Player" pref (default 0); the id as a string is the child name looked up
    /// under /PlayerSkins, so skin 3 loads the child named "3".
    /// </summary>
    public int selectedSkin
    {
        get
        {
            return PlayerPrefs.GetInt("Player", 0);
        }
        private set
        {
            PlayerPrefs.SetInt("Player", value);
        }
    }

    public void Init()
    {

        GameController.tShirt_name = "T-Shirt_Android";
        // FindChild also finds inactive children, so the tutorial panel is found while it is
        // hidden.
        tutorialObject = GameObject.Find("/Canvas").transform.FindChild("Tutorial").gameObject;

        // Ad setup is skipped entirely when the pref named by Store.Instance.iapNoAdsForever is 1.
        if(PlayerPrefs.GetInt(Store.Instance.iapNoAdsForever) != 1)
        {
            // These GameSettings flags are static, so a Restart reload or a PurchaseDog rerun of
            // Init does not load ads or set up the banner a second time in the same app run.
            if (!GameSettings.if_haveloadads)
            {
                utils.Ads.AdManager.getInstance().loadAds(HEYZAP_ID);
                GameSettings.if_haveloadads = true;
            }
            if (!GameSettings.if_removeads && !GameSettings.ifloadbanner)
            {
                utils.Ads.AdManager.getInstance().initBannerAndInterstitial(0);
                GameSettings.ifloadbanner = true;
            }
        }

        //Sound settings
        InitSound();

        //Vibro
        VibroController.Init();

        //init GameDB
        GameDB.Instance.Init();

        //buy dog or not
        if(PlayerPrefs.GetInt("Dog") == 1 || isDogPurchased)
        {
            isDogPurchased = true;
            // The dog is fetched in both branches because PlayerController.Init later receives it,
            // either alive or dead.
            GameObject dogObj = GameObject.Find("/Dog");
            dog = dogObj.GetComponent<Player>();
            dog.SetAlive();
        }
        else
        {
            GameObject dogObj = GameObject.Find("/Dog");
            dog = dogObj.GetComponent<Player>();
            dog.SetDead();
        }

        //init GUIController
        GUIController.Instance.Init();

        //ui related actions
        GUIController.Instance.ShowHiScore();
        GUIController.Instance.ShowCollectedBurgers();

        //Camera init
        cameraMove = Camera.main.GetComponent<CameraMove>();
        // Must run before InitTiles, which reads cameraMove.mainBuildingTiles; cameraMove is null
        // until the line above.
        cameraMove.Init();

        //init gamesettings
        GameSettings.Instance.Init();

        //init LevelManager
        LevelManager.Instance.Init();
        // Runs after LevelManager.Init, and InitPlayerController below also places the player at
        // LevelManager's lowest level.
        InitTiles();

        //init controller
        InitPlayerController();
        cameraMove.SetPlayer(PlayerController.Instance.player);

        //init Integrator
        Integrator.Instance.Init();

        //init Store
        Store.Instance.Init();

        // Comes last because it walks LevelManager.levels, which must be initialized above.
        StartPreGame();
    }

    void Start()
    {
        Init();
    }

    void Update()
    {

    }

    //Methods
    private void InitSound()
    {
        SoundController.Init();
        // The path embeds tShirt_name, so Init must assign it before calling this.
        soundCheckBox = GameObject.Find("/Canvas").transform.FindChild("SettingsPanel/" + GameController.tShirt_name + "/CheckBox_sfx/checkbox").GetComponent<CheckBoxButton>();

        int sfx_off= 0;

        sfx_off = PlayerPrefs.GetInt("SFXOFF");

        // Any stored value but 1, including the default 0 when the key is missing, counts as sound
        // on: the checkbox is ticked and game music starts.
        if(sfx_off != 1)
        {
            soundCheckBox.box_empty.SetActive(false);
            soundCheckBox.box_checked.SetActive(true);
            SoundController.PlayGameMusic();
        }
        else
        {
            soundCheckBox.box_empty.SetActive(true);
            soundCheckBox.box_checked.SetActive(false);
            SoundController.StopGameMusic();
        }
    }

    private void InitTiles()
    {
        for (int i = 0; i < cameraMove.mainBuildingTiles.Count; i++)
        {
            // Every tile in the list must carry a MidBuildingTileController, or GetComponent
            // returns null and the Init call throws.
            cameraMove.mainBuildingTiles[i].GetComponent<MidBuildingTileController>().Init();
        }
    }

    private void SetSkinsUnlocked()
    {
        // Ids are stored joined by '|'; for example "0|3|7" unlocks the skins whose id is 0, 3 or
        // 7.
        string unlockedSkins = PlayerPrefs.GetString("Unlocked");
        if (unlockedSkins.Length > 0)
        {
            List<Player_UI> skins = new List<Player_UI>();
            Transform skinsParent = GameObject.Find("/CharSelect_UI").transform.FindChild("skins");

            // Collects each distinct Player_UI on the direct children; children without one are
            // skipped.
            for (int i = 0; i < skinsParent.childCount; i++)
            {
                Player_UI skin = skinsParent.GetChild(i).GetComponent<Player_UI>();
                if(skin != null && !skins.Contains(skin))
                {
                    skins.Add(skin);
                }
            }

            string[] buffer = unlockedSkins.Split('|');

            for(int i = 0; i < buffer.Length; i++)
            {
                for(int j = 0; j < skins.Count; j++)
                {
                    // int.Parse throws on any piece that is not an integer, such as the empty
                    // piece in "0||3".
                    if(skins[j].id == int.Parse(buffer[i]))
                    {
                        skins[j].Unlock();
                    }
                }
            }
        }
        else if(unlockedSkins.Length == 0)
        {
            // When nothing is stored yet, the list is seeded with id 0, and no skin object is
            // touched on this pass.
            PlayerPrefs.SetString("Unlocked", "0");
        }
    }

    private void InitPlayerController()
    {
        Debug.Log("GC::InitPlayerController");
        if (player != null)
        {
            // Removes the clone from an earlier call, so StartGame and a rerun of Init leave one
            // player.
            Destroy(player.gameObject);
        }

        SetSkinsUnlocked();

        //Set Correct Player via Playerprefs
        player = Instantiate(GameObject.Find("/PlayerSkins").transform.FindChild(selectedSkin.ToString()).gameObject).GetComponent<Player>();

        //per skin init
        if (selectedSkin == 10)
        {
            // Skin 10 starts with its shield on.
            player.SetShield(true);
        }

        //set correct position
        Vector3 playerStartPos = LevelManager.Instance.GetLowestLevelPosition();
        // x and y come from the lowest level and z from the template skin, so depth matches the
        // template.
        float zPos = GameObject.Find("/PlayerSkins").transform.FindChild(selectedSkin.ToString()).position.z;
        player.transform.position = new Vector3(playerStartPos.x, playerStartPos.y, zPos);

        //Enable character and set name
        player.gameObject.SetActive(true);
        // Replaces the "(Clone)" suffix Instantiate adds with a fixed name.
        player.gameObject.name = "Player";
        player.transform.SetParent(null);

        // dog must already be assigned, which Init does before this runs.
        PlayerController.Instance.Init(player, dog);
    }

    public void SetSelectedSkin(int id)
    {
        selectedSkin = id;
    }

    public void StartPreGame()
    {
        phase = PHASE.preGame;

        SoundController.PlayMenuTheme();
        SoundController.StopGameMusic();

        //Deactivate powerups/burger/enemy not on pregame stage
        List<Level> levels = LevelManager.Instance.levels;

        for (int i = 0; i < levels.Count; i++)
        {
            Transform burger = levels[i].transform.FindChild("burger(Clone)");
            Transform invulnerability = levels[i].transform.FindChild("Invulnerability(Clone)");

            if (burger != null)
            {
                turnedOffOnPregame.Add(burger.gameObject);
            }
            if (invulnerability != null)
            {
                turnedOffOnPregame.Add(invulnerability.gameObject);
            }

            // Each level must have an "EnemyController" child, otherwise FindChild returns null
            // and childCount throws.
            Transform enemyController = levels[i].transform.FindChild("EnemyController");

            for (int j = 0; j < enemyController.childCount; j++)
            {
                // Only enemies active right now are recorded, so enemies that were already off
                // stay off when StartGame reactivates the list.
                if (enemyController.GetChild(j).gameObject.activeSelf)
                {
                    turnedOffOnPregame.Add(enemyController.GetChild(j).gameObject);
                }
            }
        }

        for (int i = 0; i < turnedOffOnPregame.Count; i++)
        {
            turnedOffOnPregame[i].SetActive(false);
        }
    }

    public void Pause(bool pause)
    {
        if (pause)
        {
            storedTimeScale = Time.timeScale;
            Time.timeScale = 0.0f;
        }
        else
        {
            // Restores only when a scale was saved; unpausing without an earlier pause leaves
            // Time.timeScale unchanged, and zeroing storedTimeScale makes a repeated unpause do
            // nothing.
            if(storedTimeScale != 0.0f)
            {
                Time.timeScale = storedTimeScale;
                storedTimeScale = 0.0f;
            }
        }
    }

    public void StartGame()
    {
        SoundController.StopMenuTheme();
        SoundController.PlayGameMusic();

        for (int i = 0; i < turnedOffOnPregame.Count; i++)
        {
            turnedOffOnPregame[i].SetActive(true);
        }

        // Cleared so a later StartPreGame starts from an empty list.
        turnedOffOnPregame.Clear();

        GUIController.Instance.HideMainMenu();

        // Builds a new player, so a skin chosen in the menu since Init takes effect, and the
        // camera then follows that new instance.
        InitPlayerController();
        cameraMove.SetPlayer(player);

        //Tutorial
        int showTutorial = PlayerPrefs.GetInt(tutorialStr, -1);
        // A stored 1 starts play at once; a missing key (-1) shows the tutorial and leaves the
        // phase at preGame; any other value does neither.
        if(showTutorial == 1)
        {
            phase = PHASE.game;
            SoundController.PlayGreetingSound(player);
            GameController.Instance.Pause(false);
        }
        else if(showTutorial == -1)
        {
            tutorialObject.SetActive(true);
        }
    }

    public void GameOver()
    {
        GameSettings.dead_count++;
        if(PlayerPrefs.GetInt(Store.Instance.iapNoAdsForever) != 1)
        {
            // Starting from 0, deaths 1 to 4 show nothing; on the fifth the big ad shows and the
            // counter resets to 0, so the check below also calls addBigAd. The counter is static
            // and carries across Restart.
            if(GameSettings.dead_count % 5 == 0)
            {
                utils.Ads.AdManager.getInstance().showBigAd();
                GameSettings.dead_count = 0;
            }

            if(GameSettings.dead_count == 0)
            {
                utils.Ads.AdManager.getInstance().addBigAd();
            }
        }

        SoundController.StopGameMusic();
        SoundController.PlayGameOverSound();

        // Coins are written here so that GameDB.Init can load them after Restart.
        SaveHiScore();

        GUIController.Instance.GetGameOverPanel().SetActive(true);
        GUIController.Instance.GetInGameUI().SetActive(false);
        GUIController.Instance.GetLevelReachedUI().SetActive(false);
    }

    public void Restart()
    {
        string curSceneName = SceneManager.GetActiveScene().name;
        // Reloading rebuilds the scene and reaches Init again through Start; static fields and
        // PlayerPrefs carry over.
        SceneManager.LoadScene(curSceneName);
    }

    private void SaveHiScore()
    {
        int curScore = GameDB.Instance.GetLevelsReached();
        int hiScore = PlayerPrefs.GetInt("HiScore");

        // The high score only ever rises, while the burger total is written every time.
        if(curScore > hiScore)
        {
            PlayerPrefs.SetInt("HiScore", curScore);
        }

        int burgersCollected = GameDB.Instance.GetCurrentCoins();
        PlayerPrefs.SetInt("BurgersCollected", burgersCollected);

        Integrator.Instance.SubmitLevelReached();
    }

    public int GetHiScore()
    {
        return PlayerPrefs.GetInt("HiScore");
    }

    public void PurchaseDog()
    {
        isDogPurchased = true;
        PlayerPrefs.SetInt("Dog", 1);
        // Reruns the whole setup so the dog comes alive; InitPlayerController destroys the old
        // player, StartPreGame runs again, and the static ad flags keep ads from reloading.
        Init();
    }

}
