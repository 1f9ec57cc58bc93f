/*
 * Loads every character asset at startup, restores the last played one as the selection, and keeps
 * that selection, its active-boost powerup and the game in step as the menu scrolls. Initialize
 * builds the ordered list, picks an index, sets the boosts and subscribes to player death, where a
 * score-type passive boost adds a share of the final score. ChangeCharacter and
 * SwitchSelectedCharacter both assign SelectedCharacter, refresh the boosts and call
 * Game.SwitchCharacter. Played stores the chosen ID so the next Initialize restores it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TorvaRa;

public class CharacterManager : Singleton<CharacterManager> {
  [SerializeField] private Transform powerupParent = null;
  
  private List<CharacterObject> characters;
  private ObservablePrefInt lastPlayedCharacterID;
  private const int defaultLastPlayedCharacterID = 1; // First character
  private CharacterObject selectedCharacter;
  private int selectedIndex;
  public List<CharacterObject> Characters { get { return characters; } }
  public Powerup ActiveBoostPowerup { get; set; }
  public Poolable ActiveBoostPrefab { get; set; }

  public CharacterObject SelectedCharacter {
    get { return selectedCharacter; }
    set {
      selectedCharacter = value;
      // The setter calls into the Player singleton, so Player must exist before any assignment,
      // including the first one in Initialize.
      Player.Instance.SetActiveBoostTime();
    }
  }

  public int SelectedIndex {
    get { return selectedIndex; }
    set { selectedIndex = value; }
  }
  
  protected override void Initialize() {
    characters = SetCharacters().ToList();
    lastPlayedCharacterID = new ObservablePrefInt("Player_LastPlayedCharacterID", defaultLastPlayedCharacterID);

    // Gives -1 when no loaded character carries the stored ID, for example when its asset was
    // filtered out or removed.
    selectedIndex = characters.FindIndex((c) => c.ID == lastPlayedCharacterID);

    if (selectedIndex == -1) {
      // The fallback is the first unlocked character in the sorted order, then index 0.
      selectedIndex = characters.FindIndex((c) => c.IsUnlocked);
      if (selectedIndex == -1) {
        selectedIndex = 0;
      }
    }

    SelectedCharacter = characters[selectedIndex];

    SetBoosts();

    Game.Instance.OnPlayerDie.AddListener(OnPlayerDie);
  }

  IEnumerable<CharacterObject> SetCharacters() {
    // Assets without a Player prefab are dropped. Because false sorts before true, IAP characters
    // come first, then the default character, then the fewest pieces required, then the lowest ID.
    return Resources.LoadAll<CharacterObject>("CharacterObjects")
      .Where(x => x.Player != null)
      .OrderBy(x => !x.IAP)
      .ThenBy(x => !x.IsDefaultCharacter)
      .ThenBy(x => x.PiecesRequired)
      .ThenBy(x => x.ID);
  }
  
  void SetBoosts() {
    // The powerup is matched by name against the active boost asset's name.
    SetActiveBoostPowerup(SelectedCharacter.ActiveBoost.name);
    Player.Instance.SetActiveBoostTime();
  }
  

  int GetSelectedCharacterTier() {
    // For example, 9 required pieces gives 3 - 1 = 2, and 4 gives tier 1.
    return (int) Mathf.Sqrt(selectedCharacter.PiecesRequired) - 1;
  }

  void SetActiveBoostPowerup(string name) {
    foreach (Transform child in powerupParent) {
      Powerup p = child.GetComponent<Powerup>();
      // When no child matches, the previous ActiveBoostPowerup stays. When several match, the last
      // one wins.
      if (p.name == name) {
        ActiveBoostPowerup = p;
      }  
    }
  }

  void OnPlayerDie() {
    int characterLevel = SelectedCharacter.Level;
    float passiveBoostAmount = SelectedCharacter.PassiveBoost.CalculateBoostValue(characterLevel);
    BoostType passiveBoostType = selectedCharacter.PassiveBoost.Type;

    switch (passiveBoostType) {
      case BoostType.Score:
        // only activate pickup if player has lost due to no lives left.
        // there can be occasions where the player die event is sent but we don't want the passive to be added.
        if (!Game.Instance.IsPlaying && Game.Instance.Score > 0) {
          // For example, a final score of 1000 with a boost value of 0.2 adds 200 points. Other
          // boost types add nothing here.
          Game.Instance.ScorePoints(Mathf.RoundToInt(Game.Instance.Score * passiveBoostAmount));
        }
        break;
    }
  }

  /// <summary>
  /// A negative value steps to the next character and a positive one to the previous one. The index
  /// is clamped at both ends, and the sound plays only when it moves. Zero, or a blocked step,
  /// still reapplies the current selection below.
  /// </summary>
  public int ChangeCharacter(int value) {    
    if (value < 0) {
      if (selectedIndex + 1 < characters.Count) {
        selectedIndex++;
        TorvaRa.MKAudioManager.Play("ScrollWheel", "Sounds");
      }
    }

    else if (value > 0) {
      if (selectedIndex - 1 >= 0) {
        selectedIndex--;
        TorvaRa.MKAudioManager.Play("ScrollWheel", "Sounds");
      }
    }

    SelectedCharacter = characters[selectedIndex];    
    
    PanelManager.Instance.GetPanel<MainMenuPanel>().CarChanged(characters[selectedIndex]);

    SetBoosts();

    Game.Instance.SwitchCharacter();

    Game.Instance.powerPelletPrefab = SelectedCharacter.ActiveBoost.GameSprite;

    return selectedIndex;
  }

  /// <summary>
  /// Reapplies whatever SelectedIndex holds without scrolling. Use it after setting the index
  /// directly.
  /// </summary>
  public void SwitchSelectedCharacter() {
    SelectedCharacter = characters[selectedIndex];    

    SetBoosts();

    Game.Instance.SwitchCharacter();

    Game.Instance.powerPelletPrefab = SelectedCharacter.ActiveBoost.GameSprite;
  }

  public void Played() {
    lastPlayedCharacterID.Value = selectedCharacter.ID;
  }

  public void UnlockAllCharacters() {
    // Only in debug mode. Characters at level 0 are raised to level 1, which unlocks them without
    // levelling any further.
    if (!Game.DebugMode) {
      return;
    }
    foreach (var character in characters) {
      if (character.Level < 1) {
        character.LevelUp();
      }
    }
  }

}
