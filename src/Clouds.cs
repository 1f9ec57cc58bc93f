/*
 * Moves a cloud layer along z behind the player during play. Register must be called for the reset
 * and start events to reach it.
 */
using UnityEngine;

public class Clouds : MonoBehaviour {
  [SerializeField] float minSpeed = 1f;
  [SerializeField] float startingDistanceAway = 40;
  [SerializeField] float minSpeedDistanceAway = 20;

  public void Register() {
    Game.Instance.OnGameReset.AddListener(OnGameReset);
    Game.Instance.OnGameStartTrigger.AddListener(OnGameStart);
  }

  void OnDestroy() {
    if (Game.Instance != null) {
      Game.Instance.OnGameReset.RemoveListener(OnGameReset);
      Game.Instance.OnGameStartTrigger.RemoveListener(OnGameStart);
    }
  }

  void OnGameReset() {
    // Parks the clouds far behind until the next start.
    transform.localPosition = Vector3.forward * -10000000000f;
  }

  void OnGameStart() {
    transform.localPosition = Vector3.forward * (Player.Instance.Point.z - startingDistanceAway);
  }

  void Update() {
    if (Game.Instance.IsPlaying) {
      // The clouds speed up by how much the gap exceeds minSpeedDistanceAway. For example, with
      // minSpeed 1, a gap of 30 and a threshold of 20, the speed is 11 units per second.
      float moveSpeed = minSpeed + Mathf.Max(0, Player.Instance.Point.z - transform.localPosition.z - minSpeedDistanceAway);
      transform.localPosition += Vector3.forward * Time.deltaTime * moveSpeed;
    }
  }
}
