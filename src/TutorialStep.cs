using UnityEngine;

/* A step of the Tutorial. Its narration, if any, opens a narrator panel (tutUI) when it starts. */
public abstract class TutorialStep : ScriptableObject
{
	public string narration;

	protected GameState gameState;
	/* The tutorial's AI opponent. */
	protected Player player;
	protected TutorialUI tutUI;

	public virtual bool finished
	{
		get { return true; }
	}

	public void StartStep(GameState state, Player ai, TutorialUI narratorPrefab)
	{
		gameState = state;
		player = ai;

		if (!string.IsNullOrEmpty(narration)) {
			tutUI = Instantiate(narratorPrefab);
			tutUI.transform.SetParent(Scene.data.mainCanvas.transform, false);
			tutUI.InitializeInstance(narration);
		}

		OnStarted();
	}

	public void FinishStep()
	{
		OnFinished();
	}

	protected virtual void OnStarted()
	{
	}

	protected virtual void OnFinished()
	{
	}
}
