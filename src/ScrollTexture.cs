/*
 * Each frame, sets the sprite material's _MainTex x offset from elapsed game time rather than
 * adding up steps, so speed 0.5 at 10 s gives 5.
 */
using UnityEngine;

public class ScrollTexture : MonoBehaviour
{
    SpriteRenderer rend;
    public float scrollSpeed = 0.5f;
    // Use this for initialization
    void Start ()
    {
        rend = GetComponent<SpriteRenderer>();
    }
    void Update ()
    {
        float offset = Time.time * scrollSpeed;
        rend.material.SetTextureOffset("_MainTex", new Vector2(offset,0));
    }
}
