/*
 * Toggles a separate assigned object on and off, and plays a one-shot burst on the ParticleSystem
 * of this component's own object, which Start caches.
 */
using UnityEngine;

public class ParticleActivator : MonoBehaviour {
	
	public GameObject m_particleObject;
	
	private ParticleSystem m_particleSystem;

	// Use this for initialization
	void Start () {

		m_particleSystem = particleSystem;

	}

	public void ActivateParticles() {
		m_particleObject.SetActive(true);
	}
	
	public void DeactivateParticles() {
		m_particleObject.SetActive(false);
	}
	
	public void OneShotParticles() {
		if (m_particleSystem != null) {
			m_particleSystem.Play();
		}
	}
}
