/*
 * Base for interactable objects: it registers with InteractionHandler in Awake, unregisters in
 * OnDestroy, and fires onInteract when Interact is called; overrides must call base to keep the
 * registration.
 */
using UnityEngine;
using UnityEngine.Events;
public class Interactable : MonoBehaviour {
	public UnityEvent onInteract;
	//Just in case something needs to be prioritized
	public float extraPrioritize;
	public bool canInteract = true;

	//interact something
	public virtual void Interact(){
		onInteract.Invoke();
	}

	public virtual void Awake(){
		InteractionHandler.RegisterInteractable(this);
	}
	public virtual void OnDestroy(){
		InteractionHandler.UnregisterInteractable(this);
	}
}
