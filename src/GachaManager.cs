/*
 * Rolls gacha puzzle pieces. Each eligible character (not IAP, or already unlocked) is scored as
 * the weighted sum of six parameter functions, each clamped to 0–1. Scores are divided by the top
 * score and bent by DecayedNormalizedValue to form selection weights. A roll picks a character by
 * those weights, or the forced one during the tutorial. It then picks a missing piece, or an owned
 * duplicate worth 25 coins, with a chance tied to puzzle completion and a persisted reroll
 * counter. Each roll is applied at once, and scores are recomputed before the next roll.
 */
using TorvaRa;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class GachaPieceUnlockInfo : IComparable<GachaPieceUnlockInfo>
{
    public CharacterObject character;
    public int pieceNumber;
    public Mask previousPiecesMask;
    public Mask appliedPiecesMask;
    public int beforeCoins;
    public int afterCoins;
    public GachaPieceUnlockType unlockType;

    /// <summary>
    /// Orders results by unlockType in enum declaration order.
    /// </summary>
    public int CompareTo(GachaPieceUnlockInfo other)
    {
        return unlockType.CompareTo(other.unlockType);
    }

    public Sprite PieceSprite {
    	get { return character.PieceSprites[pieceNumber]; }
    }

    public bool IsDuplicate {
        get { return unlockType == GachaPieceUnlockType.DuplicatePiece; }
    }
}

[Serializable]
public class GachaCharacterParameter
{
    [NonSerialized]
    private string name;

    [SerializeField]
    private float weight;

    private GachaCharacterParameterFunction valueFunction;

    public string Name {
        get { return name; }
    }

    public float Weight {
        get { return weight; }
        set { weight = value; }
    }

    /// <summary>
    /// Initialize must run first, because the function is only set there.
    /// </summary>
    public float GetValue(CharacterObject character)
    {
        return Mathf.Clamp01(valueFunction(character));
    }

    public float GetWeightedValue(CharacterObject character)
    {
        return weight * GetValue(character);
    }

    public void Initialize(string name, GachaCharacterParameterFunction function)
    {
        this.name = name;
        this.valueFunction = function;
    }

}

public class GachaManager : Singleton<GachaManager>
{
    private List<GachaPieceUnlockInfo> infoList = new List<GachaPieceUnlockInfo>();
    private List<CharacterObject> characters;
    private CharacterObject forcedCharacter;

    [SerializeField]
    private List<GachaCharacterParameter> parameters;

    [SerializeField]
    private float highestPriorityChance;

    [SerializeField]
    private float linearPoint;

    [SerializeField]
    private float duplicateRerollDecrement; // Value by which rerolls of duplicates are guranteed

    private float highestPriority;
    private float totalChance;
    private ObservablePrefFloat duplicateRerollCount; // Number of rerolls of duplicates that are guranteed

    private void Start()
    {
        // Functions are matched to the serialized weights by list position and must be registered
        // before UpdateCharacters scores anything.
        int index = 0;
        AddParameter(index++, "Low Level", LowerThanMaxLevel);
        AddParameter(index++, "Completion", PuzzleCompletion);
        AddParameter(index++, "Count", PuzzlePieceCount);
        AddParameter(index++, "Active", ActivePowerupVariety);
        AddParameter(index++, "Passive", PassivePowerupVariety);
        AddParameter(index++, "First 4", FirstUnlockFudge);

        duplicateRerollCount = new ObservablePrefFloat("Gacha_DuplicateRerollCount", 1);
        UpdateCharacters();
    }

    private void AddParameter(int index, string name, GachaCharacterParameterFunction function)
    {
        // A missing entry is appended with weight 0, so a new function adds nothing until a weight
        // is set.
        if (parameters.Count <= index)
        {
            parameters.Add(new GachaCharacterParameter());
        }

        parameters[index].Initialize(name, function);
    }

    public List<GachaPieceUnlockInfo> OpenGacha(int amount = 2)
    {
        // The same list instance is cleared and returned on every call, so a previous result is
        // overwritten. Rolls are applied in turn, so the second roll sees the outcome of the
        // first.
        infoList.Clear();
        while (infoList.Count < amount)
        {
            infoList.Add(new GachaPieceUnlockInfo());
        }

        foreach (var info in infoList)
        {
            RollPieceUnlock(info);
        }

        return infoList;
    }

