/*
 * Adds itself to the game manager's storage list on start and removes itself when destroyed.
 */
using UnityEngine;

public class Storage: Building
{
    public void Start()
    {
        GameManager.Instance.storages.Add(this);
    }

    public override void Interact()
    {
    }

    public void OnDestroy()
    {
        print("Storage has been destroyed!");
        GameManager.Instance.storages.Remove(this);
    }
}
