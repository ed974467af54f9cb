/*
 * Sequencer event that writes Value into the named Animator quaternion parameter when it fires and
 * on each processing step, keeping the previous value so that stopping or undoing the event can
 * restore it.
 */
using System;
using UnityEngine;

[USequencerFriendlyName("Set Mecanim Quaternion")]
[USequencerEvent("Animation (Mecanim)/Animator/Set Value/Quaternion")]
public class USSetAnimatorQuaternion : USEventBase
{
    public string valueName = string.Empty;
    public Quaternion Value = Quaternion.identity;
    /// <summary>
    /// Parameter value read when the event fired; UndoEvent puts it back.
    /// </summary>
    private Quaternion prevValue;

    /// <summary>
    /// Name hash kept from the last FireEvent or ProcessEvent, so UndoEvent addresses the same
    /// parameter without hashing again.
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

        // An empty name gets a warning and returns before any hash is taken, leaving the animator
        // untouched.
        if (valueName.Length == 0)
        {
            Debug.LogWarning("Invalid name passed to the uSequencer Event Set Float", this);
            return;
        }

        hash = Animator.StringToHash(valueName);
        prevValue = anim.GetQuaternion(hash);
        anim.SetQuaternion(hash, Value);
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
        anim.SetQuaternion(hash, Value);
    }

    public override void StopEvent()
    {
        // Stopping the event restores the earlier value, the same as undoing it.
        UndoEvent();
    }

    public override void UndoEvent()
    {
        var anim = AffectedObject.GetComponent<Animator>();
        if (!anim)
            return;
        // Returns quietly, with no warning, when there is no animator or no name.
        if (valueName.Length == 0)
            return;

        // Uses the hash stored by the last FireEvent or ProcessEvent, not a hash of the current
        // valueName.
        anim.SetQuaternion(hash, prevValue);
    }
}
