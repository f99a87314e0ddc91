/*
 * Runs a fullscreen promo overlay with a main menu and a look-inside page viewer, shown and hidden
 * by fading a CanvasGroup. Start hides and disables the canvas, waits two frames, then binds the
 * canvas to the GUICamera and looks up the parent gate. ShowScreen stores a close callback and
 * runs a coroutine that blocks UIManager input, fades in and lifts the camera above the first path
 * node. CloseBookPromoScreen reverses this, unless the parent gate is open, in which case it only
 * dismisses the gate. OpenLink sets m_parentGateVisible and EnableMainMenu clears it, so the flag
 * tracks whether the gate dialog is up.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class BookPromoScreen : MonoBehaviour
{
	/// <summary>
	/// Wraps a sprite array so Unity can serialize an array of them, giving one set of preview
	/// pages per book.
	/// </summary>
	[System.Serializable]
	public class PreviewSprites
	{
		public Sprite[] m_sprites;
	}

	[SerializeField] private GameObject m_mainMenu;
	[SerializeField] private GameObject m_lookInsideScreen;
	[SerializeField] private Image[] m_lookInsidePages;
	/// <summary>
	/// Indexed by the bookID passed to EnableLookInside; each entry needs at least as many sprites
	/// as m_lookInsidePages has images.
	/// </summary>
	[SerializeField] private PreviewSprites[] m_previewPages;
	[SerializeField] private CanvasGroup m_canvasGroup;
	[SerializeField] private bool m_autoStartInEditor = false;
	[SerializeField] private iTweenPath m_cameraPositionPath;
	[SerializeField] private Transform m_camera;

	private UIManager m_uiManager;
	/// <summary>
	/// True while the gate dialog opened by OpenLink is up, which makes CloseBookPromoScreen
	/// dismiss the gate instead of the screen.
	/// </summary>
	private bool m_parentGateVisible = false;
	private ChildProtection m_parentGate;
	private System.Action m_closeScreenCallback;

	private IEnumerator Start()
	{
		m_canvasGroup.alpha = 0;
		m_canvasGroup.interactable = false;
		m_canvasGroup.blocksRaycasts = false;

		yield return null; // Need 2 frames for canvasScaler
		yield return null;

		// get sprite manager main camera
		Camera guiCam = GameObject.Find("GUICamera").GetComponent<Camera>();
		this.GetComponentInChildren<Canvas>().worldCamera = guiCam;

		// The tagged object may be absent, leaving m_parentGate null.
		GameObject go = GameObject.FindGameObjectWithTag("ChildProtectGUI");
		if (go != null)
			m_parentGate = go.GetComponent<ChildProtection>();
	}

	public void ShowScreen(System.Action closeCallback)
	{
		m_closeScreenCallback = closeCallback;
		StartCoroutine( ShowScreenSequence() );
	}

	private IEnumerator ShowScreenSequence()
	{
		m_canvasGroup.alpha = 0;
		m_canvasGroup.interactable = true;
		m_canvasGroup.blocksRaycasts = true;

		// Looked up on the first show and reused; CloseBookPromoScreen restores input only if this
		// lookup found one.
		if ( m_uiManager == null )
		{
			m_uiManager = FindObjectOfType<UIManager>();
		}

		if ( m_uiManager != null )
		{
			m_uiManager.blockInput = true;
		}

		m_mainMenu.SetActive(true);
		m_lookInsideScreen.SetActive(true);
		m_canvasGroup.alpha = 0f;

		// Both panels stay active for one frame before EnableMainMenu hides the look-inside panel.
		yield return null;

		EnableMainMenu();

		float progress = 0f;
		while ( progress < 1f )
		{
			// At 4 per second the fade takes about 0.25 s, roughly 15 frames at 60 fps; any
			// overshoot past 1 is clamped just after the loop.
			progress += Time.deltaTime * 4;
			m_canvasGroup.alpha = progress;
			yield return null;
		}
		m_canvasGroup.alpha = 1f;

		// Move camera into place
		BlendCameraAnimation blendAnimation = GameManager.GetInstance.GetComponent<BlendCameraAnimation>();
		blendAnimation.SetDynamic();
		// The camera sits 36 units above the first path node while the screen is up;
		// DelayCameraMovement puts it back on the node.
		m_camera.position = m_cameraPositionPath.nodes[0] + new Vector3(0f, 36f, 0f);
	}

	public void CloseBookPromoScreen()
	{
		SoundManager.PlayClickSound( SoundManager.ClickSound.Menu );

		// stop audio if playing
		HoerbuchController hoerbuch = FindObjectOfType<HoerbuchController>();
		if ( hoerbuch != null ) hoerbuch.OnStopButton();
		// when parentgate is visible then close it first
		if ( m_parentGateVisible ) {
			m_parentGate.CancelChildProtectDialog ();
			// Returning here leaves the promo screen open and input still blocked.
			EnableMainMenu ();
			return;
		}
		if ( m_uiManager != null )
		{
			m_uiManager.blockInput = false;
		}
		// Interaction stops at once, while the visible fade-out runs later in DelayCameraMovement.
		m_canvasGroup.interactable = false;
		m_canvasGroup.blocksRaycasts = false;

		// Call close callback
		if ( m_closeScreenCallback != null )
		{
			m_closeScreenCallback();
		}

		// Move camera back into place
		StartCoroutine( DelayCameraMovement() );
	}

	/// <summary>
	/// Fades alpha from 1 to 0 at 12 per second, about 0.08 s. frameDelay starts at 1, so the
	/// camera moves back on the loop's second pass, one frame after the fade begins; the assignment
	/// after the loop covers a fade that ends in a single frame.
	/// </summary>
	private IEnumerator DelayCameraMovement()
	{
		float progress = 1f;

		int frameDelay = 1;
		while ( progress > 0f )
		{
			progress -= Time.deltaTime * 12;
			m_canvasGroup.alpha = progress;

			if ( frameDelay == 0 )
			{
				m_camera.position = m_cameraPositionPath.nodes[0];
			} 
			frameDelay--;

			yield return null;
		}
		m_camera.position = m_cameraPositionPath.nodes[0];

		BlendCameraAnimation blendAnimation = GameManager.GetInstance.GetComponent<BlendCameraAnimation>();
		// Returns the blend to path mode after the camera is back on the node; ShowScreenSequence
		// had switched it to dynamic.
		blendAnimation.SetPath();

		m_canvasGroup.alpha = 0;
	}

	public void EnableMainMenu()
	{
		SoundManager.PlayClickSound( SoundManager.ClickSound.Menu );
		m_mainMenu.SetActive(true);
		m_lookInsideScreen.SetActive(false);
		m_parentGateVisible = false;
	}

	/// <summary>
	/// bookID must be a valid index into m_previewPages.
	/// </summary>
	public void EnableLookInside( int bookID )
	{
		SoundManager.PlayClickSound( SoundManager.ClickSound.Menu );

		m_lookInsideScreen.SetActive(true);
		m_mainMenu.SetActive(false);

		HorizontalScrollSnap scrollSnap = m_lookInsideScreen.GetComponentInChildren<HorizontalScrollSnap>();
		// Each opening starts at the first preview page.
		scrollSnap.GotoFirstScreen();

		for( int i=0; i<m_lookInsidePages.Length; i++ )
		{
			m_lookInsidePages[i].sprite = m_previewPages[bookID].m_sprites[i];
		}
	}

	public void OpenLink(string url)
	{
		GameObject cpGO = GameObject.FindGameObjectWithTag("ChildProtectGUI");
		if(cpGO != null) {
			ChildProtection cp = cpGO.GetComponent<ChildProtection>();
			if(cp != null) {
				SoundManager.PlayClickSound( SoundManager.ClickSound.Default );
				m_parentGateVisible = true;
				// The callback always returns to the main menu, and opens url only when the gate
				// reports success.
				m_parentGate.ShowChildProtectDialog(
					(bool success) =>
					{
						EnableMainMenu();
						if (success) 
						{
							Debug.Log("Open url: '" + url + "'");
							Application.OpenURL( url );
						}
						return;
					}
				);
			}
		}
		// Runs whether or not the gate was shown, hiding both panels while the dialog is up; the
		// callback's EnableMainMenu shows the menu again.
		ClearPromoScreen();
	}

	private void ClearPromoScreen()
	{
		m_lookInsideScreen.SetActive(false);
		m_mainMenu.SetActive(false);
	}
}
