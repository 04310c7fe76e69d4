/*
 * Spawns a player through the Factory and draws an immediate-mode GUI to scale it, play its win
 * and death animations by index, and switch skins. OnGUI lays controls out from top to bottom,
 * moving mGuiY down one row at a time. Choosing a different skin in the grid destroys the player
 * and creates a new one. Update applies the slider value to the current player's scale every
 * frame.
 */
using System;
using UnityEngine;

public class TestScene : MonoBehaviour
{
    /// <summary>
    /// Labels for the skin grid. The selected index is cast directly to Skin, so the order must
    /// match Skin, and with 11 entries only the first eleven Skin values can be picked.
    /// </summary>
    private readonly string[] mSkinNames = new string[]
    {
        "Default",
        "StickyMinaj",
        "POTUStick",
        "Angel",
        "Fashionista",
        "Lucifer",
        "Ninja",
        "Unicorn",
        "Stickman the Kid",
        "The Scream",
        "SkeletMan"
    };

    private float mGuiY;
    private float mHeight = 30f;
    private GameObject mPlayer;
    /// <summary>
    /// Slider value in the range 0 to 1, which Update maps to a scale of 0.1 to 1. It starts at
    /// full scale.
    /// </summary>
    private float mScaleSliderPosition = 1f;
    private int mSelectedSkin;
    private string mWinAnimationIndex = "1";
    private string mDeathAnimationIndex = "1";

    [SerializeField] private Factory mFactory;

    private void Awake()
    {
        CreateNewPlayer();
    }

    private void CreateNewPlayer()
    {
        if (mPlayer != null)
        {
            Destroy(mPlayer);
        }

        // Spawned just below the origin under this transform, using the grid index as the Skin
        // value.
        mPlayer = mFactory.CreatePlayerGameObject(new Vector3(0f, -0.5f, 0f), transform, (Skin) mSelectedSkin);
    }

    private void OnGUI()
    {
        // Reset on every GUI pass so the rows start at the top again; NewLine moves down by
        // mHeight (30) for each row.
        mGuiY = 10f;

        mScaleSliderPosition = GUI.HorizontalSlider(new Rect(0f, mGuiY, Screen.width, mHeight), mScaleSliderPosition, 0f, 1f);
        NewLine();

        GUI.Label(new Rect(0f, mGuiY, 150f, mHeight), "Win Animation");
        mWinAnimationIndex = GUI.TextField(new Rect(150f, mGuiY, 60f, mHeight), mWinAnimationIndex);

        if (GUI.Button(new Rect(210f, mGuiY, 60f, mHeight), "Play"))
        {
            PlayAnimation(mWinAnimationIndex, AnimationInfo.LEVEL_COMPLETED_ANIMATIONS_COUNT, "LevelCompleted");
        }

        NewLine();

        GUI.Label(new Rect(0f, mGuiY, 150f, mHeight), "Death Animation");
        mDeathAnimationIndex = GUI.TextField(new Rect(150f, mGuiY, 60f, mHeight), mDeathAnimationIndex);

        if (GUI.Button(new Rect(210f, mGuiY, 60f, mHeight), "Play"))
        {
            PlayAnimation(mDeathAnimationIndex, AnimationInfo.DEATH_ANIMATIONS_COUNT, "Death");
        }

        NewLine();

        int previousSelectedSkin = mSelectedSkin;
        // Four columns per row. The player is recreated only when the index changes, so a new
        // player is not spawned on every GUI pass.
        mSelectedSkin = GUI.SelectionGrid(new Rect(0f, mGuiY, Screen.width, 150f), mSelectedSkin, mSkinNames, 4);

        if (mSelectedSkin != previousSelectedSkin)
        {
            CreateNewPlayer();
        }
    }

    private void NewLine()
    {
        mGuiY += mHeight;
    }

    /// <summary>
    /// Parses the typed index and plays it only when it is between 1 and maxAnimationIndex. For
    /// example, "20" for death (maximum 19) is ignored, and non-numeric text throws an exception
    /// that the catch swallows.
    /// </summary>
    private void PlayAnimation(string animationIndexString, int maxAnimationIndex, string trigger)
    {
        if (mPlayer == null)
            return;

        try
        {
            int animationIndex = Int32.Parse(animationIndexString);

            if (animationIndex > 0 && animationIndex <= maxAnimationIndex)
            {
                Animator animator = mPlayer.GetComponentInChildren<Animator>();

                // Both parameters are cleared and the animator snaps to run before the requested
                // one is set, so each play starts from run with only one parameter set.
                animator.SetInteger("LevelCompleted", 0);
                animator.SetInteger("Death", 0);
                animator.CrossFade("run", 0f);
                animator.SetInteger(trigger, animationIndex);
            }
        }
        catch (Exception)
        {
            // do nothing
        }
    }

    void Update()
    {
        if (mPlayer == null)
            return;

        // Lerp maps a slider value of 0 to 0.1 and 1 to 1; for example, 0.5 gives 0.1 + 0.9 × 0.5
        // = 0.55.
        float scale = Mathf.Lerp(0.1f, 1f, mScaleSliderPosition);
        mPlayer.transform.localScale = new Vector3(scale, scale, 1f);
    }
}

/// <summary>
/// Inclusive upper bounds for the animation indices that PlayAnimation accepts.
/// </summary>
public static class AnimationInfo
{
    public const int LEVEL_COMPLETED_ANIMATIONS_COUNT = 8;
    public const int DEATH_ANIMATIONS_COUNT = 19;
}
