// Plugin stand-in for UI Extensions' HorizontalScrollSnap.
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
	public class HorizontalScrollSnap : MonoBehaviour
	{
		public System.Action m_OnPageChange;

		public int CurrentScreen() { return 0; }
		public void GotoFirstScreen() { }
	}
}
