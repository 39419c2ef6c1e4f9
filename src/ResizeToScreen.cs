/*
 * Stretches the sprite over the orthographic view: world width is height times screen aspect, and
 * dividing by the sprite's bounds turns world size into scale.
 */
using UnityEngine;

public class ResizeToScreen : MonoBehaviour
{
	private void Start()
	{
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		float height = Camera.main.orthographicSize * 2;
		float width = height / (Screen.height * 0.01f) * (Screen.width * 0.01f);
		transform.localScale = new Vector3(width / spriteRenderer.sprite.bounds.size.x, height / spriteRenderer.sprite.bounds.size.y, transform.localScale.z);
	}
}
