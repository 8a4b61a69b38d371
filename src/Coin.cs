/*
 * Hides and respawns a coin on a FixedUpdate countdown while Player.gamestart is false, and draws
 * credits or the final score through GUI. A pickup hides it for delay steps. It then reappears
 * near the camera for longdelay steps and hides again if not taken.
 */
using UnityEngine;

public class Coin : MonoBehaviour {
	public GameObject camerap;
	public AudioClip pickup;
	public int delay = 120;
	public int longdelay = 600;
	private int countdown;
	
	public GUIStyle style;
	public GUIStyle credits_style;
	public GUIStyle credits_style2;
	
	public void pickCoin () {
		transform.renderer.enabled = false;
		AudioSource.PlayClipAtPoint(pickup, transform.position, 2F);
		countdown = delay;
	}
	
	// Update is called once per physics update.
	void FixedUpdate () {
		
		if(!Player.gamestart)
		{
			
		
		if (countdown > 0)
		{
			countdown--;
		}
		else if (!renderer.enabled)
		{
			// Places the coin within 0.85 units either side of the camera's x, at a fixed height.
			transform.position = new Vector3(camerap.transform.position.x + Random.Range(-0.85f, 0.85f), 0.59f, 0f);
			renderer.enabled = true;
			countdown = longdelay;
		}
		else if (renderer.enabled){
			// Not picked up in time, so it hides for delay steps before respawning.
			transform.renderer.enabled = false;
			countdown = delay;
		}
		}
		
	}
	
	 void OnGUI () {
		
		if(Player.gamestart)
		{
		
		// Scales GUI coordinates from an 800x600 layout to the current screen.
		float width = (Screen.width / 800f);
		float height = (Screen.height / 600f);        
    		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3(width, height, 1f));
		
		GUI.Label(new Rect (150, 340, 0, 0), "Art: Jane Doe\nCode: John Roe\nAudio: Alex Smith",credits_style);
		GUI.Label(new Rect (600, 320, 0, 0), "Voice Acting: \nSam Lee\nPat Gray\nJohn Roe\nJane Doe",credits_style2);
		}
		
		if(Player.gameover)
		{
			float width = (Screen.width / 800f);
			float height = (Screen.height / 600f);        
    		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3(width, height, 1f));
			
			GUI.Label(new Rect(400, 200, 0, 0), "TOTAL SCORE:\n" + Player.totalscore + "$",style);
		}
	 }
}
