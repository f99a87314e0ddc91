/*
 * Shows a parent gate that asks for a swipe in a random direction before running a caller's
 * action. ShowChildProtectDialog activates the child objects and registers CallbackFromInput with
 * InputManager. On success the stored action gets true and the dialog closes; on failure it shakes
 * and asks for a new direction. Closing by any other route passes false to a waiting action. The
 * static CloseDialog acts on the instance that last ran Start.
 */
using UnityEngine;

public class ChildProtection : MonoBehaviour
{
	public Animation m_shakeAnimation;

	/// <summary>
	/// Set in Start, so the last instance to start wins.
	/// </summary>
	static private ChildProtection s_instance = null;

	static public void CloseDialog()
	{
		if (s_instance != null)
		{
			s_instance.CancelChildProtectDialog();
		}
	}

	[SerializeField]
	private TextMeshContentSelector m_textMeshContentSelector;

	private bool m_tutVisible;
	private bool m_isVisible;
	private System.Action<bool> m_successAction;

	private void Start()
	{
		s_instance = this;
		// Hides all children at startup, so the dialog begins closed.
		CancelChildProtectDialog();
	}

	public void CallbackFromInput(bool success)
	{
		if (success)
		{
			if (m_successAction != null)
			{
				m_successAction(true);
			}
			else
			{
				Debug.LogError("No success action after parent gate! Will do nothing...");
			}
			// Cleared before closing so the cancel step does not call the same action again with
			// false.
			m_successAction	= null;
			CancelChildProtectDialog();
		}
		else
		{
			// The swipe check is turned off while the shake plays, and SetRandomDirection
			// registers a new one.
			InputManager.SetUnlockSwipeCheck(InputManager.UnlockSwipe.Disabled, null);
			m_shakeAnimation.Play(); 
			SetRandomDirection();
		}
	}

	public void ShowChildProtectDialog(System.Action<bool> successAction)
	{
		// A second request while open is ignored, and the first action is kept.
		if(m_isVisible)
		{
			return;
		}

		m_successAction = successAction;

		for(int i = 0; i < transform.childCount; ++i)
		{
			transform.GetChild(i).gameObject.SetActive(true);
		}
		// Remembers whether a tutorial was hidden, so closing restores only a tutorial this dialog
		// hid.
		m_tutVisible = TutorialManager.HideTutorial();
		m_isVisible = true;
		SetRandomDirection();
	}

	private void SetRandomDirection()
	{
		// The integer Random.Range excludes its maximum, giving 0 to 3, one value per case.
		var rnd = Random.Range(0, 4);

		switch (rnd)
		{
			case 0:
				InputManager.SetUnlockSwipeCheck(InputManager.UnlockSwipe.Left, CallbackFromInput);
				m_textMeshContentSelector.Initialize("childLock_left");
			break;
			case 1:
				InputManager.SetUnlockSwipeCheck(InputManager.UnlockSwipe.Right, CallbackFromInput);
				m_textMeshContentSelector.Initialize("childLock_right");
			break;
			case 2:
				InputManager.SetUnlockSwipeCheck(InputManager.UnlockSwipe.Up, CallbackFromInput);
				m_textMeshContentSelector.Initialize("childLock_up");
			break;
			case 3:
				InputManager.SetUnlockSwipeCheck(InputManager.UnlockSwipe.Down, CallbackFromInput);
				m_textMeshContentSelector.Initialize("childLock_down");
			break;
		}
	}

	public void CancelChildProtectDialog()
	{
		for(int i = 0; i < transform.childCount; ++i)
		{
			transform.GetChild(i).gameObject.SetActive(false);
		}
		if (m_tutVisible)
		{
			TutorialManager.ShowTutorial();
			m_tutVisible = false;
		}
		m_isVisible = false;
		InputManager.SetUnlockSwipeCheck(InputManager.UnlockSwipe.Disabled, null);
		// Reports false to a caller whose action is still pending when the dialog closes without
		// success.
		if (m_successAction != null)
		{
			m_successAction(false);
		}
		m_successAction = null;
	}
}
