/*
 * The player's saved coins and high score, the gacha payment and the store car.
 */
using System.Linq;
using UnityEngine;
using TorvaRa;

public class PlayerManager : Singleton<PlayerManager>, IPurchaseListener
{
    const int gachaPrice = 100;
    const string storeCarItem = "flashy_fashionista_iap";

    ObservablePrefInt playerCoins;
    ObservablePrefInt highScore;

    public Observable<int> PlayerCoins { get { return playerCoins; } }
    public Observable<int> HighScore { get { return highScore; } }

    /// <summary>
    /// The car sold in the store, the one marked IAP; owning it doubles rewards.
    /// </summary>
    public CharacterObject FlashyFashionista { get { return CharacterManager.Instance.Characters.First(c => c.IAP); } }
    public bool HasDoubler { get { return FlashyFashionista.IsUnlocked; } }

    protected override void Initialize()
    {
        playerCoins = new ObservablePrefInt("Player_Coins", 0);
        highScore = new ObservablePrefInt("Player_HighScore", 0);

        MKIAPManager.RegisterListener(this);
    }

    protected override void Deinitialize()
    {
        MKIAPManager.UnregisterListener(this);
    }

    /// <summary>
    /// Listens from Start, after CharacterManager, so the high score includes its end-of-run
    /// bonus and is set before the post-game panel shows it.
    /// </summary>
    void Start()
    {
        Game.Instance.OnPlayerDie.AddListener(OnPlayerDie);
    }

    void OnPlayerDie()
    {
        highScore.Value = Mathf.Max(highScore.Value, Game.Instance.Score.Value);
    }

    public void AddCoins(int amount)
    {
        playerCoins.Value += amount;
    }

    public void PurchaseGacha()
    {
        playerCoins.Value -= gachaPrice;
    }

    void IPurchaseListener.OnPurchaseSuccess(string itemName)
    {
        if (itemName == storeCarItem && !FlashyFashionista.IsUnlocked)
        {
            FlashyFashionista.LevelUp();
        }
    }
}
