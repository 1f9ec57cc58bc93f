/*
 * Drives the tutorial hand that demonstrates swipes near the player. Every game start puts it into
 * the up-swipe state with a 2-second delay. Update then replays the current swipe each time the
 * countdown lapses and restarts the countdown at 2 seconds. The first player move fires the
 * SwipeUpFirstTime trigger and schedules left swipes after 6 seconds, and the next move ends the
 * hints until the following game start.
 */
using DG.Tweening;
using TorvaRa;
using UnityEngine;

public class FTUHandManager : MonoBehaviour
{
    [SerializeField]
    private Transform hand;

    private Transform player;
    private FTUState currentFTUState;
    private Vector3 playerOffset = new Vector3(1, 2, -1);
    private Sequence handSequence;

    private const float firstUpWaitTime = 2.0f;
    private const float firstLeftWaitTime = 6.0f;
    private const float waitTime = 2.0f;
    private float currentWaitTime;

    private enum FTUState
    {
        Ready,
        PlayUp,
        PlayLeft,
        Done
    }

    public void Register()
    {
        Game.Instance.OnGameStart.AddListener(ResetHand);
        Game.Instance.OnPlayerMove.AddListener(PlayerMoved);
    }

    private void OnDestroy()
    {
        if (Game.Instance != null)
        {
            Game.Instance.OnGameStart.RemoveListener(ResetHand);
            Game.Instance.OnPlayerMove.RemoveListener(PlayerMoved);
        }
    }

    private void Awake()
    {
        // Reads Player.Instance here, so the player singleton must exist before this component
        // wakes.
        player = Player.Instance.transform;
        hand.localScale = Vector3.zero;

        Register();
    }

    private void Update()
    {
        // Ready is the default enum value, so this also covers the time before the first game
        // start.
        if (currentFTUState == FTUState.Done || currentFTUState == FTUState.Ready)
        {
            return;
        }

        currentWaitTime -= Time.deltaTime;
        if (currentWaitTime < 0)
        {
            PlayCurrentState();
            currentWaitTime = waitTime;
        }
    }

    private void PlayCurrentState()
    {
        switch (currentFTUState)
        {
            case FTUState.PlayUp:
                SwipeUp();
                break;
            case FTUState.PlayLeft:
                SwipeLeft();
                break;
            case FTUState.Done:
                Done();
                break;
        }
    }

    private void ResetHand()
    {
        hand.localScale = Vector3.zero;
        currentFTUState = FTUState.PlayUp;
        currentWaitTime = firstUpWaitTime;
    }

    private void PlayerMoved()
    {
        if (currentFTUState == FTUState.Done) return;

        CancelSwipe();

        switch (currentFTUState)
        {
            case FTUState.Ready:
            case FTUState.PlayUp:
                FTUManager.Instance.FTUTriggerOccured(FTUManager.FTUTriggers.SwipeUpFirstTime);
                currentWaitTime = firstLeftWaitTime;
                currentFTUState = FTUState.PlayLeft;
                break;
            case FTUState.PlayLeft:
                currentFTUState = FTUState.Done;
                break;
        }
    }

    private void CancelSwipe()
    {
        // A zero scale means no animation is showing, so there is nothing to stop. Otherwise the
        // sequence and any other tweens on the hand are killed before it shrinks over 0.3 s.
        if (hand.localScale != Vector3.zero)
        {
            handSequence.Kill();
            hand.DOKill();
            hand.DOScale(Vector3.zero, 0.3f);
        }
    }

    private void SwipeUp()
    {
        Swipe(new Vector3(0, 0, 5));
    }

    private void SwipeLeft()
    {
        Swipe(new Vector3(-5, 0, 0));
    }

    private void Swipe(Vector3 endPosition)
    {
        // The hand grows over 0.3 s, travels by endPosition over 1 s from the player offset, then
        // shrinks over 0.3 s. That is 1.6 s in all, shorter than the 2-second repeat, so loops do
        // not overlap.
        hand.localScale = Vector3.zero;
        hand.position = player.position + playerOffset;

        handSequence = DOTween.Sequence();
        handSequence.Append(hand.DOScale(new Vector3(2, 2, 2), 0.3f));
        handSequence.Append(hand.DOMove(hand.position + endPosition, 1.0f));
        handSequence.Append(hand.DOScale(Vector3.zero, 0.3f));
    }

    private void Done()
    {
        currentFTUState = FTUState.Done;
    }
}
