/*
 * On interaction, this hands itself to the scene's PlayerCamera. Start falls back to a child named
 * FocusPoint when no focus point is assigned.
 */
using UnityEngine;

public class Talkable : MonoBehaviour, IInteractable
{
    public TextAsset dialogue;
    public Transform focusPoint;

    void Start()
    {
        if(focusPoint == null)
            focusPoint = transform.Find("FocusPoint");
    }
    public void Interact()
    {
        FindObjectOfType<PlayerCamera>().Interact(this);
    }
}
