/*
 * Registers itself with MiniGameManager in Awake. StartGame loads its content through
 * SceneBundleManager and then takes MiniGameManager.CurrentGame as its mini game; StopGame unloads
 * the bundle.
 */
using UnityEngine;
using System.Collections;

public class MiniGamePlaceholder : MonoBehaviour 
{
    public bool m_isLoaded = false;
    public string m_minigameID;
    public string m_contentAssetBundleName;
    public AssetGroup m_contentAssetBundleGroup;
    public int m_gameBundleIndex = -1; // if set, selects gameBundle from group!
    
    public MiniGame m_miniGame;
    
    public GameObject[] m_iconGO;
    public InteractableMiniGameLauncher[] m_launcher;
    
    //UpdateMapIconsPositions
    public Vector3[] m_iconPositions = null;
    public Vector3[] m_triggerCAPosition = null;
    public Vector3[] m_triggerCAScale = null; 
    
    public InteractionBase m_triggerToInitMiniGame;
    public int m_triggerToInitMiniGameParameter;
    
    
	void Awake () 
    {			
        MiniGameManager.RegisterPlaceholder(this);	
	}
	
    public void StartGame()
    {
        StartCoroutine(LoadAsset());
    }
    
    public void StopGame()
    {
        UnloadAsset();
    }
    
    IEnumerator LoadAsset()
    {        
        // Waits for the LoadGameAsset coroutine, started on the bundle manager with this
        // placeholder, so CurrentGame is read only after loading ends.
        yield return SceneBundleManager.GetInstance.StartCoroutine("LoadGameAsset", this);
        
        m_miniGame = MiniGameManager.CurrentGame;
    }
    
    void UnloadAsset()
    {
        SceneBundleManager.UnloadGameBundle(this);
    }
}
