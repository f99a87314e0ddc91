/// <summary>
/// The bundle names of one group of assets.
/// </summary>
[System.Serializable]
public class AssetGroup
{
	public string m_name;
	public string[] m_bundleNames;
}
