/*
 * Sequencer event that writes Value into the named Animator vector parameter when it fires and on
 * each processing step, saving the previous value so that stop or undo can write it back.
 */
using System;
using UnityEngine;

[USequencerFriendlyName("Set Mecanim Vector")]
[USequencerEvent("Animation (Mecanim)/Animator/Set Value/Vector")]
public class USSetAnimatorVector : USEventBase
{
    public string valueName = string.Empty;
    public Vector3 Value = Vector3.zero;
    /// <summary>
    /// Vector read from the parameter when the event fired; UndoEvent restores it.
    /// </summary>
    private Vector3 prevValue;

    /// <summary>
    /// Hash of valueName saved on each write so UndoEvent reaches the same parameter.
    /// </summary>
    private int hash;

    public override void FireEvent()
    {
        var anim = AffectedObject.GetComponent<Animator>();
        if (!anim)
        {
            Debug.LogWarning("Affected Object has no Animator component, for uSequencer Event", this);
            return;
        }

        // An empty name is rejected with a warning before hashing, so the animator is not changed.
        if (valueName.Length == 0)
        {
            Debug.LogWarning("Invalid name passed to the uSequencer Event Set Float", this);
            return;
        }

        hash = Animator.StringToHash(valueName);
        prevValue = anim.GetVector(hash);
        anim.SetVector(hash, Value);
    }

    public override void ProcessEvent(float runningTime)
    {
        var anim = AffectedObject.GetComponent<Animator>();
        if (!anim)
        {
            Debug.LogWarning("Affected Object has no Animator component, for uSequencer Event", this);
            return;
        }

        if (valueName.Length == 0)
        {
            Debug.LogWarning("Invalid name passed to the uSequencer Event Set Float", this);
            return;
        }

        hash = Animator.StringToHash(valueName);
        anim.SetVector(hash, Value);
    }

    public override void StopEvent()
    {
        // Stopping behaves as an undo and puts the saved vector back.
        UndoEvent();
    }

    public override void UndoEvent()
    {
        var anim = AffectedObject.GetComponent<Animator>();
        if (!anim)
            return;
        // Undo skips silently, with no warning, when the animator or the name is missing.
        if (valueName.Length == 0)
            return;

        // Writes through the saved hash, so it goes to the parameter that was last written.
        anim.SetVector(hash, prevValue);
    }
}
