/*
 * Runs the refill minigame's taps: one randomly chosen beer stream is active at a time, and the
 * choice changes every timeBetweenTaps seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RefillManager : MonoBehaviour
{

    [SerializeField]
    private GameObject[] beerStreams;
    [SerializeField]
    private float timeBetweenTaps;

    public void StartMinigame()
    {
        StartCoroutine(OpenTap());
    }
    private IEnumerator OpenTap()
    {
        // Disable all streams
        foreach (GameObject go in beerStreams)
        {
            go.SetActive(false);
        }
        // Select a random stream to activate
        int random = Random.Range(0, beerStreams.Length);
        beerStreams[random].SetActive(true);
        Vector3 tempPos = beerStreams[random].transform.localPosition;
        beerStreams[random].transform.localPosition = new Vector3(tempPos.x, 1.2f, tempPos.z);
        // These are the same long-stream values FillUpGlass restores when the stream leaves a
        // glass.
        beerStreams[random].transform.localScale = new Vector3(0.1f, 0.87f, 0.1f);
        // Wait the time between taps
        yield return new WaitForSeconds(timeBetweenTaps);
        // Actualize
        StartCoroutine(OpenTap());
    }
}
