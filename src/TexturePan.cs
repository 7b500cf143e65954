/*
 * Scrolls the main texture vertically at scrollSpeed units per second of game time.
 */
using UnityEngine;

public class TexturePan : MonoBehaviour
{
    public float scrollSpeed = 1f;
    private Renderer rend;

    void Start()
    {
        rend = GetComponent<Renderer>();
    }

    void Update()
    {
        float offset = Time.time * scrollSpeed;
        // Renderer.material gives this renderer its own material instance, so other objects that
        // share the material don't scroll.
        rend.material.SetTextureOffset("_MainTex", new Vector2(0, offset));
    }
}
