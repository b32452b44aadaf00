/*
 * Keeps the coin total and levels reached in memory: Init loads coins from the "BurgersCollected"
 * pref, which GameController.SaveHiScore writes back at game over, and the other methods add,
 * subtract or read them, with nothing stopping coins going below zero.
 */
using UnityEngine;

public class GameDB : Singleton<GameDB> {

    //Members
    private int _currentCoins;
    private int currentCoins
    {
        get
        {
            return _currentCoins;
        }
        set
        {
            _currentCoins = value;
        }
    }

    /// <summary>
    /// Not loaded from prefs; it only counts up from its initial 0.
    /// </summary>
    private int levelsReached;

	//Methods
    void Start()
    {

    }

	void Update()
    {

    }

    public void Init()
    {
        currentCoins = PlayerPrefs.GetInt("BurgersCollected");
    }

    public void IncreaseCoins()
    {
        currentCoins ++;
    }

    public void IncreaseCoinsBy(int coins)
    {
        currentCoins += coins;
    }

    public void IncreaseLevelReached()
    {
        levelsReached ++;
    }

    public int GetLevelsReached()
    {
        return levelsReached;
    }

    public int GetCurrentCoins()
    {
        return currentCoins;
    }

    public void DecreaseCoinsBy(int price)
    {
        currentCoins -= price;
    }
}
