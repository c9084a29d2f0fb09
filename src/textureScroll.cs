/*
 * Scrolls the renderer's main texture horizontally by scrollSpeed UV units per second, with the
 * offset derived from total game time.
 */
using UnityEngine;

public class textureScroll : MonoBehaviour {

	public Renderer rend;
	public float scrollSpeed = 0.5f;
	void Start() {
		rend = GetComponent<Renderer>();
	}
	void Update() {
		float offset = Time.time * scrollSpeed;
		rend.material.mainTextureOffset = new Vector2(offset, 0);
	}
}
