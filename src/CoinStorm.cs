/*
 * Animates a burst of pooled coins flying between two UI rects inside one DOTween sequence. Both
 * rect positions are converted from world space through the UI camera into this object's local
 * rect space. Coins start 0.1 s apart, grow in 0.05 s, travel for 0.3 s, then shrink and despawn
 * on arrival. The optional callback is attached to the completion of the whole sequence.
 */
using DG.Tweening;
using TorvaRa;
using UnityEngine;

public class CoinStorm : Singleton<CoinStorm>
{
    [SerializeField] private Poolable coinPoolable;
    [SerializeField] private Poolable coinPurplePoolable;

    [SerializeField] private string[] coinStormSounds;
    private static int coinStormIndex = 0;

    private const float timeBetweenCoins = 0.1f;
    private const float showHideTime = 0.05f;
    private const float travelTime = 0.3f;
    private const int coinDivisor = 3;
    private const int maxCoins = 10;

    public void RunCoinStorm(int coinsToGive, RectTransform startPos, RectTransform endPos, TweenCallback completeDelegate = null, bool giveBonusReward = true)
    {
        // Example: 25 gives 25 / 3 = 8 coins, 40 gives 13, which is capped to 10, and anything
        // under 3 gives none.
        coinsToGive = Mathf.Min(coinsToGive / coinDivisor, maxCoins);

        Camera uiCamera = PanelManager.Instance.UICamera;

        Vector2 startLocal;
        Vector2 startScreenPoint = RectTransformUtility.WorldToScreenPoint(uiCamera, startPos.position);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), startScreenPoint, uiCamera, out startLocal);

        Vector2 endLocal;
        Vector2 endScreenPoint = RectTransformUtility.WorldToScreenPoint(uiCamera, endPos.position);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), endScreenPoint, uiCamera, out endLocal);

        Sequence sequence = DOTween.Sequence();
        // Uses independent update, so the sequence still plays when Time.timeScale is 0.
        sequence.SetUpdate(true);

        float incrementalDelay = 0f;

        for (int i = 0; i < coinsToGive; i++)
        {
            // Without the doubler, or with giveBonusReward false, Random.Range(0, 1) always
            // returns 0, so every coin is plain. With both set, values 4 to 9 of 0 to 9 give
            // purple coins, about 6 in 10.
            Poolable coin = Random.Range(0, giveBonusReward && PlayerManager.Instance.HasDoubler ? maxCoins : 1) < 4 ? ObjectPool.Spawn(coinPoolable, transform) : ObjectPool.Spawn(coinPurplePoolable, transform);
            RectTransform coinRT = (RectTransform)coin.transform;

            coinRT.anchoredPosition = startLocal;
            coinRT.localScale = Vector3.zero;

            // PlaySound callbacks run later, after the loop, so they count up from 0 and play the
            // sounds in order.
            coinStormIndex = 0;

            sequence.Insert(incrementalDelay, coinRT.DOScale(Vector3.one, showHideTime));
            sequence.Insert(incrementalDelay, coinRT.DOAnchorPos(endLocal, travelTime));
            sequence.InsertCallback(incrementalDelay, PlaySound);
            // The shrink starts 0.25 s after each coin leaves, so it ends just as the 0.3 s trip
            // finishes.
            sequence.Insert(incrementalDelay + travelTime - showHideTime, coin.transform.DOScale(Vector3.zero, showHideTime).OnComplete(() => { ObjectPool.Despawn(coin); }));

            incrementalDelay += timeBetweenCoins;
        }

        if (completeDelegate != null)
            sequence.OnComplete(completeDelegate);
    }

    private void PlaySound()
    {
        // Once every sound has played, later coins in the burst are silent.
        if (coinStormIndex >= coinStormSounds.Length)
            return;
            
            MKAudioManager.Play(coinStormSounds[coinStormIndex++]);
    }
}
