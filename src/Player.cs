/*
 * Drives one player character: reads its input device, moves it by friction against surfaces,
 * handles jumps, parachute drops and coin pickup, and draws its score. All instances share a
 * static queue that decides who drops in next. A player drops when it reaches the head of the
 * queue, has pressed Action1 and has waited out its respawn delay, and it rejoins the queue after
 * falling below y = 0. Shared static state also drives game start, game over and the level reload.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
	/// <summary>
	/// Shared by every Player; the head of the queue drops in next, and four queued entries after
	/// play has begun ends the game.
	/// </summary>
	static Queue<GameObject> spawnlist;
	/// <summary>
	/// queuetimer counts distinct frames rather than physics steps: frame holds the last frame
	/// counted, so several players ticking in one frame add only one.
	/// </summary>
	static int queuetimer = 0,frame;
		
	public static bool gamestart = true,gameover;	
	
	static bool angrysound, angrysound2;
	public AudioClip splashaudio, spawnaudio;
	public GameObject sprite;
	/// <summary>
	/// Physics steps a player must spend out of play before it may drop in again.
	/// </summary>
	public int respawn = 420;

	public int input;
	public int alt_input; 	
	public GameObject coin;
	float movement;
	bool onground, jumping, sliding, above, inqueue, parachute;
		
	public float drag_resist = 0.9f;
	public float air_control = 0.1f;
	
	public float speed = 1f;
	public float friction = 0.02f;
	public float jump_power = 1f;
	public float bounce_power = 0.5f;	
	
	/// <summary>
	/// Applied to friction and air_control every step once play begins; 0.999933 to the power 10000
	/// is about 0.51, so traction roughly halves.
	/// </summary>
	public float decay_rate = 0.999933f;
	
	public string name;
	
	public GameObject splash, coinget;
	int respawnwait;
	
	public AudioClip[] jumpsounds;
	public AudioClip[] angrysounds;
	int score;
	public static int totalscore;
	
	public int GUIposX, GUIposY;
	public GUIStyle style, style2;
	int scored;
	/// <summary>
	/// Counts steps since a coin was lost; starting at 9999 keeps the "-1" label hidden until the
	/// first loss.
	/// </summary>
	int lostcoin = 9999;
	int gameovertime = 240;
		
	void OnGUI()
	{
		
		float ratiox = Screen.width / 800.0f;
   		float ratioy = Screen.height    / 600.0f;

   		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity,
                         new Vector3 (ratiox, ratioy, 1));
		
		if (scored > 0) {
				style.fontStyle = FontStyle.Bold;
		} else {
				style.fontStyle = FontStyle.Normal;
		}
		
		if (score < 10) {
				GUI.Label (new Rect (GUIposX, GUIposY, 0, 0), name + ":  " + score + "$", style);
		} else {
				GUI.Label (new Rect (GUIposX, GUIposY, 0, 0), name + ": " + score + "$", style);
		}
		
		// The label's y subtracts lostcoin, so it rises one pixel per step for 30 steps.
		if (lostcoin < 30) {
				
				GUI.Label (new Rect (GUIposX, GUIposY - 30 - lostcoin, 0, 0), "    -1", style);
		}
		
		if (!above && !gameover) {	
			// Blinks: frameCount % 120 is above 60 for 59 of every 120 frames.
			if (!inqueue && Time.frameCount % 120 > 60) {
				GUI.Label (new Rect (GUIposX, GUIposY + 35, 0, 0), "press", style2);
				GUI.Label (new Rect (GUIposX, GUIposY + 55, 0, 0), "button", style2);
			}
			if (inqueue) {
				GUI.Label (new Rect (GUIposX, GUIposY + 35, 0, 0), "please", style2);
				GUI.Label (new Rect (GUIposX, GUIposY + 55, 0, 0), "wait...", style2);
			}
		}
		
	}
	
	void Start ()
	{
	
		// Falls back to alt_input when no device exists at index input, for example input 2 with
		// only two devices.
		if (InputManager.inputDevices.Count < input+1) {
				input = alt_input;
		}
		
		totalscore = 0;
		
		if (spawnlist == null) {
				spawnlist = new Queue<GameObject>(); 
		}
		
		gameover = false;
		gamestart = true;
			
		// The timer starts at 45 so the first drop needs only one more counted frame; respawnwait
		// starts at respawn for the same reason.
		queuetimer = 45;
		
		respawnwait = respawn;
		
		spawnlist.Enqueue(this.gameObject);
		inqueue = false;
	}
	void doCoin ()
	{
		scored--;
		lostcoin ++;
		
		// A coin is picked up within about 0.081 units (squared distance under 0.0066) if it is
		// visible; scored = 9 keeps the label bold for nine steps.
		if ((transform.position - coin.transform.position).sqrMagnitude < 0.0066 && coin.GetComponent<Renderer>().isVisible) {
			coin.GetComponent<Coin>().pickCoin();
			score++;
			totalscore ++;
			scored = 9;
			Instantiate(coinget, coin.transform.position + Vector3.back * 2, Quaternion.Euler(-90,0,0));
		}
	}
	
	void doCollisions ()
	{
		
	}
	
	void FixedUpdate()
	{	
		
		// Tilts child 1 against horizontal speed: a velocity.x of 0.5 gives 270 - 20 = 250
		// degrees.
		transform.GetChild(1).rotation = Quaternion.Euler(new Vector3(270 - GetComponent<Rigidbody>().velocity.x * 40,-90,90));
		
		if (frame != Time.frameCount) {
				frame = Time.frameCount;
				queuetimer ++;
					// Once the game-over countdown passes gameovertime counted frames, the static
					// queue is nulled so Start builds a new one after the reload.
					if (spawnlist.Count == 4 && !gamestart) {
							if (!gameover) {
									gameover = true;
									queuetimer = 0;
							}
							if (gameover && queuetimer > gameovertime) {
								spawnlist = null;
								Application.LoadLevel(0);
							}
					}	
			}

		
		if (above) {
			
			// Falling below y = 0 ends the turn: the player rejoins the back of the queue and must
			// press Action1 again.
			if (transform.position.y < 0)
			{
				
				Instantiate(splash, new Vector3(transform.position.x, 0 ,0), Quaternion.Euler(-90,0,0));
				
				AudioSource.PlayClipAtPoint(splashaudio, transform.position, 0.66f);
				
				above = false;
				spawnlist.Enqueue(this.gameObject);
				inqueue = false;
			}
		} else {
			if (!inqueue && InputManager.inputDevices[input].GetButton(ButtonType.Action1)) {
				inqueue = true;	
				
				
			}
			
			respawnwait ++;
			
			// Only the queue head may drop, after its respawn delay, more than 45 counted frames
			// after the last drop, and before game over.
			if (spawnlist != null && respawnwait > respawn && queuetimer > 45 && spawnlist.Peek() == this.gameObject && !gameover) {
				
				// A head that has not pressed Action1 moves to the back so a waiting player behind
				// it can go.
				if (inqueue) {
					
					parachute = true;
					transform.GetChild(0).gameObject.SetActive(false);
					transform.GetChild(1).gameObject.SetActive(true);
					
					gamestart = false;
						
					above = true;
					
					spawnlist.Dequeue();
					
					respawnwait = 0;
					queuetimer = 0;
					
					// Drops in within 0.4 either side of the camera's x with the parachute child
					// shown; each drop costs one coin if the player has any.
					transform.position = new Vector3(Camera.mainCamera.transform.position.x + Random.Range(-0.4f,0.4f), 1.63f, 0);
					
					GetComponent<Rigidbody>().velocity = Vector3.zero;
					
					AudioSource.PlayClipAtPoint(spawnaudio, transform.position, 1.5f);
					
					if (score > 0) {
							score --;
							totalscore --;
							lostcoin = 0;
					}
					
				} else {
					spawnlist.Enqueue(spawnlist.Dequeue());
				}
			}
		}
			
			
		if (!gamestart)
			friction *= decay_rate;
		
		if (!gamestart)
			air_control *= decay_rate;
		
		// Inside the 0.25 dead zone movement is 0, which CollisionProcess animates as standing
		// still.
		if (InputManager.inputDevices[input].GetAxisRaw(AxisType.Horizontal) < - 0.25f)
		{
			movement = -speed;
			
			if (!sliding) sprite.transform.localScale = new Vector3(-1.275f,1.275f,1.275f);
			
			transform.GetChild(1).localScale = new Vector3(-2.525f,2.525f,2.525f);
			
		} else if (InputManager.inputDevices[input].GetAxisRaw(AxisType.Horizontal) > 0.25f)
		{
			movement = speed;
			
			if (!sliding) sprite.transform.localScale = new Vector3(1.275f,1.275f,1.275f);
			
			transform.GetChild(1).localScale = new Vector3(2.525f,2.525f,2.525f);
		
		} else
		{			
			movement = 0;
		}
		
		doCoin ();
		doCollisions ();
		
		
		if (onground)
		{

		
		} else
		{
				
			// While rising, holding Action1 keeps full upward speed; releasing it multiplies
			// vertical velocity by drag_resist each step, cutting the jump short.
			if (GetComponent<Rigidbody>().velocity.y > 0)
			{
				
				
				
				if (InputManager.inputDevices[input].GetButton(ButtonType.Action1))
				{
					sprite.GetComponent<AnimateTiledTexture>().start = 24;
					sprite.GetComponent<AnimateTiledTexture>().end = 25;
					
				} else
				{
					
					sprite.GetComponent<AnimateTiledTexture>().start = 20;
					sprite.GetComponent<AnimateTiledTexture>().end = 22;
					
					GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x,GetComponent<Rigidbody>().velocity.y * drag_resist,GetComponent<Rigidbody>().velocity.z);
				}
				
			} else
			{
				transform.rotation = Quaternion.LookRotation(Vector3.forward,Vector3.up);
				
				// While falling, holding Action1 or riding a parachute slows descent (a parachute
				// applies drag_resist twice, 0.81 by default) and steers. Because vy is negative,
				// the push follows movement: with movement 1, air_control 0.1 and vy -2, x
				// velocity gains 0.2 per step, or 1.5 times that under a parachute.
				if (InputManager.inputDevices[input].GetButton(ButtonType.Action1) || parachute)
				{
					sprite.GetComponent<AnimateTiledTexture>().start = 20;
					sprite.GetComponent<AnimateTiledTexture>().end = 22;
					
					
					if (parachute) {
							GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x,GetComponent<Rigidbody>().velocity.y * drag_resist * drag_resist,GetComponent<Rigidbody>().velocity.z);
						
							GetComponent<Rigidbody>().AddForce(-1.5f * movement * air_control * GetComponent<Rigidbody>().velocity.y ,0, 0,ForceMode.VelocityChange);
					} else {
					
							GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x,GetComponent<Rigidbody>().velocity.y * drag_resist,GetComponent<Rigidbody>().velocity.z);
						
							GetComponent<Rigidbody>().AddForce(-1 * movement * air_control * GetComponent<Rigidbody>().velocity.y ,0, 0,ForceMode.VelocityChange);
					}
					
				} else
				{
					sprite.GetComponent<AnimateTiledTexture>().start = 20;
					sprite.GetComponent<AnimateTiledTexture>().end = 21;
				}
			}
				
		}
	}
	
	void OnCollisionEnter(Collision colli)
	{
			if (parachute) {
					parachute = false;
					transform.GetChild(0).gameObject.SetActive(true);
					transform.GetChild(1).gameObject.SetActive(false);
			}
		
			if (colli.collider.gameObject.GetComponent<Player>())
			{
				
					// Player-on-player contact only bounces the player along the contact normal;
					// friction and onground come from other surfaces alone.
					GetComponent<Rigidbody>().AddForce(colli.contacts[0].normal * bounce_power,ForceMode.VelocityChange);
				
				
					// The two shared flags cycle over four hits as silent, sound, sound, silent.
					// Both colliding players receive this event, so each contact advances the
					// cycle twice.
					if (!angrysound)
					{
						if (angrysound2)
						{
							GetComponent<AudioSource>().PlayOneShot(angrysounds[Random.Range(0,angrysounds.Length)],0.66f);	
						}
					angrysound = true;
					
					} else
					{
							if (!angrysound2)
							{
								GetComponent<AudioSource>().PlayOneShot(angrysounds[Random.Range(0,angrysounds.Length)],0.66f);	
							}
							angrysound2 = !angrysound2;
						angrysound = false;
					}
				
				
				
			} else
			{
				
				onground = true;
				
				CollisionProcess(colli);
			}
	}
	
	void OnCollisionExit(Collision colli)
	{
		if (colli.collider.gameObject.GetComponent<Player>())
		{
			
			
		} else
		{
			
			onground = false;
		}
	}

	void OnCollisionStay(Collision colli)
	{
		if (colli.collider.gameObject.GetComponent<Player>())
		{
			
			
		} else
		{
			
			Vector3 normal = colli.contacts[0].normal;
			
			float speedo = colli.relativeVelocity.magnitude;
			
			// Sliding starts at 1.01 × speed and ends below 0.8 × speed; between the two the
			// previous state holds, so sliding does not flicker.
			if (speedo >= speed * 1.01f && !jumping)
			{
			
				sliding = true;
				
				sprite.GetComponent<AnimateTiledTexture>().start = 16;
				sprite.GetComponent<AnimateTiledTexture>().end = 17;
				
				transform.rotation = Quaternion.LookRotation(transform.rotation * Vector3.forward, normal);
			} 
			
			if (speedo < speed * 0.8f)
			{
				
				sliding = false;
				
				transform.rotation = Quaternion.LookRotation(Vector3.forward,Vector3.up);
			}
			
			CollisionProcess(colli);
			
			// jumping latches until Action1 is released, so holding the button jumps only once.
			if (!InputManager.inputDevices[input].GetButton(ButtonType.Action1)) {
				jumping = false;
			}
			
			if (InputManager.inputDevices[input].GetButton(ButtonType.Action1) && !jumping) {
				
				Vector3 contact = colli.contacts[0].point;
				
				// The surface gets the opposite impulse, this player's mass times the added
				// velocity, so it must carry a Rigidbody.
				GetComponent<Rigidbody>().velocity += normal * jump_power;
				
				colli.collider.GetComponent<Rigidbody>().AddForceAtPosition(-(normal * jump_power) * GetComponent<Rigidbody>().mass, contact, ForceMode.Impulse);
				
				transform.rotation = Quaternion.LookRotation(transform.rotation * Vector3.forward, normal);
				
				jumping = true;
				GetComponent<AudioSource>().PlayOneShot(jumpsounds[Random.Range(0,jumpsounds.Length)]);
			}
		
		}
	}
	
	/// <summary>
	/// Closes the gap between the wanted movement and the tangential relative velocity by at most
	/// friction per call, and pushes the surface back equally.
	/// </summary>
	void CollisionProcess(Collision colli)
	{
		if (!sliding) {
			
			if (movement == 0) {
				
				sprite.GetComponent<AnimateTiledTexture>().start = 28;
				sprite.GetComponent<AnimateTiledTexture>().end = 29;
				
			} else {
				
				sprite.GetComponent<AnimateTiledTexture>().start = 28;
				sprite.GetComponent<AnimateTiledTexture>().end = 32;
			}
		}
		
		Vector3 normal = colli.contacts[0].normal;
		Vector3 contact = colli.contacts[0].point;		
		
		Vector3 tangent = Vector3.Cross(normal,Vector3.back).normalized;
		
		float mismatch = movement - Vector3.Dot(tangent, colli.relativeVelocity);
		
		float sign = Mathf.Sign(mismatch);
		float value = Mathf.Abs(mismatch);
		
		Vector3 push = Vector3.zero;
		
		// Flat ground has normal (0,1,0), which gives a tangent of (-1,0,0). With movement 1, no
		// relative motion and friction 0.02, the mismatch of 1 is clamped, so x velocity gains
		// 0.02. A mismatch no larger than friction is removed in one call.
		if (value > friction) {
			
			push = tangent * sign * friction;
		
		} else
		{
			push = tangent * mismatch;			
		}

		
		GetComponent<Rigidbody>().velocity -= push;
		
		colli.collider.GetComponent<Rigidbody>().AddForceAtPosition(-push * GetComponent<Rigidbody>().mass, contact, ForceMode.Impulse);
		
		Debug.DrawLine(transform.position, transform.position - push * 10, Color.red);
	}
}
