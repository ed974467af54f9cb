using UnityEngine;

public class Spinner : MonoBehaviour
{
	public float m_rotationSpeed = 0.1f;

	private float m_yRotation;

	// Update is called once per frame
	void Update ()
	{
        m_yRotation += m_rotationSpeed * Time.deltaTime;

        transform.rotation = Quaternion.Euler(0, m_yRotation, 0);
    }
}