    public void ConfigureForFTU(CharacterObject forcedCharacter)
    {
        this.forcedCharacter = forcedCharacter;
    }

    public void ConfigureForNormal()
    {
        this.forcedCharacter = null;
    }

    ///- Characters with lower level (1)
    private float LowerThanMaxLevel(CharacterObject character)
    {
        // Level 0 gives 1, level 3 about 0.57 and level 7 gives 0; anything higher is clamped to
        // 0.
        return 1 - character.Level / 7.0f;
    }

    ///- Puzzle completeness where more complete value is higher (2)
    private float PuzzleCompletion(CharacterObject character)
    {
        if (character.IsMaxLevel) return 0;
        // Rises as fewer pieces remain: owning 6 of 8 gives (6 - 8 + 16) / 16 = 0.875.
        return ((float)character.CurrentPieceCount - character.PiecesRequired + 16) / 16f;
    }

    ///- Total number of puzzle pieces required (3)
    private float PuzzlePieceCount(CharacterObject character)
    {
        if (character.IsMaxLevel) return 0;
        // Needing 8 pieces gives 0.5; needing 16 or more clamps to 1.
        return character.PiecesRequired / 16f;
    }

    //- Active boost variety where unlocked characters with the same powerup decrements the chance overall (4)
    private float ActivePowerupVariety(CharacterObject character)
    {
        // The character itself counts if it is unlocked, so any unlocked character scores 0 here.
        bool powerUpIsDuplicate = CharacterManager.Instance.Characters.Any((c) => c.IsUnlocked && c.ActiveBoost == character.ActiveBoost);
        return powerUpIsDuplicate ? 0 : 1;
    }

    //- Passive boost variety where unlocked characters with the same powerup decrements the chance overall (5, same as active)
    private float PassivePowerupVariety(CharacterObject character)
    {
        bool powerUpIsDuplicate = CharacterManager.Instance.Characters.Any((c) => c.IsUnlocked && c.PassiveBoost == character.PassiveBoost);
        return powerUpIsDuplicate ? 0 : 1;
    }

    ///- First four pieces have increased weight, until 2 characters completed (6)
    private float FirstUnlockFudge(CharacterObject character)
    {
        // The bonus stops once the levels of non-IAP characters add up to 3.
        if (character.PiecesRequired <= 4 && character.Level <= 0
            && CharacterManager.Instance.Characters.Sum((c) => c.IAP ? 0 : (int)c.Level) < 3)
        {
            return 1;
        }
        return 0;
    }

    private void RollPieceUnlock(GachaPieceUnlockInfo info)
    {
        // Pick an unlockable character
        CharacterObject character;
        if (forcedCharacter == null)
        {
            character = characters.WeightedRandom((c) => DecayedNormalizedValue(c));
        }
        else
        {
            character = forcedCharacter;
        }

        int piece = 0;
        // The loop below makes rerollAmount + 1 draws, and a duplicate results only if every draw
        // is at or below maxRerollsChance. Example: counter 1 and chance 0.5 give two draws and a
        // 0.25 duplicate chance.
        int rerollAmount = Mathf.Min(100, Mathf.CeilToInt(duplicateRerollCount));
        // The share of this character's pieces already owned, and below it the same share across
        // all eligible characters. The smaller of the two bounds the duplicate chance.
        float rerollChance = (float)character.CurrentPieceCount / character.PiecesRequired;

        float totalRerollChance = (float)characters.Sum((c) => c.CurrentPieceCount) / characters.Sum((c) => c.PiecesRequired);
        float maxRerollsChance = Mathf.Min(rerollChance, totalRerollChance);
        // Outside the tutorial, a finished puzzle always yields a duplicate, since Random.value
        // never exceeds 1.
        if (rerollChance == 1)
        {
            maxRerollsChance = 1;
        }

        // A forced character, or a chance of zero such as when nothing is owned, skips the
        // duplicate draws.
        bool alwaysNewPiece = forcedCharacter != null || maxRerollsChance <= 0;
        do
        {
            if (alwaysNewPiece || UnityEngine.Random.value > maxRerollsChance)
            {
                piece = ((Mask)(~(int)character.CurrentPiecesMask & (int)character.CompletePiecesMask)).RandomIndex; // Pick a random incomplete piece
                // Each new piece lowers the counter by duplicateRerollDecrement, never below 0, so
                // later rolls make fewer draws.
                duplicateRerollCount.Value = Mathf.Max(0, (float)duplicateRerollCount - duplicateRerollDecrement);
                break;
            }
        }
        while (rerollAmount-- > 0);

        // The counter only goes negative when every draw failed, since a break leaves it at 0 or
        // above.
        if (rerollAmount < 0)
        {
            piece = character.CurrentPiecesMask.RandomIndex;  // Pick a random complete piece

            // After a duplicate, while pieces are still missing somewhere, one more draw is
            // granted next time, which makes another duplicate less likely.
            if (totalRerollChance < 1)
            {
                duplicateRerollCount.Value++;
            }
        }

        WritePieceUnlockInfo(info, character, piece);
    }

