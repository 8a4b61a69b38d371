/*
 * Cycles a shared material's texture through a columns-by-rows grid of tiles, stepping from start
 * up to end minus one at framesPerSecond.
 */
using UnityEngine;

public class AnimateTiledTexture : MonoBehaviour {
	private float time = 0;
	public int columns  = 2;
	public int rows = 2;
	public float framesPerSecond = 10.0f;
	public int start = 1;
	public int end = 2;
	
	[HideInInspector]
	public int index = 28;
	
	
	// Use this for initialization
	private void Start () {
		index = start;
		Vector2 size = new Vector2 (1.0f / columns, 1.0f / rows);
		renderer.sharedMaterial.SetTextureScale ("_MainTex", size);
		
	}
	
	private void FixedUpdate() {
		// Adds a constant 1/60 second per call, whatever the physics timestep is.
		time += 0.0166666666666666f;
		while(time > (1.0F/framesPerSecond)) {
			time -= (1.0F/framesPerSecond);
			index++;
			if (index >= end){
				index = start;
			}
			if (index < start)
			{
				index = start;
			}
			// x is (index % columns)/columns and y is row/rows; with 2 columns and 2 rows, index 3
			// gives offset (0.5, 0.5).
			Vector2 offset = new Vector2 (((float)index / columns) - index/columns, (float)(index/columns) / rows);
			renderer.sharedMaterial.SetTextureOffset ("_MainTex", offset);
			
		}
	}
}
