/*
 * Three enums naming game events, user payment status and device kinds.
 */
namespace RenmeRia
{
	public enum GameEvent
	{
		MiniGameCompleted,
		StageVisited
	}

	public enum UserType
	{
		nonPaying,
		paying
	}

	public enum DeviceType
	{
		iPhoneClassic,
		iPhone4inch,
		iPad
	}
}
