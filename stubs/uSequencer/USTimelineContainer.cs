// Stand-in for uSequencer's USTimelineContainer: groups a sequence's timelines for the one object they affect.
using UnityEngine;

public class USTimelineContainer : MonoBehaviour
{
	[SerializeField] Transform affectedObject;

	public Transform AffectedObject { get { return affectedObject; } set { affectedObject = value; } }
}
