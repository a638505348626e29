/*
 * Fills a glass while a "Beer"-tagged stream touches its trigger and declares the glass's owner
 * the winner once it is full. Entering shortens the stream and plays the fill sound, staying
 * lowers the shader's _FillAmount, and leaving restores the stream's long shape.
 */
using UnityEngine;

public class FillUpGlass : MonoBehaviour
{

    [SerializeField]
    private Renderer renderer;
    [SerializeField]
    private float fillSpeed;
    private float filled;
    private Character character;
    private AudioSource audioSource;
    void Start()
    {
        filled = 0;
        audioSource = GetComponent<AudioSource>();
        // Walks exactly five parents up, then searches ancestors, so this depends on the glass's
        // depth in the prefab hierarchy.
        character = transform.parent.parent.parent.parent.parent.GetComponentInParent<Character>();
    }

    void Update()
    {
        // Fullness is counted downward from 0; with fillSpeed 2 it takes 5 seconds of contact to
        // reach -10.
        if (filled <= -10f) {
            GameObject.FindGameObjectWithTag("RefillMinigame").GetComponent<RefillGameplaySection>().PlayerWon(character.GetPlayerNumber());
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Beer"))
        {
            Vector3 tempPos = other.transform.localPosition;
            other.transform.localPosition = new Vector3(tempPos.x, 1.81f, tempPos.z);
            other.transform.localScale = new Vector3(0.1f, 0.28f, 0.1f);
            audioSource.Play();
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Beer"))
        {
            filled -= fillSpeed * Time.deltaTime;
            renderer.material.SetFloat("_FillAmount", filled);
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.CompareTag("Beer"))
        {
            Vector3 tempPos = other.transform.localPosition;
            // These are the same position and scale RefillManager gives a newly opened stream.
            other.transform.localPosition = new Vector3(tempPos.x, 1.2f, tempPos.z);
            other.transform.localScale = new Vector3(0.1f, 0.87f, 0.1f);
        }
    }
}
