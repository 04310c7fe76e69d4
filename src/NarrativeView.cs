/*
 * Shows the current Narrative message in the UI, and hides it when a level starts, the game is
 * cancelled or the game ends. The view hides itself in Awake and stays hidden until the first
 * message arrives. Init must run before any of these events can reach it.
 */
using UnityEngine;
using UnityEngine.UI;

public class NarrativeView : MonoBehaviour
{
	void Awake()
	{
		gameObject.SetActive(false);
	}

	public void Init(Scene scene)
	{
		mNarrative = scene.GetObject<Narrative>();
		mNarrative.OnNarrativeChanged += OnTextChanged;

        mGameController.OnLevelStarted += OnLevelStarted;
        mGameController.OnGameCancelled += OnGameCancelled;
        mGameController.OnGameOver += OnGameOver;
    }

    void OnDestroy()
    {
        mNarrative.OnNarrativeChanged -= OnTextChanged;

        mGameController.OnLevelStarted -= OnLevelStarted;
        mGameController.OnGameCancelled -= OnGameCancelled;
        mGameController.OnGameOver -= OnGameOver;
    }

	private void OnTextChanged()
	{
		gameObject.SetActive(true);
		mBubbleParticles.SetActive(mNarrative.Icon == NarrativeIcon.Next);
		mIcon.enabled = mNarrative.Icon != NarrativeIcon.None;
		// An icon value with no matching sprite leaves the previously assigned sprite in place
		// rather than indexing past the array.
		if ((int)mNarrative.Icon < mNarrativeIcons.Sprites.Length)
		{
			mIcon.sprite = mNarrativeIcons.Sprites[(int)mNarrative.Icon];
        }
		mText.text = mNarrative.Text;
		mSubtext.text = mNarrative.Subtext;
	}

	private void OnLevelStarted(LevelMode levelMode)
	{
		Hide();
	}

	private void OnGameCancelled()
	{
		Hide();
    }

    private void OnGameOver()
    {
        Hide();
    }

    /// <summary>
    /// Hiding turns the particles off too, so the next message decides afresh whether they show.
    /// </summary>
    private void Hide()
    {
        gameObject.SetActive(false);
        mBubbleParticles.SetActive(false);
    }

    private Narrative mNarrative;
    [SerializeField]
    private GameRunController mGameController;
    [SerializeField]
    private NarrativeIcons mNarrativeIcons;
    [SerializeField]
    private Image mIcon;
    [SerializeField]
    private Text mText;
    [SerializeField]
    private Text mSubtext;
    [SerializeField]
    private GameObject mBubbleParticles;
}
