/*
 * An asset describing one car: its display data, boosts, prefab, shop ID, and its progress stored
 * as preferences keyed by the asset name. Collected pieces are kept as a bit mask. SetPiece sets a
 * bit and levels the car up once every required bit is set, which clears the mask. At MaxLevel the
 * mask is instead filled. While a character that has first-time pieces sprites is still at level
 * 0, it needs only 2 pieces and shows those sprites.
 */
using UnityEngine;
using UnityEngine.Serialization;
using TorvaRa;

[CreateAssetMenu(fileName = "CharacterObject.asset", menuName = "Cutie Cars/Character Object")]
public class CharacterObject : ScriptableObject 
{
    [SerializeField] private string characterName = null;
    [SerializeField] private Sprite icon = null;
    [SerializeField] private bool isDefaultCharacter = false;
    [SerializeField] PiecesRequired piecesRequired;

    /// <summary>
    /// Not serialized. It is recomputed only by LevelChanged.
    /// </summary>
    bool useFTUPieces = false;

    // state variables
    Observable<int> currentPieces;
    Observable<int> level;
    public const int MaxLevel = 7;
    [SerializeField] Boost passiveBoost = null;
    [SerializeField] Boost activeBoost = null;
    [SerializeField] Category category = Category.Bakery;
    [SerializeField] CarModel model = CarModel.BuddyBuggy;
    [SerializeField] Status status = Status.Normal;

    [SerializeField] Poolable player = null;

    [SerializeField] Sprite[] pieceSprites = null;
    [SerializeField] Sprite[] ftuPieceSprites = null;

    // For the shop unlock system
    [SerializeField, FormerlySerializedAs("index")] int id = -1;
    [SerializeField] bool iap = false;

    public string CharacterName { get { return characterName; } }
    public Sprite Icon { get { return icon; } }
    public bool IsDefaultCharacter { get { return isDefaultCharacter; } }
    // How many pieces required to unlock this character
    public int PiecesRequired { get { return useFTUPieces ? 2 : (int)piecesRequired; } }
    public Observable<int> Level { get { return level; } }
    public Boost PassiveBoost { get { return passiveBoost; } }
    public Boost ActiveBoost { get { return activeBoost; } }

    public Poolable Player { get { return player; } }
    public int ID { get { return id; } }
    public bool IAP { get { return iap; } }
    public Sprite[] PieceSprites { get { return useFTUPieces ? ftuPieceSprites : pieceSprites; } }
    /// <summary>
    /// Compares the observable level with an int.
    /// </summary>
    public bool IsUnlocked { get { return level > 0; } }
    public bool IsMaxLevel { get { return level >= MaxLevel; } }
    public Mask CurrentPiecesMask { get { return (Mask)(int) currentPieces; } }

    void OnEnable() {
      // Keys include the asset name, so an asset under a new name starts with fresh progress.
      // Default characters begin at level 1.
      currentPieces = new ObservablePrefInt("Character_" + name + "_CurrentPieces", 0);
      level = new ObservablePrefInt("Character_" + name + "_CurrentLevel", isDefaultCharacter ? 1 : 0);

      // LevelUp and Clear do not call this. After a level change, PiecesRequired and PieceSprites
      // keep reflecting the old level until LevelChanged runs.
      LevelChanged();
    }

    public void Clear() {
      currentPieces.Value = 0;
      // Drops even a default character to level 0, below its starting level 1.
      level.Value = 0;
    }

    public bool GetPiece(int index) {
      return CurrentPiecesMask.HasBit(index);
    }

    public void SetPiece(int index) {
      // Pieces collected at max level are ignored.
      if (IsMaxLevel) {
        return;
      }
      currentPieces.Value = CurrentPiecesMask.SetBit(index);
      if (IsCompleted) {
        LevelUp();
      }
    }

    /// <summary>
    /// Complete only when every bit of CompletePiecesMask is set. Any extra bits make no
    /// difference.
    /// </summary>
    public bool IsCompleted { get { return CurrentPiecesMask.HasAllBits((int) CompletePiecesMask); } }
    public Mask CompletePiecesMask { get { return Mask.Bits(PiecesRequired); } }
    /// <summary>
    /// Bits outside the required range are masked off before counting.
    /// </summary>
    public int CurrentPieceCount { get { return ((Mask)((int)currentPieces & (int)CompletePiecesMask)).BitCount; } }

    public void LevelUp() {
      if (IsMaxLevel) {
        return;
      }
      level.Value++;
      if (IsMaxLevel) {
        // At max level all pieces show as collected. Below it, collection starts again from an
        // empty mask.
        currentPieces.Value = (int) CompletePiecesMask;
      }
      else {
        currentPieces.Value = 0;
      }

      // Reported on every level-up, not only the first unlock.
      CutieCarsAnalytics.CharacterUnlocked(characterName, level.Value);
    }

    public void LevelChanged() {
      // Requires a non-empty first-time sprite array and a level of 0 or less.
      useFTUPieces = ftuPieceSprites != null && ftuPieceSprites.Length > 0 && level <= 0;
    }
}
