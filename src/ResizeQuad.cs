/*
 * Scales the quad to cover the orthographic camera's whole view at screen aspect.
 */
using UnityEngine;

public class ResizeQuad : MonoBehaviour {
	void Start(){
		float height = Camera.main.orthographicSize * 2f;		
		float width = height * Screen.width / Screen.height;		
		transform.localScale = new Vector3(width, height, 1f);		
	}
}
