// Stand-in for uSequencer's event attributes: they mark an event class with its editor menu path and display name (nothing reads them here).
using System;

[AttributeUsage(AttributeTargets.Class)]
public class USequencerEventAttribute : Attribute
{
	public USequencerEventAttribute(string eventPath) { }
}

[AttributeUsage(AttributeTargets.Class)]
public class USequencerFriendlyNameAttribute : Attribute
{
	public USequencerFriendlyNameAttribute(string friendlyName) { }
}
