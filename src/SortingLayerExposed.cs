/*
 * Scales a sprite and sets its sorting order from an order index, using the depth parameters of
 * the Settings object, either at once or animated over time. ScaleByTime records the start and
 * target scale and arms the animation, which Update advances each frame only while
 * EnableAutoScaling is on and the renderer has a sorting layer name. Mirroring is kept by carrying
 * over the sign of the current x and y scale.
 */
using UnityEngine;

public class SortingLayerExposed : MonoBehaviour
{


    public bool EnableAutoScaling = false;


    private bool m_updateScaling;
    private float m_duration;
    private int m_targetOrderIndex;
    private float m_startScaling;
    private float m_currProgress;
    private float m_targetScaling;

    public int TargetOrderIndex
    {
        get { return m_targetOrderIndex; }
    }

	void Start ()
    {
        m_updateScaling = false;

    }

    void Update()
    {
        if(EnableAutoScaling &&  renderer.sortingLayerName != string.Empty)
        {
            if (m_updateScaling)
            {
                // With a duration of 2, progress grows by half per second of frame time; a zero
                // duration finishes in the first frame.
                float velo = 1 / m_duration;

                m_currProgress += Time.deltaTime * velo;


                // Lerp clamps the progress, so the scale stops at the target, or at 1.
                float scale = Mathf.Lerp(m_startScaling, m_targetScaling, m_currProgress);

                // Ends the animation once the target is reached or the scale would pass full size,
                // capping it at 1.
                if (scale >= 1.0f || m_currProgress >= 1.0f)
                {
                    scale = Mathf.Min(scale, 1.0f);
                    m_updateScaling = false;
                }


                Vector3 newScale = new Vector3(scale, scale, 1);

                if (this.transform.localScale.x < 0)
                    newScale.x *= -1;

                if (this.transform.localScale.y < 0)
                    newScale.y *= -1;

                this.transform.localScale = newScale;
                // The sorting order switches halfway through, so the sprite changes layer
                // mid-scale.
                if (m_currProgress >= 0.5f)
                {
                    this.renderer.sortingOrder = m_targetOrderIndex;
                }
            }
        }
    }

    public void ScaleInstant(int newOrder)
    {
        GameObject settings = GameObject.Find("Settings");

        if (settings != null && settings.GetComponent<Settings>() != null)
        {
            Settings script = settings.GetComponent<Settings>();

            float diff = script.MinDepthScaling - script.MaxDepthScaling;
            float maxOrderIndex = script.MaxOrderIndex;


            // Maps the order index linearly to scale: with the defaults 5, 0.75 and 0.35, index 5
            // gives 0.75, index 0 gives 0.35, 0.08 per step.
            m_targetScaling = script.MinDepthScaling - (diff / maxOrderIndex) * (maxOrderIndex - newOrder);

            Vector3 newScale = new Vector3(m_targetScaling, m_targetScaling, 1);

            if (this.transform.localScale.x < 0)
                newScale.x *= -1;

            if (this.transform.localScale.y < 0)
                newScale.y *= -1;

            this.transform.localScale = newScale;

            this.renderer.sortingOrder = newOrder;
        }
    }

    public void ScaleByTime(int newOrder, float duration)
    {
        GameObject settings = GameObject.Find("Settings");

        if (settings != null && settings.GetComponent<Settings>() != null)
        {
            Settings script = settings.GetComponent<Settings>();

            float diff = script.MinDepthScaling - script.MaxDepthScaling;
            float maxOrderIndex = script.MaxOrderIndex;

            m_startScaling = this.transform.localScale.y;
            m_targetScaling = script.MinDepthScaling - (diff / maxOrderIndex) * (maxOrderIndex - newOrder);

            m_duration = duration;
            m_updateScaling = true;

            m_targetOrderIndex = newOrder;
            m_currProgress = 0;
        }
    }
	
}
