using UnityEngine;

namespace RenmeRia
{
	public class RDWebManagerAsyncTask : MonoBehaviour
	{
		private static RDWebManagerAsyncTask s_instance;

		public static RDWebManagerAsyncTask Instance { get { return s_instance; } }

		public void UpdateClientBehaviour() { }
		public void ShowPopupWithDelay(int seconds) { }
	}
}
