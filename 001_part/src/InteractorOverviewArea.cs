using UnityEngine;

public class InteractorOverviewArea : Interactor
{
	public static int GetLayer { get { return 8; } }
	public static void EnableArea() { }
	public static void DisableArea() { }
}
