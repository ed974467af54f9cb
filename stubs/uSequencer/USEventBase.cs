// Stand-in for uSequencer's USEventBase: the base of timeline events, fired and processed by the USSequencer above them.
using UnityEngine;

public abstract class USEventBase : MonoBehaviour
{
	[SerializeField] float firetime = 0f;
	[SerializeField] float duration = 0f;

	internal bool m_fired;
	internal bool m_ended;

	public float FireTime { get { return firetime; } set { firetime = value; } }
	public float Duration { get { return duration; } set { duration = value; } }

	// The object of the timeline container this event sits in.
	public GameObject AffectedObject
	{
		get
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				USTimelineContainer c = t.GetComponent<USTimelineContainer>();
				if (c != null) return c.AffectedObject != null ? c.AffectedObject.gameObject : null;
			}
			return null;
		}
	}

	public abstract void FireEvent();
	public abstract void ProcessEvent(float runningTime);
	public virtual void StopEvent() { }
	public virtual void UndoEvent() { }
}
