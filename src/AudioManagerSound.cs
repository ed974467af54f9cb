using UnityEngine;

public class AudioManagerSound : MonoBehaviour 
{
    public AudioManager m_audioManager;
    public AudioManager.AudioSourceElementMap m_audioElemMap;
    public Transform m_parent;
    public Vector3 m_offset;

    void LateUpdate()
    {
        // if audio element map is still playing, keep position synced for parent
        if( m_audioElemMap.m_audioElement.m_audioPlaying && m_parent != null )
        {
            transform.position = m_offset + m_parent.position;
        }
    }

    void OnDestroy()
    {
        m_audioManager.Stop(m_audioElemMap);
    }
}
