/*
 * Base for cutscene steps stored as assets. Each step has a fixed set of generic bool, float, int,
 * string and reference slots, and a subclass decides what they mean; the Get_ properties give each
 * slot's label. A Cutscene calls Initialize(c) to bind the step and resolve indexed references,
 * then runs the Run coroutine. InitializeDefaultParams lets each subclass fill unset slots.
 */
using UnityEngine;
using System.Collections;

public abstract class CSE_Base : ScriptableObject {
	public bool m_blocking;
	public bool m_isActive;
	public bool m_bParam1;
	public bool m_bParam2;
	public bool m_bParam3;
	public float m_fParam1;
	public float m_fParam2;
	public int m_iParam;
	public string m_sParam;
	[SerializeField]
	public Transform m_trTarget;
	[SerializeField]
	public InteractionBase m_iaTarget;
	public int m_trRefIndex;
	public int m_iaRefIndex;
	
	protected Cutscene m_cutscene;

	/// <summary>
	/// Base labels are empty strings; a subclass overrides only the labels of slots it uses.
	/// </summary>
	public virtual string Get_blockParam			{ get { return string.Empty; } }
	public virtual string Get_bParam1				{ get { return string.Empty; } }
	public virtual string Get_bParam2				{ get { return string.Empty; } }
	public virtual string Get_bParam3				{ get { return string.Empty; } }
	public virtual string Get_fParam1				{ get { return string.Empty; } }
	public virtual string Get_fParam2				{ get { return string.Empty; } }
	public virtual string Get_iParam				{ get { return string.Empty; } }
	public virtual string Get_sParam				{ get { return string.Empty; } }
	public virtual string Get_trTarget				{ get { return string.Empty; } }
	public virtual string Get_iaTarget				{ get { return string.Empty; } }

	public abstract IEnumerator Run();
	
	public void Initialize()
	{
		InitializeDefaultParams();
	}
	
	public void Initialize(Cutscene c)
	{
		m_cutscene = c;
		
		// An index outside the cutscene's list, including a negative one, leaves the serialized
		// reference unchanged.
		if(m_trRefIndex >= 0 && m_trRefIndex < c.m_cseTransformList.Count)
		{
			m_trTarget = c.m_cseTransformList[m_trRefIndex];
		}

		if(m_iaRefIndex >= 0 && m_iaRefIndex < c.m_cseInteractionList.Count)
		{
			m_iaTarget = c.m_cseInteractionList[m_iaRefIndex];
		}

		// Defaults are applied after references are resolved, and again on every call.
		InitializeDefaultParams();
	}

	protected abstract void InitializeDefaultParams();

	public virtual string Name() { return "BASE"; }
	public virtual string FileName() { return "BASE"; }
}
