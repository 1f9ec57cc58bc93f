/*
 * Base for post-game panel cells. Each cell owns a set of Animator content groups and shows one at
 * a time through Hide/Show triggers. Initialize runs the subclass Init only once. PrepareCell runs
 * on every enable, after the group state is reset to index 0. Subclasses report through
 * ShouldHideCompletely whether the cell is skipped this round.
 */
using UnityEngine;

public abstract class PostGameCell : MonoBehaviour
{
    /// <summary>
    /// Index of the group currently shown; it is reset to 0 on each enable.
    /// </summary>
    protected int currentContentGroupIndex;
    [SerializeField]
    protected Animator[] contentGroups;

    public RectTransform CoinStormTarget
    {
        get { return coinStormTarget; }
        set { coinStormTarget = value; }
    }

    /// <summary>
    /// Assigned from outside through CoinStormTarget; subclasses pass it as the destination of
    /// their coin storms.
    /// </summary>
    protected RectTransform coinStormTarget;

    private bool firstGroupSelected;
    private bool initialized;
    protected abstract void Init();
    protected abstract void PrepareCell();
    public abstract bool ShouldHideCompletely();

    private const int coinDoublerBonus = 30;
    /// <summary>
    /// Returns 30 extra coins when the player owns the doubler, otherwise 0.
    /// </summary>
    protected int CoinDoublerBonus
    {
        get
        {
            return PlayerManager.Instance.HasDoubler ? coinDoublerBonus : 0;
        }
    }

    public void Initialize()
    {
        if (!initialized)
        {
            initialized = true;
            Init();
        }
    }

    public void SelectContentGroup(int contentGroupIndex, bool instant)
    {
        // Repeating the current group is ignored, except for the first selection after an enable.
        // That one always fires, even for group 0, so the animators receive a trigger.
        if (contentGroupIndex == currentContentGroupIndex && firstGroupSelected)
            return;

        firstGroupSelected = true;

        // Instant selection uses the *Instant triggers, so the cell starts in its final state with
        // no transition.
        if (instant)
        {
            contentGroups[currentContentGroupIndex].SetTrigger("HideInstant");
            contentGroups[contentGroupIndex].SetTrigger("ShowInstant");
        }
        else
        {
            contentGroups[currentContentGroupIndex].SetTrigger("Hide");
            contentGroups[contentGroupIndex].SetTrigger("Show");
        }

        currentContentGroupIndex = contentGroupIndex;
    }

    /// <summary>
    /// Every enable starts from group 0 with no selection made, so each PrepareCell re-picks its
    /// group from scratch.
    /// </summary>
    private void OnEnable()
    {
        currentContentGroupIndex = 0;
        firstGroupSelected = false;
        PrepareCell();
    }
}
