/*
 * Holds an image URL, a target GameObject and a WWW request slot as one serializable record, with
 * no behaviour of its own.
 */
using UnityEngine;

[System.Serializable]
public class WebToolTexture
{
    public string m_imageUrl;
    public GameObject m_material;
    public WWW m_www;
}
