/*
 * Hides the cursor, quits on Escape and spins every physics step; once play begins it hides the
 * title, swells at a slowing rate and adds droplets.
 */
using UnityEngine;

public class TitleSun : MonoBehaviour
{
	public GameObject title;
	
	float scale = 0.001f;
	
	public ParticleSystem droplets;
	
	void Start ()
	{
		Screen.showCursor = false;
	}
	
	void FixedUpdate()
	{
		
		if (Input.GetKey(KeyCode.Escape)) {
			Application.Quit();
		}
		
		
		if (!Player.gamestart) {
			
			title.GetComponent<Renderer>().enabled = false;
			
			scale *= 0.9995f;
			transform.localScale *= 1 + scale;
			
			droplets.emissionRate += 0.0003f;
			
		}
		
		
		transform.Rotate(0,0.25f,0);
	}
}
