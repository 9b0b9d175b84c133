/*
 * Each physics step turns the object to face along the first found camera's view direction.
 */
using UnityEngine;

public class Billboard : MonoBehaviour {

	private Camera m_Camera;

	public void FixedUpdate()
	{
		if (m_Camera == null)
			m_Camera = FindObjectOfType<Camera> ();
		else
			transform.LookAt(transform.position - m_Camera.transform.forward, m_Camera.transform.up);
	}
}
