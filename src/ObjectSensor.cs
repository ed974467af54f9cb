/*
 * A trigger that reports objects entering and leaving it. ObjectDetected and ObjectUndetected go
 * with this sensor to m_objectToMessage, or, when none is set, up the sensor's own parent chain to
 * the AI that owns it. Only objects carrying one of m_tagsToDetect count; an empty list counts
 * every object. LastDetectedObject is the last object that entered.
 */
using UnityEngine;

public class ObjectSensor : MonoBehaviour
{
	public string sensorName;
	public string[] m_tagsToDetect = {"Player"};
	public GameObject m_objectToMessage;
	
	private GameObject m_lastDetectedObject;
	
	public GameObject LastDetectedObject
	{
		get { return m_lastDetectedObject; }
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(!CanDetect(other))
		{
			return;
		}
		
		m_lastDetectedObject = other.gameObject;
		Report("ObjectDetected");
	}
	
	void OnTriggerExit(Collider other)
	{
		if(!CanDetect(other))
		{
			return;
		}
		
		Report("ObjectUndetected");
	}
	
	bool CanDetect(Collider other)
	{
		bool canDetect = m_tagsToDetect.Length == 0;
		if(!canDetect)
		{
			string tagCheck = other.tag;
			foreach(string validTag in m_tagsToDetect)
			{
				canDetect |= (validTag == tagCheck);
			}
		}
		
		return canDetect;
	}
	
	void Report(string message)
	{
		if(m_objectToMessage != null)
		{
			m_objectToMessage.SendMessage(message, this, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			SendMessageUpwards(message, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