    private void WritePieceUnlockInfo(GachaPieceUnlockInfo info, CharacterObject character, int piece)
    {
        info.character = character;
        info.pieceNumber = piece;
        info.previousPiecesMask = character.CurrentPiecesMask;
        info.beforeCoins = PlayerManager.Instance.PlayerCoins;
        var lastLevel = (int)character.Level;

        // A true result is treated as already owned, so the piece counts as a duplicate and pays
        // 25 coins.
        if (character.GetPiece(piece))
        {
            info.unlockType = GachaPieceUnlockType.DuplicatePiece;
            PlayerManager.Instance.AddCoins(25);
            info.appliedPiecesMask = character.CurrentPiecesMask;
        }
        else
        {
            character.SetPiece(piece);
            var currentLevel = (int)character.Level;
            // A rise from level 0 unlocks the car and a later rise levels it up. In both cases the
            // complete mask is recorded as applied.
            if (currentLevel > lastLevel)
            {
                info.unlockType = lastLevel == 0 ? GachaPieceUnlockType.UnlockCar : GachaPieceUnlockType.LevelUpCar;
                info.appliedPiecesMask = character.CompletePiecesMask;
            }
            else
            {
                info.unlockType = GachaPieceUnlockType.IncompletePuzzle;
                info.appliedPiecesMask = character.CurrentPiecesMask;
            }
        }

        info.afterCoins = PlayerManager.Instance.PlayerCoins;

        if (Game.DebugMode)
        {
            string debugMessage = info.IsDuplicate ? "duplicate piece" : string.Format("piece {0}/{1}", character.CurrentPieceCount, character.PiecesRequired);
            MKLog.Log(string.Format("Rolled {0} for {1} Lv.{2}", debugMessage, character.name, lastLevel), info.IsDuplicate ? "red" : null);
        }

        // Scores depend on pieces and levels, so they are recomputed after every roll.
        UpdateCharacters();
    }

    private void UpdateCharacters()
    {
        // Sorting in descending order puts the top scorer first. At least one eligible character
        // is needed, or indexing at 0 throws.
        characters = CharacterManager.Instance.Characters.Where((c) => !c.IAP || c.IsUnlocked).OrderByDescending((c) => TotalValue(c)).ToList();
        highestPriority = TotalValue(characters[0]);
        // A top score of 0 would make NormalizedValue divide by zero, so 1 is used instead.
        if (highestPriority == 0)
        {
            highestPriority = 1;
        }

        totalChance = characters.Sum((c) => DecayedNormalizedValue(c));
    }

    private float TotalValue(CharacterObject character)
    {
        return parameters.Sum((p) => p.GetWeightedValue(character));
    }

    private float NormalizedValue(CharacterObject character)
    {
        return TotalValue(character) / highestPriority;
    }

    private float DecayedNormalizedValue(CharacterObject character)
    {
        var value = NormalizedValue(character);

        // The closer this is to 1 it remains almost the same
        // The closer this is to 0 it decays way below its normalized value
        if (value <= linearPoint)
        {
            // Example with linearPoint 0.2 and highestPriorityChance 3: the top value 1 stays 1
            // and 0.5 becomes 0.125. The value 0.1 falls in the linear part as 0.1 × 0.008 =
            // 0.0008, so below the point the weight scales in proportion to the value.
            return value * Mathf.Pow(linearPoint, highestPriorityChance);
        }

        return Mathf.Pow(NormalizedValue(character), highestPriorityChance);
    }

    private float Chance(CharacterObject character)
    {
        // The share of all selection weight held by this character, using the total from the last
        // UpdateCharacters.
        return DecayedNormalizedValue(character) / totalChance;
    }

}
