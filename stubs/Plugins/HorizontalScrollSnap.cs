// Plugin stand-in for the UI extension package's HorizontalScrollSnap: page index paging by swipe
// or buttons; the pages do not move visually.
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
	public class HorizontalScrollSnap : MonoBehaviour
	{
		public System.Action m_OnPageChange;
		// the pages are its children
		public Transform m_content;

		private int m_currentPage;
		private bool m_pressed;
		private float m_pressX;

		void Awake()
		{
			if (m_content == null && transform.childCount > 0)
				m_content = transform.GetChild(0);
		}

		public int CurrentScreen() { return m_currentPage; }
		public void GotoFirstScreen() { SetPage(0); }
		public void NextScreen() { SetPage(m_currentPage + 1); }

		// A press and release that moved more than 10% of the screen width turns the page.
		void Update()
		{
			bool down, up;
			float x;
			if (Input.touchCount > 0)
			{
				Touch touch = Input.GetTouch(0);
				down = touch.phase == TouchPhase.Began;
				up = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
				x = touch.position.x;
			}
			else
			{
				down = Input.GetMouseButtonDown(0);
				up = Input.GetMouseButtonUp(0);
				x = Input.mousePosition.x;
			}
			if (down)
			{
				m_pressed = true;
				m_pressX = x;
			}
			else if (up && m_pressed)
			{
				m_pressed = false;
				float dx = x - m_pressX;
				if (Mathf.Abs(dx) > Screen.width * 0.1f)
					SetPage(dx < 0f ? m_currentPage + 1 : m_currentPage - 1);
			}
		}

		private void SetPage(int page)
		{
			int pageCount = m_content != null ? m_content.childCount : 0;
			page = Mathf.Clamp(page, 0, Mathf.Max(0, pageCount - 1));
			if (page == m_currentPage)
				return;
			m_currentPage = page;
			if (m_OnPageChange != null)
				m_OnPageChange();
		}
	}
}
