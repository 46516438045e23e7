/*
 * Scrolls the sprite's material texture sideways from game time, so speed 0.5 gives an offset of
 * 2.0 after four seconds.
 */
using UnityEngine;


public class Parallax : MonoBehaviour {
    SpriteRenderer rend;
    public float speed = 0.5f;
    Vector2 savedOffset = new Vector2(0f, 0f);
    void Start(){
        rend = GetComponent<SpriteRenderer>();
    }
    void Update(){
        savedOffset.x = Time.time  * speed;
		
        rend.material.mainTextureOffset = savedOffset;
    }
}
