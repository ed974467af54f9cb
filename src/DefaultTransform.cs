/*
 * Records the rest pose of captureObjects, then samples the first frame of each animation clip and
 * stores, per clip, how far that frame moves each object from rest. Every LateUpdate, after
 * animation has posed the objects, it multiplies in the stored rest rotation and adds the playing
 * clip's offset.
 */
using System.Collections.Generic;
using UnityEngine;

public class DefaultTransform : MonoBehaviour
{
    private Quaternion[] rotationVectors;
    private Dictionary<string, Vector3[]> translateVectors;
    public GameObject[] captureObjects = new GameObject[3];

    // Use this for initialization
    void Awake()
    {
        rotationVectors = new Quaternion[captureObjects.Length];

        // original sample animation state is grabbed
        Vector3[] defaultPoseVectors = new Vector3[captureObjects.Length];
        for (int i = 0; i < captureObjects.Length; i++)
        {
            rotationVectors[i] = captureObjects[i].transform.localRotation;
            defaultPoseVectors[i] = captureObjects[i].transform.localPosition;
        }
        // There is one entry per clip, keyed by clip name, so a later clip with the same name
        // overwrites an earlier one.
        translateVectors = new Dictionary<string, Vector3[]>(gameObject.animation.GetClipCount());
        foreach (AnimationState animState in gameObject.animation)
        {
            // each animation is sampled a beginning and the localposition grabbed
            gameObject.SampleAnimation(animState.clip, 0);
            Vector3[] vecs = new Vector3[captureObjects.Length];
            for (int i = 0; i < captureObjects.Length; i++)
            {
                Vector3 localPos = captureObjects[i].transform.localPosition;
                // The offset is rest minus first frame: an object resting at (0,0,0) that a clip
                // starts at (0,1,0) gets (0,-1,0).
                vecs[i] = defaultPoseVectors[i] - localPos;
            }
            translateVectors[animState.clip.name] = vecs;
        }
        // original position is restored
        for (int i = 0; i < captureObjects.Length; i++)
        {
            captureObjects[i].transform.localRotation = rotationVectors[i];
            captureObjects[i].transform.localPosition = defaultPoseVectors[i];
        }
    }

    void LateUpdate()
    {
        for (int i = 0; i < captureObjects.Length; i++)
        {
            // Runs after animation, so the corrections land on top of this frame's pose.
            captureObjects[i].transform.localRotation *= rotationVectors[i];
            // animation.clip's name must be one of the sampled clips, or the Dictionary lookup
            // throws KeyNotFoundException.
            captureObjects[i].transform.localPosition += translateVectors[animation.clip.name][i];
        }
    }
}
