// Plugin stand-in for the TestFlight SDK: a passed checkpoint is logged, nothing is reported.
using UnityEngine;

public static class TestFlightSDK
{
	public static void PassCheckpoint(string checkpointName)
	{
		Debug.Log("TestFlight checkpoint passed: " + checkpointName);
	}
}
