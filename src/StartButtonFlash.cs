/*
 * Plays the first animation of the attached PackedSprite at random intervals, only while the game
 * is in the menu state; without a PackedSprite the component disables itself.
 */
using UnityEngine;
using System.Collections;

public class StartButtonFlash : MonoBehaviour
{
    public float m_minTime = 5.0f;
    public float m_maxTime = 8.0f;

    private PackedSprite ps;

    void Start()
    {
        ps = this.GetComponent(typeof(PackedSprite)) as PackedSprite;

        if (ps == null)
        {
            Debug.LogError("No packedSprite to flash... ;)");
            enabled = false;
            return;
        }

        StartCoroutine(RandomFlash());
    }

    IEnumerator RandomFlash()
    {
        while (true)
        {
            while (GameManager.GetInstance.GameState != GameManager.GameStates.Menu)
            {
                yield return null;
            }
            
            ps.PlayAnim(0);
            // Waits a random time between the two fields before checking again.
            yield return new WaitForSeconds(Random.Range(m_minTime, m_maxTime));
        }
    }
}
