/*
 * Timeline event that resolves componentName to a type and sets that component's enabled flag to
 * Enable, either on this event's own GameObject or on otherObject.
 */
using UnityEngine;

[USequencerEvent("Component/EnableDisableComponent")]
[USequencerFriendlyName("Enable Disable Component")]
public class DisableEnableComponentJD : USEventBase {
	public GameObject otherObject;
	public bool thisObject = true;
 	public string componentName;
	public bool Enable;
	
	public override void FireEvent()
	{
		System.Type type = System.Type.GetType(componentName);
		if(thisObject){
			// The cast admits only MonoBehaviour components; any other kind of component, or a
			// missing one, gives null and is skipped.
			MonoBehaviour component = base.gameObject.GetComponent(type) as MonoBehaviour;
			if(component != null){
				component.enabled = Enable;
			}
		}else{
			if(otherObject != null){
				MonoBehaviour component = otherObject.GetComponent(type) as MonoBehaviour;
				if(component != null){
					component.enabled = Enable;    
				}
			}
				
		}
	}

	public override void ProcessEvent(float deltaTime)
	{
	}
	
}
