/*
 * Picks one of several child Puzzle layouts by the character's PiecesRequired and hides the
 * others. It sets the board height, using a separate height for the FTU layout, and copies the
 * size to the glow image. It then hands the piece mask to the chosen layout. The overloads differ
 * only in their mask: the last character again, the character's current pieces, or all pieces for
 * a completed display.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleBoard : MonoBehaviour {

    /// <summary>
    /// These strings must match the GameObject names of the entries in boards.
    /// </summary>
    private static string smallBoardName = "2x2";
    private static string mediumBoardName = "3x3";
    private static string largeBoardName = "4x4";
    private static string ftuBoardName = "2x1";

    [SerializeField]
    private Puzzle[] boards;

    [SerializeField]
    private float FTUHeight;
    [SerializeField]
    private float defaultHeight;

    private Puzzle activeBoard;
    private CharacterObject activeCharacter;

    public Image glowImage;

    /// <summary>
    /// Reuses the last character, so it needs an earlier call that supplied one.
    /// </summary>
    public void Initialise()
    {
        Initialise(activeCharacter);
    }

    public void Initialise(CharacterObject character)
    {
        Initialise(character, character.CurrentPiecesMask);
    }

    public void Initialise(CharacterObject character, Mask mask)
    {
        activeCharacter = character;

        // Everything is deactivated before the matching layout is activated, so only one layout
        // stays visible.
        SetBoardsInactive();
        SetBoardActive();

        if (activeBoard == GetBoardWithName(ftuBoardName))
        {
            ResizeBoard(true);
        }
        else
        {
            ResizeBoard(false);
        }

        SetPieces(mask);
    }

    /// <summary>
    /// Keeps the current width and sets only the height: FTUHeight for the FTU layout,
    /// defaultHeight otherwise.
    /// </summary>
    private void ResizeBoard(bool ftu)
    {
        float height = defaultHeight;

        if (ftu)
        {
            height = FTUHeight;
        }

        RectTransform rect = GetComponent<RectTransform>();

        // Set rect height
        rect.sizeDelta = new Vector2(rect.rect.width, height);

        // Extra calculations for ftu to sort out backgroud fail
        if (glowImage != null)
        {
            RectTransform glowRect = glowImage.gameObject.GetComponent<RectTransform>();

            // The glow takes the board's new size so the two stay aligned.
            glowRect.sizeDelta = rect.sizeDelta;
        }
    }

    public void ShowAsCompleted(CharacterObject character)
    {
        Initialise(character, character.CompletePiecesMask);
    }

    private void SetBoardActive()
    {
        string boardName = string.Empty;

        // When PiecesRequired matches no case, the name stays empty and no layout is activated.
        switch(activeCharacter.PiecesRequired)
        {
            case (int)PiecesRequired.Small:
                boardName = smallBoardName;
                break;
            case (int)PiecesRequired.Medium:
                boardName = mediumBoardName;
                break;
            case (int)PiecesRequired.Large:
                boardName = largeBoardName;
                break;
            case (int)PiecesRequired.FTU:
                boardName = ftuBoardName;
                break;
        }

        Puzzle board = GetBoardWithName(boardName);

        if (board != null)
        {
            board.gameObject.SetActive(true);
            activeBoard = board;
        }
    }

    private Puzzle GetBoardWithName(string name)
    {
        // Returns null when no layout has the name. SingleOrDefault throws if two layouts share
        // it.
        return boards.Where(x => x.name == name).SingleOrDefault();
    }

    private void SetBoardsInactive()
    {
        foreach(Puzzle board in boards)
        {
            board.gameObject.SetActive(false);
        }
    }

    private void SetPieces(Mask mask)
    {
        if (activeBoard != null)
        {
            activeBoard.Initialise(activeCharacter, mask);
        }
    }

    /// <summary>
    /// Returns null when no layout is active.
    /// </summary>
    public RectTransform GetPuzzlePieceTransform(int piece)
    {
        if(activeBoard != null)
        {
            return activeBoard.GetPuzzlePieceTransform(piece);
        }
        else
        {
            return null;
        }
    }
}
