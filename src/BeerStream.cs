using UnityEngine;

public class BeerStream : MonoBehaviour
{

    [SerializeField]
    private float scrollSpeed ;
    private Renderer rend;
    // Start is called before the first frame update
    void Awake()
    {
        rend = GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // Displace texture
        float offset = scrollSpeed * Time.time;
        // Calling .material makes a copy of the material for this renderer.
        rend.material.SetTextureOffset("_MainTex", new Vector2 (0, offset));
    }
}
