/*
 * Tracks the object's active checkpoint. Start creates a checkpoint at the object's starting
 * position and sends OnCheckPointEntered to its own object, so a spawn point exists before any
 * checkpoint trigger is touched.
 */
using UnityEngine;


/// <summary>
/// Owns a checkpoint. Calls OnCheckPointEntered on game objects when they should update their checkpoints
/// </summary>
public class CheckpointManager : MonoBehaviour 
{
    private Checkpoint m_activeCheckpoint;

    public Checkpoint ActiveCheckpoint { get { return m_activeCheckpoint; } }

    void Start()
    {
        GameObject checkPointGO = new GameObject("CheckPoint-Start");
        checkPointGO.transform.position = transform.position;
        Checkpoint startCheckpoint = checkPointGO.AddComponent<Checkpoint>();
        startCheckpoint.m_spawnPoint = checkPointGO.transform;
        SendMessage("OnCheckPointEntered", startCheckpoint);
    }

    public void MoveObjectToCheckpoint()
    {
        // Teleports the object to the active checkpoint's spawn point; Start must have run first.
        transform.position = m_activeCheckpoint.m_spawnPoint.position;
    }

    private void OnCheckPointEntered( Checkpoint checkpoint )
    {
        m_activeCheckpoint = checkpoint;
    }
}
