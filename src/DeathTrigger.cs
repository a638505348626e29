/*
 * When a collider with a Character in its parent chain enters the trigger, plays this object's
 * sound and sends that first Character's player to spawn.
 */
using UnityEngine;

public class DeathTrigger : MonoBehaviour
{
    private AudioSource audioSource;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    private void OnTriggerEnter(Collider other)
    {
        Character[] victims = other.GetComponentsInParent<Character>();
        if (victims.Length > 0)
        {
            audioSource.Play();
            GameManager.PlayerToSpawn(victims[0].GetPlayerNumber());
        }
    }
}
