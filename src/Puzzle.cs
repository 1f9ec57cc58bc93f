/*
 * One puzzle layout. Initialise gives each piece its character sprite and locks each piece whose
 * bit is not set in the mask. Pieces and sprites are matched by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class Puzzle : MonoBehaviour {

    [SerializeField]
    private List<PuzzlePieceMode> puzzlePieces;

    public void Initialise(CharacterObject character, Mask mask)
    {
        Sprite[] sprites = character.PieceSprites;

        // Piece i uses sprites[i] and mask bit i, so the character needs at least as many sprites
        // as this layout has pieces.
        for(int i = 0; i < puzzlePieces.Count; i++)
        {
            puzzlePieces[i].locked = !mask.HasBit(i);
            puzzlePieces[i].UnlockedState.sprite = sprites[i];
            puzzlePieces[i].LockedState.sprite = sprites[i];
        }
    }

    public RectTransform GetPuzzlePieceTransform(int piece)
    {
        return (RectTransform)puzzlePieces[piece].transform;
    }
}
