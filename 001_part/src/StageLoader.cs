using UnityEngine;
using System.Collections;

public class StageLoader : MonoBehaviour
{
	public LoadFeedback LoadStage(string stageName) { return new LoadFeedback(); }
	public GameObject SwitchStage(string stageName) { return null; }
	public void PrepareLoadIcon(bool show) { }
	public void DisableLoadIcon() { }
}
