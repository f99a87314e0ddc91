/// <summary>
/// Result of StageLoader.LoadStage: starts as loading and ends as success or error.
/// </summary>
public class LoadFeedback
{
	public enum status
	{
		loading,
		success,
		error
	}

	public status m_Status = status.loading;
}
