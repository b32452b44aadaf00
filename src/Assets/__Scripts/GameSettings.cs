/*
 * Holds the game's tuning values and a picker for level indexes. Almost every value is a private
 * field with a fixed initializer behind a read-only property. Because these fields are private and
 * not marked for serialization, the Inspector does not override them, so they change only by
 * editing the source. Four public static fields hold run-wide ad flags and the death counter that
 * GameController reads and writes; being static, they survive scene reloads. Init fills the pool
 * of level indexes 0 to 19, and GetRandomIndex draws from it while holding back recent picks, so
 * no index repeats within six consecutive draws.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSettings : Singleton<GameSettings>
{
    /// <summary>
    /// Read by GameController.Init together with ifloadbanner; banner and interstitial setup runs
    /// only while both are false.
    /// </summary>
    public static bool if_removeads;
    /// <summary>
    /// Set true by GameController.Init once the banner and interstitial are set up, so that setup
    /// happens once per app run.
    /// </summary>
    public static bool ifloadbanner;
    /// <summary>
    /// Set true by GameController.Init after loadAds; the explicit false matches the default value
    /// of a static bool.
    /// </summary>
    public static bool if_haveloadads = false;
    /// <summary>
    /// Deaths since the last big ad; GameController.GameOver increments it and, when ads are
    /// enabled, resets it to 0 on each multiple of 5.
    /// </summary>
    public static int dead_count;
    //Level definitions
    private float _yPos_2_to_3 = 6.42f;
    private float _yPos_3_to_4 = 5.63f;
    private float _yPos_9_to_16 = 7.7f;
    private float _yPos_10_to_16 = 6.86f;
    private float _yPos_4_to_5 = 5.27f;
    private float _yPos_600_x_1024 = 7.42f;
    private float _yPos_480_x_800 = 7.23f;

    /// <summary>
    /// The same set of cases as the yPos group above, here for the yCharUI values.
    /// </summary>
    private float _yCharUI_2_to_3 = 6.68f;
    private float _yCharUI_3_to_4 = 5.62f;
    private float _yCharUI_9_to_16 = 8.34f;
    private float _yCharUI_10_to_16 = 7.24f;
    private float _yCharUI_4_to_5 = 5.25f;
    private float _yCharUI_480_x_800 = 6.67f;
    private float _yCharUI_600_x_1024 = 6.6f;

    private int _levelsOfType = 5;
    /// <summary>
    /// Exposed as interLevelGap; the field's spelling differs from the property, so search by the
    /// property name when tracing uses.
    /// </summary>
    private float _insterLevelGap = 3.35f;

    private float _cameraSpeedMin = 4.25f;
    private float _cameraSpeedMax = 16.25f;
    private float _parallaxMoveRatio = 0.5f;
    private float _mainBuildingMoveRatio = 0.75f;
    private float _nextLevelDelta = 8.5f;
    private float _horse_probability = 1.1f;
    private float _animationDeltaTimeMax = 0.5f;
    private float _blinkTime = 0.15f;
    /// <summary>
    /// Caps how many recent picks GetRandomIndex holds back; with 5, any six consecutive results
    /// are distinct.
    /// </summary>
    private int _uniqueCriteria = 5;

    //Character Definitions
    private float _runSpeed = 6.0f;
    private float _verticalSpeedLimit = 5.0f;
    private float _minJumpHeight = 1.932f;
    private float _maxJumpHeight = 4.0f;
    private float _deathDuration = 2.0f;
    private float _distanceToPlayer = 2.0f;
    private float _dogDelay = 0.25f;
    private float _dogImmortalityTime = 2.0f;
    private float _singleBlinkDuration = 0.1f;
    private float _fadeOutTime = 0.5f;
    private float _fadeSpeed = 0.5f;
    private float _lowestOpacity = 0.8f;

    //Building Back Definitions
    private float _zFront = 200f;
    private float _zBack = 400f;
    private float _decorationSwitchHeight = 2.6f;

    //Power-Up Definitions
    private float _invulnerabilitySpawnHeight = 1.5f;
    private float _invulnerabilitySpawnProbability = 0.1f;
    private int _nonShieldLevels_in_a_Row = 10;
    private float _minLevelInvulnerabilityToSpawn = 2f;
    private float _xMinPowerUpViewport = 0.2f;
    private float _xMaxPowerUpViewport = 0.8f;
    private float _shieldEffectDuration = 1f;
    private float _glowSpeed = 2f;
    private float _glowMinOpacity = 0.2f;
    private float _glowMaxOpacity = 0.7f;

    //Burger Definitions
    private float _burgerSpawnProbability = 0.3f;
    private float _burgerSpawnHeight = 1.5f;
    private float _minLevelBurgerToSpawn = 2f;
    /// <summary>
    /// A float set from an integer literal, so it holds 1.0f.
    /// </summary>
    private float _burgerScore = 1;
    private float _burgerEffectDuration = 1f;

    //Hazard Definitions
    private float _laserAmplifySpeed = 0.2f;
    private float _laserCooldownSpeed = 0.666666666f;
    private float _laserIdleTimeMin = 1f;
    private float _laserIdleTimeMax = 3f;
    private float _laserShootingDuration = 1.5f;

    //Enemy Definitions
    private float _enemySpawnProbability = 0.85f;
    private float _minLevelEnemy = 2f;
    private float _pizzanSpeedMin = 2.5f;
    private float _pizzanSpeedMax = 5f;

    //Universal Settings
    private int _emptyLevelsInARowLimit = 1;

    //List with Lvl Indexes
    private List<int> _availableIndexes = new List<int>();
    /// <summary>
    /// Recent picks in draw order, oldest first; the entry at position 0 is the one GetRandomIndex
    /// returns to the pool.
    /// </summary>
    private List<int> _restrictedIndexes = new List<int>();

    //Scale depended definitions
    private float _localHalfWidth = 4.6f;
    private float _localCharDistance = 3.62f;
    private float _yCoordByAspect_9_to_16 = 7.92f;
    private float _skinIncreaseRatio = 1.5f;

    //Scroller Definitions
    private float _scrollerMovementMultiplier = 0.75f;
    private float _scrollerInertia = 0.9f;
    private float _scrollerSpeed = 10f;

    //GameOverPanel
    private float _gameOverPanelTTL = 3.0f;

    //Purchase
    private float _dogPrice = 3.99f;
    private float _skin_special_Price = 2.99f;
    private float _noAdsPrice = 2.99f;
    
    //Accessor methods
    public float yPos_2_to_3
    {
        get
        {
            return _yPos_2_to_3;
        }
    }

    public float yPos_3_to_4
    {
        get
        {
            return _yPos_3_to_4;
        }
    }

    public float yPos_9_to_16
    {
        get
        {
            return _yPos_9_to_16;
        }
    }

    public float yPos_10_to_16
    {
        get
        {
            return _yPos_10_to_16;
        }
    }

    public float yPos_4_to_5
    {
        get
        {
            return _yPos_4_to_5;
        }
    }

    public float yPos_600_x_1024
    {
        get
        {
            return _yPos_600_x_1024;
        }
    }

    public float yPos_480_x_800
    {
        get
        {
            return _yPos_480_x_800;
        }
    }

    public float yCharUI_2_to_3
    {
        get
        {
            return _yCharUI_2_to_3;
        }
    }

    public float yCharUI_3_to_4
    {
        get
        {
            return _yCharUI_3_to_4;
        }
    }

    public float yCharUI_9_to_16
    {
        get
        {
            return _yCharUI_9_to_16;
        }
    }

    public float yCharUI_10_to_16
    {
        get
        {
            return _yCharUI_10_to_16;
        }
    }

    public float yCharUI_4_to_5
    {
        get
        {
            return _yCharUI_4_to_5;
        }
    }

    public float yCharUI_480_x_800
    {
        get
        {
            return _yCharUI_480_x_800;
        }
    }

    public float yCharUI_600_x_1024
    {
        get
        {
            return _yCharUI_600_x_1024;
        }
    }

    public int levelsOfType
    {
        get
        {
            return _levelsOfType;
        }
    }

    public float interLevelGap
    {
        get
        {
            return _insterLevelGap;
        }
    }

    public float cameraSpeedMin
    {
        get
        {
            return _cameraSpeedMin;
        }
    }

    public float cameraSpeedMax
    {
        get
        {
            return _cameraSpeedMax;
        }
    }

    public float parallaxMoveRatio
    {
        get
        {
            return _parallaxMoveRatio;
        }
    }

    public float mainBuildingMoveRatio
    {
        get
        {
            return _mainBuildingMoveRatio;
        }
    }

    public float nextLevelDelta
    {
        get
        {
            return _nextLevelDelta;
        }
    }

    public float horse_probability
    {
        get
        {
            return _horse_probability;
        }
    }

    public float animationDeltaTimeMax
    {
        get
        {
            return _animationDeltaTimeMax;
        }
    }

    public float blinkTime
    {
        get
        {
            return _blinkTime;
        }
    }

    public int uniqueCriteria
    {
        get
        {
            return _uniqueCriteria;
        }
    }

    public float runSpeed
    {
        get
        {
            return _runSpeed;
        }
    }

    public float verticalSpeedLimit
    {
        get
        {
            return _verticalSpeedLimit;
        }
    }

    public float minJumpHeight
    {
        get
        {
            return _minJumpHeight;
        }
    }

    public float maxJumpHeight
    {
        get
        {
            return _maxJumpHeight;
        }
    }

    public float deathDuration
    {
        get
        {
            return _deathDuration;
        }
    }

    public float distanceToPlayer
    {
        get
        {
            return _distanceToPlayer;
        }
    }

    public float dogDelay
    {
        get
        {
            return _dogDelay;
        }
    }

    public float dogImmortalityTime
    {
        get
        {
            return _dogImmortalityTime;
        }
    }

    public float singleBlinkDuration
    {
        get
        {
            return _singleBlinkDuration;
        }
    }

    public float fadeOutTime
    {
        get
        {
            return _fadeOutTime;
        }
    }

    public float fadeSpeed
    {
        get
        {
            return _fadeSpeed;
        }
    }

    public float lowestOpacity
    {
        get
        {
            return _lowestOpacity;
        }
    }

    public float zFront
    {
        get
        {
            return _zFront;
        }
    }

    public float zBack
    {
        get
        {
            return _zBack;
        }
    }

    public float decorationSwitchHeight
    {
        get
        {
            return _decorationSwitchHeight;
        }
    }

    public float invulnerabilitySpawnHeight
    {
        get
        {
            return _invulnerabilitySpawnHeight;
        }
    }

    public float invulnerabilitySpawnProbability
    {
        get
        {
            return _invulnerabilitySpawnProbability;
        }
    }

    public int nonShieldLevels_in_a_Row
    {
        get
        {
            return _nonShieldLevels_in_a_Row;
        }
    }

    public float minLevelInvulnerabilityToSpawn
    {
        get
        {
            return _minLevelInvulnerabilityToSpawn;
        }
    }

    public float xMinPowerUpViewport
    {
        get
        {
            return _xMinPowerUpViewport;
        }
    }

    public float xMaxPowerUpViewport
    {
        get
        {
            return _xMaxPowerUpViewport;
        }
    }

    public float shieldEffectDuration
    {
        get
        {
            return _shieldEffectDuration;
        }
    }

    public float glowSpeed
    {
        get
        {
            return _glowSpeed;
        }
    }

    public float glowMinOpacity
    {
        get
        {
            return _glowMinOpacity;
        }
    }

    public float glowMaxOpacity
    {
        get
        {
            return _glowMaxOpacity;
        }
    }

    public float burgerSpawnProbability
    {
        get
        {
            return _burgerSpawnProbability;
        }
    }

    public float burgerSpawnHeight
    {
        get
        {
            return _burgerSpawnHeight;
        }
    }

    public float minLevelBurgerToSpawn
    {
        get
        {
            return _minLevelBurgerToSpawn;
        }
    }

    public float burgerScore
    {
        get
        {
            return _burgerScore;
        }
    }

    public float burgerEffectDuration
    {
        get
        {
            return _burgerEffectDuration;
        }
    }

    public float laserAmplifySpeed
    {
        get
        {
            return _laserAmplifySpeed;
        }
    }

    public float laserCooldownSpeed
    {
        get
        {
            return _laserCooldownSpeed;
        }
    }

    public float laserIdleTimeMin
    {
        get
        {
            return _laserIdleTimeMin;
        }
    }

    public float laserIdleTimeMax
    {
        get
        {
            return _laserIdleTimeMax;
        }
    }

    public float laserShootingDuration
    {
        get
        {
            return _laserShootingDuration;
        }
    }

    public float enemySpawnProbability
    {
        get
        {
            return _enemySpawnProbability;
        }
    }

    public float minLevelEnemy
    {
        get
        {
            return _minLevelEnemy;
        }
    }

    public float pizzanSpeedMin
    {
        get
        {
            return _pizzanSpeedMin;
        }
    }

    public float pizzanSpeedMax
    {
        get
        {
            return _pizzanSpeedMax;
        }
    }

    public int emptyLevelsInARowLimit
    {
        get
        {
            return _emptyLevelsInARowLimit;
        }
    }

    /// <summary>
    /// Returns the live list, not a copy, so callers that add or remove items change the pool that
    /// GetRandomIndex uses.
    /// </summary>
    public List<int> availableIndexes
    {
        get
        {
            return _availableIndexes;
        }
    }

    /// <summary>
    /// Also returns the live list, so outside changes alter which indexes are held back.
    /// </summary>
    public List<int> restrictedIndexes
    {
        get
        {
            return _restrictedIndexes;
        }
        private set
        {
            _restrictedIndexes = value;
        }
    }

    public float localHalfWidth
    {
        get
        {
            return _localHalfWidth;
        }
    }

    public float localCharDistance
    {
        get
        {
            return _localCharDistance;
        }
    }

    public float yCoordByAspect_9_to_16
    {
        get
        {
            return _yCoordByAspect_9_to_16;
        }
    }

    public float skinIncreaseRatio
    {
        get
        {
            return _skinIncreaseRatio;
        }
    }

    public float scrollerMovementMultiplier
    {
        get
        {
            return _scrollerMovementMultiplier;
        }
    }

    /// <summary>
    /// Capitalized unlike the other properties; callers must use ScrollerInertia.
    /// </summary>
    public float ScrollerInertia
    {
        get
        {
            return _scrollerInertia;
        }
    }

    public float scrollerSpeed
    {
        get
        {
            return _scrollerSpeed;
        }
    }

    public float gameOverPanelTTL
    {
        get
        {
            return _gameOverPanelTTL;
        }
    }

    public float dogPrice
    {
        get
        {
            return _dogPrice;
        }
    }

    public float skin_special_Price
    {
        get
        {
            return _skin_special_Price;
        }
    }

    public float noAdsPrice
    {
        get
        {
            return _noAdsPrice;
        }
    }

    //Methods
    void Start()
    {

    }

    void Update()
    {

    }

    public void Init()
    {
        // Adds each of 0 to 19 that is in neither list, so a second Init (GameController.Init runs
        // again on PurchaseDog) keeps held-back picks out and adds no duplicates.
        for (int i = 0; i < 20; i++)
        {
            if (!_availableIndexes.Contains(i) && !_restrictedIndexes.Contains(i)) _availableIndexes.Add(i);
        }
    }

    public int GetRandomIndex()
    {
        // Unity's integer Random.Range excludes the upper bound, so every slot in the pool can be
        // chosen; with an empty pool, as before Init, the indexing throws.
        int randomIdx = availableIndexes[Random.Range(0, availableIndexes.Count)];
        availableIndexes.Remove(randomIdx);
        restrictedIndexes.Add(randomIdx);

        // The oldest pick goes back to the pool once six are held; for example, picks 4, 9, 1, 15,
        // 7, 12 leave 9, 1, 15, 7, 12 held back, and 4 can be drawn again from the next call.
        if (restrictedIndexes.Count > uniqueCriteria)
        {
            int indexToReturn = restrictedIndexes[0];
            restrictedIndexes.Remove(indexToReturn);
            availableIndexes.Add(indexToReturn);
        }

        // Between calls the pool holds at least 15 of the 20 indexes, as long as only this method
        // moves them.
        return randomIdx;
    }

}
