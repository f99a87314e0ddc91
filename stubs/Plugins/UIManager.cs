// Plugin stand-in for the sprite/GUI package's UIManager: only the input block flag the scripts set.
using UnityEngine;

public class UIManager : MonoBehaviour
{
	public bool blockInput;
}
