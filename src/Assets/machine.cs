using UnityEngine;
using UnityEngine.UI;

// this the largest part of the driving code, the ship can be controlled at all, while it hovers above the circuit.

public class machine : MonoBehaviour
{
	public float topAcceleration = 5000.0f;		
	public float accelerationStability = 2000.0f;	
	public float accelerationFall = 2000.0f;		
	public float turn = 3000.0f;		

	public float slideAngle = 90.0f;

	public float boostDuration = 2.0f;	
	public float boostEfficiency = 0.5f;	
	public float boostPower = 50000.0f;
	
	public float hoverDistance = 4.0f;	

    public GUIText speedText;
	public GUIText timeText;
	public GUIText resetText;
	public GUIText blinkText;
	public float camDistance = 10.0f;	// "Chase Camera" distance 
	public float camHeight = 1.0f;		// "Chase Camera" height 



	public AudioClip impact;
	public AudioClip boostSound;
	
	public Light thruster;
	public GameObject outline;
	public GameObject HUD;
	public ParticleSystem sparks;
	public ParticleSystem boostParticles;
	public ParticleAnimator thrustTrail;
	
	private	GameObject cam;		// "Chase Cam" is a seperate object so it does not inherit the machines physic properties
	private AudioSource[] audioSource;
	private	bool onTrack = true;
	private bool engineOn = false;
	private	bool hovering = false;
	private	bool sliding = false;
	private	Vector3 up;
	private	float speed = 0; // in km/h
	private float hoverHeight = 0.0f;
	private RaycastHit hoverRay;
	private Vector3	hoverVector;
	private float boost = -1.0f;
	private Vector3	gravityVector = Physics.gravity;
	private bool outofBounds = false;
	public bool title = true;
	private float currentTime = 0.0f;
	private int currentSpeed = 0;
	private float lastTime = 0.0f;
	private int lastSpeed = 0;
	private float bestTime = 0.0f;
	private int bestSpeed = 0;
	/// <summary>
	/// 0 before the first finish, then 1, 2, 3 via Finish, check1, check2. A Finish from 3
	/// completes a lap; any other order is ignored.
	/// </summary>
	private int lapStatus = 0;
	
	// Input controls
	private Vector3 startPosition;
	private Quaternion startRotation;
	private bool accelerating = false;
	private bool switchingOn = false;
	private bool deccelerating = false;
	private bool switchingOff = false;
	private bool boosting = false;
	private float dashTime = 0.0f;
	private bool leanLeft = false;
	private bool dashLeft = false;
	private bool leanRight = false;
	private bool dashRight = false;
	private float yawing = 0.0f;
	private float pitching = 0.0f;
	private bool start = false;
	private bool music = false;

	void Start()
	{	

		// force the correct resolution set from the launcher, fixes display bugs on some screens
		Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, Screen.fullScreen);

		// initialize camera and sound controls
		cam = GameObject.FindGameObjectWithTag("MainCamera");
		// Four AudioSources are indexed: 0 engine pitch, 1 collision sound, 2 music (mute toggle,
		// spectrum, lap start), 3 boost sound. With fewer than four, the indexing throws.
		audioSource = this.GetComponents<AudioSource>();

		// calculate how fast you have to accelerate based on the top acceleration, this is needed to fix free fall directly after an accelerator action
		accelerationStability = topAcceleration / 1000.0f * 2.0f * Mathf.Sqrt(topAcceleration);
		// With the default topAcceleration of 5000 the line above gives 5 * 2 * 70.71 ≈ 707.1, and
		// this line gives 5000 - 1414.2 ≈ 3585.8. Both overwrite the inspector values, so only
		// topAcceleration tunes them.
		accelerationFall = 5000.0f - 2.0f * accelerationStability;

		// store start location and rotation
		startPosition = transform.position;
		startRotation = transform.rotation;

		// call reset function to respawn machine on the circuit
		Reset();
	}

	// presses are kept until the next physics step uses them, as a frame may run none or several
	void GetInputs()
	{
		// Accelerator pressed
		accelerating = Input.GetButton("Accelerate");
		
		// Accelerator released
		switchingOn |= Input.GetButtonUp("Accelerate");
		
		// Brake pressed
		deccelerating = Input.GetButton("Brake");
		
		// Brake just pressed
		switchingOff |= Input.GetButtonDown("Brake");
		
		// Boost pressed, can be hold down
		boosting = Input.GetButton("Boost");

		// Lean Left pressed
		dashLeft |= Input.GetButtonDown("Lean Left");
		
		// Lean Left held
		leanLeft = Input.GetButton("Lean Left") && !dashLeft;
		
		// Lean Right pressed
		dashRight |= Input.GetButtonDown("Lean Right");
		
		// Lean Right held
		leanRight = Input.GetButton("Lean Right") && !dashRight;
		
		// Steer, for controller players
		yawing = Input.GetAxis("hor");
		
		// Pitch, for controller players
		pitching = Input.GetAxis("vert");
	
		// Start game and respawn machine 
		start |= Input.GetButtonDown("Start");
		
		// mute music if it is on, and unmute if it is off
		music |= Input.GetButtonDown("Music");


	}

	void UpdateGUI()
	{

		// update current lap speed
		if (speed > currentSpeed) {
			currentSpeed = (int)speed;
		}

		// display the total fastest time, and the corresponding top speed of that moment, same goes for the last and current lap/time
		timeText.text = bestSpeed.ToString() + " " + Mathf.Floor(bestTime / 60).ToString("F0") + ":" + Mathf.Floor(bestTime % 60).ToString("00") + ":" + Mathf.Floor(1000*(bestTime % 1)).ToString("000") + " best";
		timeText.text += "\n" + lastSpeed.ToString() + " " + Mathf.Floor(lastTime / 60).ToString("F0") + ":" + Mathf.Floor(lastTime % 60).ToString("00") + ":" + Mathf.Floor(1000*(lastTime % 1)).ToString("000") + " last";
		timeText.text += "\n" + currentSpeed.ToString() + " " + Mathf.Floor(currentTime / 60).ToString("F0") + ":" + Mathf.Floor(currentTime % 60).ToString("00") + ":" + Mathf.Floor(1000*(currentTime % 1)).ToString("000") + " time";

		// lap status is used as a truthy value, hence the not 1, but greater than 0
		if (lapStatus > 0) {
			// UpdateGUI is called from FixedUpdate, so laps are timed in fixed steps.
			currentTime += Time.deltaTime;
		}
	
		// when out of bounds, show the reset message and let the speed display shrink with the fading thruster
		if (outofBounds) {
			blinkText.color = Color.black;
			blinkText.fontStyle = FontStyle.Bold;
			blinkText.enabled = true;
			blinkText.text = "! PRESS START TO RESET !";

			// Keeps only the last (int)thruster.range digits, for example "1234" with range 2.7
			// shows "34", so the number shrinks as the thruster dims by 2 per second.
			speedText.text = speed.ToString("F0").Substring(speed.ToString("F0").Length - ((speed.ToString("F0").Length > thruster.range) ? (int)thruster.range : speed.ToString("F0").Length));

			if (thruster.range == 0) {
				if (transform.position.y < 0) {
					this.GetComponent<Rigidbody>().velocity = Vector3.zero;
					this.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
				} else {
					// Once the thruster is out, a ship above y = 0 is pulled down and its
					// horizontal speed damped; below y = 0 it is frozen in place.
					this.GetComponent<Rigidbody>().AddForce((new Vector3(-this.GetComponent<Rigidbody>().velocity.x / 2, -Physics.gravity.magnitude, -this.GetComponent<Rigidbody>().velocity.z / 2)) * this.GetComponent<Rigidbody>().mass * 60 * Time.deltaTime);
				}
			}
		} else {
			speedText.text = speed.ToString("F0");	
		}

		// Alpha cycles between 0 and 1 with a period of 2π seconds.
		blinkText.color = new Color(blinkText.color.r, blinkText.color.g, blinkText.color.b, (Mathf.Sin(Time.time) + 1.0f) / 2.0f);

	}

	void Reset()
	{
		// if values or so are not removed properly, your car keeps some momentum from the last lap, or it car screws up
		
		// remove velocity and spin
		this.GetComponent<Rigidbody>().velocity = Vector3.zero;
		this.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		
		// move back to the start position
		transform.position = startPosition;
		transform.rotation = startRotation;

		// stop previous laps and resets lap values
		HUD.SetActive(false);
		engineOn = false;
		hovering = false;
		onTrack = true;
		title = true;
		outofBounds = false;
		lapStatus = 0;
		currentTime = 0.0f;
		currentSpeed = 0;
		lastTime = 0.0f;
		// bestTime and bestSpeed are not cleared, so the best lap survives a reset.
		lastSpeed = 0;

		// do not know whether manually setting it is that helpful, but there it is
		TrailRenderer trail = (TrailRenderer)this.gameObject.GetComponent("TrailRenderer");
		trail.time = 500;

		// reset sound values
		audioSource[0].pitch = 0.0f;
		audioSource[2].Stop();
		audioSource[2].volume = 1.0f;
		audioSource[3].Stop();
		
		// remove boost at the start of the game
		boost = -boostDuration / 2 + boostEfficiency * boostDuration / 2;
		
		// to remove the effect of sticky areas, up is reset as well
		up = transform.up;
		
		// Set camera to a short "track view" to make it more intriguing for the player to start the game
		cam.GetComponent<cameraControl>().Zoom(0.0f);
		// engineOn was just cleared and the velocity zeroed, so the look direction is
		// transform.forward.
		cam.GetComponent<cameraControl>().Menu(GameObject.Find(this.name), up, transform.forward + this.GetComponent<Rigidbody>().velocity * (engineOn ? 1 : 0), speed, camDistance, camHeight);
		
		// show the menu and reset the roof text to default
		GameObject UI = GameObject.FindWithTag("menu");
		UI.GetComponent<UIManagerScript>().ActivateMenu();
		resetText.color = new Color((float)(63.0 / 256), (float)(143.0 / 256), (float)(67.0 / 256));
		resetText.text = "the track is your canvas";

	}

	// call from the UI to remove the current texts
	public void GameStart() {
		title = false;
		HUD.SetActive(true);
		resetText.text = string.Empty;
		blinkText.text = string.Empty;
	}

	// check input values, also for the character state 
	void Update()
	{
		GetInputs();
	}

	// update user interface, the laps, controls the sound, hovering, and pitching
	void FixedUpdate()
	{

		// Rigidbody velocity is in m/s; 3.6 converts it to km/h, the unit every speed threshold
		// here uses.
		speed = 3.6f * this.GetComponent<Rigidbody>().velocity.magnitude;

		// toggle the music mute
		if (music) {
			audioSource[2].mute = !audioSource[2].mute;
		}

		// Music pitch drifts towards 1.1 at 12000 km/h. The 0.1*deltaTime Lerp fraction makes the
		// change take many seconds.
		audioSource[2].pitch = Mathf.Lerp(audioSource[2].pitch, 0.9f + 0.2f * (speed / 12000), 0.1f * Time.deltaTime);
		
		// update the user interface
		UpdateGUI();

		// skip the rest, till the player hits start
		if (title) {
			// While on the title, Reset runs every fixed step, keeping the ship pinned at the
			// start and the menu active. Latched presses are dropped so none carries into the
			// race.
			Reset();
			UpdateGUI();
			start = music = switchingOn = switchingOff = dashLeft = dashRight = false;
			return;
		} else {

			// reset the machine when out of bounds and if the player hits start, mouse click or touch
			if (start || Input.GetMouseButton(0)) {
				if (outofBounds) {
					Reset();
	 			}
			}

			// while out of bounds, dim the thruster, pan the camera up and fade out the music
			if (outofBounds) {
				thruster.range -= 2 * Time.deltaTime;
				cam.GetComponent<cameraControl>().PanUp();
				cam.GetComponent<cameraControl>().LookAt(transform.position, Vector3.up);
				audioSource[2].volume = Mathf.Lerp(audioSource[2].volume, 0.0f, Time.deltaTime);
				start = music = switchingOn = switchingOff = dashLeft = dashRight = false;
				return;
			} 

			// make sure the audio listener on the main camera is enabled
			GameObject mainCam = GameObject.FindWithTag("MainCamera");
			AudioListener listener = mainCam.GetComponent<AudioListener>();
			listener.enabled = true;
			// adjust camera FOV based on speed
			cam.GetComponent<cameraControl>().Zoom(speed);
			
			// detach the camera when off the track
			if (!onTrack) {
				cam.GetComponent<cameraControl>().Detach();
			} else {
				cam.GetComponent<cameraControl>().Attach(GameObject.Find(this.name));
			}
			
			cam.GetComponent<cameraControl>().LookAt(transform.position + transform.forward  + this.GetComponent<Rigidbody>().velocity * (engineOn ? 1 : 0), up);
			cam.GetComponent<cameraControl>().Follow(GameObject.Find(this.name), up, transform.forward  + this.GetComponent<Rigidbody>().velocity * (engineOn ? 1 : 0), speed, camDistance, camHeight);
			
			ParticleSystem particleSystem = (ParticleSystem)this.gameObject.GetComponent("ParticleSystem");
			particleSystem.enableEmission = sliding;

		}
		
		// boost particle controls
		if (onTrack) {
			boostParticles.emissionRate = boost * speed / 50;
			boostParticles.simulationSpace = ParticleSystemSimulationSpace.World;
		} else {
			boostParticles.emissionRate = boost * 50;
			boostParticles.simulationSpace = ParticleSystemSimulationSpace.Local;
		}
		
		// Reset every step, so the trail grows only on steps where the boost or accelerate
		// branches set it.
		thrustTrail.sizeGrow = -1.0f;

		TrailRenderer trail = (TrailRenderer)this.gameObject.GetComponent("TrailRenderer");
			
		// Trail alpha reaches 1 at 3000 km/h.
		trail.material.SetColor("_TintColor",new Color(1.0f + boost / 2, 1.0f + boost / 2, 1.0f + boost / 2, speed / 3000));

		// trail width follows the low and high ends of the music spectrum
		float[] spectrum = audioSource[2].GetSpectrumData(64, 0, FFTWindow.Hamming);
		
		float lowEnds = 0.0f;
		float highEnds = 0.0f;
		
		// Sums the first 16 of the 64 bins; the second loop sums the last six.
		for (int i = 0; i < 16; i++) {
			lowEnds += spectrum[i];
		}
		
		for (int i = 58; i < spectrum.Length; i++) {
			highEnds += spectrum[i];
		}
		
		trail.startWidth = 250 * highEnds;
		trail.endWidth = 2 * lowEnds;

		// boost efficiency depends on the current speed
		boostEfficiency = 0.1f * ((-topAcceleration / 2 * Mathf.Atan((speed - accelerationFall) / (accelerationStability / 5)) / 3.2f + 0.75f * topAcceleration) / topAcceleration);
		
		// hover lower while braking or leaning
		if (deccelerating || leanLeft || leanRight) {
			// A 5*deltaTime Lerp moves hoverHeight about 10% of the gap per 0.02 s step, between
			// hoverDistance - 1 and hoverDistance.
			hoverHeight = Mathf.Lerp(hoverHeight, hoverDistance - 1.0f, 5.0f * Time.deltaTime);
		} else {
			hoverHeight = Mathf.Lerp(hoverHeight, hoverDistance, 5.0f * Time.deltaTime);
		}
		
		// fire up to 3 raycasts against the track layer: down, forward and up relative to the machine
		if (Physics.Raycast(transform.position, -transform.up, out hoverRay, hoverHeight * 2, 512) || Physics.Raycast(transform.position, transform.forward, out hoverRay, hoverHeight * 2, 512) || Physics.Raycast(transform.position, transform.up, out hoverRay, hoverHeight * 2, 512)) {
			// Mask 512 is layer 9 only, the layer the collision code treats as the hover layer,
			// and each cast reaches twice hoverHeight, 8 units at the defaults. The || stops at
			// the first hit, so hoverRay holds the downward hit whenever there is one.
			onTrack = true;
		} else {
			onTrack = false;
		}
		
		// only update the up vector while the engine runs or the machine hovers
		if (engineOn || hovering) {
			if (onTrack) {
				up = hoverRay.normal;
			} else {
				up = Vector3.up;
			}
		}
		
		// once the engine is on and the ship has risen above the hover height, engage hovering
		if (!hovering && engineOn && hoverRay.distance > hoverHeight) {
			// Hovering latches; it is not cleared here when the ship drops again.
			hovering = true;
		}
	
		// if engine is running, and you are hovering, calculate the values for the engines
		if (hovering || engineOn) {
			
			// color the engine based on throttle included driving in reverse
			thruster.color = new Color(1, (deccelerating ? 0 : 1), 4 * boost);
			thruster.range = hoverRay.distance / hoverHeight + ((accelerating && !deccelerating) ? 2 : 1) * (deccelerating ? 0.5f : 1f) * (speed / 1000);
		} else {
			thruster.range = 0.0f;
		}
		
		// calculate the sound pitch levels, of the incine engine
		if (!engineOn) {
			audioSource[0].pitch = Mathf.Lerp(audioSource[0].pitch, 0.0f, 2 * Time.deltaTime);
		} else if (boost > 0 && hovering) {
			audioSource[0].pitch = Mathf.Lerp(audioSource[0].pitch, Mathf.Pow(thruster.range, 0.4f) + 2 * boost, 16 * Time.deltaTime);
		} else if (accelerating && hovering) {
			audioSource[0].pitch = Mathf.Lerp(audioSource[0].pitch, Mathf.Pow(thruster.range, 0.4f), 16 * Time.deltaTime);
		} else {
			audioSource[0].pitch = Mathf.Lerp(audioSource[0].pitch, Mathf.Pow(thruster.range, 0.4f) / 4, 8 * Time.deltaTime);
		}

		// apply gravity, based on up direction
		gravityVector = up * -Physics.gravity.magnitude * this.GetComponent<Rigidbody>().mass * 60 * Time.deltaTime;


		// Sliding has hysteresis. It starts only above 100 km/h and not braking: both leans held,
		// or on track with velocity more than slideAngle/2 (45° at default) off the nose, or off
		// track with the nose more than 1.5*slideAngle from straight down or the horizontal
		// heading off by over 45°. On track it ends below slideAngle/4 (22.5°), below 100 km/h, or
		// when braking.
		if (speed > 100 && !deccelerating && ((leanRight && leanLeft) || (!onTrack && (Vector3.Angle(Vector3.down, transform.forward) > 1.5f * slideAngle || Vector3.Angle(new Vector3(this.GetComponent<Rigidbody>().velocity.x, 0, this.GetComponent<Rigidbody>().velocity.z), new Vector3(transform.forward.x, 0, transform.forward.z)) > slideAngle / 2) || (onTrack && Vector3.Angle(this.GetComponent<Rigidbody>().velocity, transform.forward) > slideAngle / 2)))) {
			sliding = true;
		} 
		else if (speed < 100 && onTrack) {
			sliding = false;
		}
		else if (deccelerating && onTrack) {
			sliding = false;
		}
		else if (!onTrack && Vector3.Angle(this.GetComponent<Rigidbody>().velocity, transform.forward) < slideAngle / 2) {
			sliding = false;
		}
		else if (onTrack && Vector3.Angle(this.GetComponent<Rigidbody>().velocity, transform.forward) < slideAngle / 4) {
			sliding = false;
		}

		// roll the ship upright relative to the up vector when not sliding
		if (!sliding) {
			// Rolls around the nose by a 4*deltaTime Lerp fraction of the signed angle between
			// transform.right and up × forward, for example 8% of the remaining roll per 0.02 s
			// step.
			transform.RotateAround(transform.position, transform.forward, Mathf.LerpAngle(0, Mathf.Rad2Deg * (Mathf.Atan2((Vector3.Dot(transform.forward, Vector3.Cross(transform.right, Vector3.Cross(up, transform.forward)))), (Vector3.Dot(transform.right, Vector3.Cross(up, transform.forward)))))
			                                                                               , 4 * Time.deltaTime));
		}

		if (onTrack || !sliding) {
			// Damping is per fixed step: at 50 steps a second, spin falls to 0.9^50 ≈ 0.5% within
			// one second.
			this.GetComponent<Rigidbody>().angularVelocity = this.GetComponent<Rigidbody>().angularVelocity * 0.9f;
		}

		// if pressing brake untill fully stopping, you can turn of the engine
		// turn the engine on when releasing accelerate
		if (switchingOff && speed < 30 && hovering) {
			// Switching off needs a fresh Brake press below 30 km/h while hovering. Switching on
			// needs Accelerate released while not hovering, which after landing happens only once
			// the hover-layer contact clears hovering.
			engineOn = false;
		} else if (switchingOn && !hovering) {
			engineOn = true;
		}

		// if on track and engine is on, perform some physic calculations
		if (onTrack && engineOn) {
			// hover force that keeps the ship at hover height
			hoverVector = (hoverRay.normal * ((hoverHeight / hoverRay.distance) * (Physics.gravity.magnitude - transform.InverseTransformDirection(this.GetComponent<Rigidbody>().velocity/2).y) - Physics.gravity.magnitude)) * (this.GetComponent<Rigidbody>().velocity.magnitude > 0 ? this.GetComponent<Rigidbody>().velocity.magnitude : 1) / 2 * this.GetComponent<Rigidbody>().mass * 30 * Time.deltaTime;
			
			// At exactly hoverHeight with no vertical velocity the bracket is g - g = 0. Closer
			// than that it pushes along the normal, and farther it pulls towards the track. The
			// result is scaled by velocity magnitude (1 when stopped). Above 100000 it is not
			// applied; instead the velocity is turned parallel to the track and the ship is placed
			// hoverHeight above the hit point.
			if (100000 > hoverVector.magnitude) {
				this.GetComponent<Rigidbody>().AddForce(hoverVector);
			} else {
				// force too large: align the velocity with the track
			    this.GetComponent<Rigidbody>().velocity = Quaternion.AngleAxis(90 - Vector3.Angle(hoverRay.normal, this.GetComponent<Rigidbody>().velocity), Vector3.Cross(hoverRay.normal, this.GetComponent<Rigidbody>().velocity)) * this.GetComponent<Rigidbody>().velocity;
				// snap to correct length, if you are way to far away
				this.transform.position = hoverRay.point + hoverRay.normal * hoverHeight;
			}
			
			// turn the ship towards the track normal, stronger when far away from the track
			if (hoverRay.distance > hoverHeight*1.8) {
				// Beyond 1.8 * hoverHeight (7.2 units at the default) the full turn torque
				// applies; otherwise a tenth of it.
				this.GetComponent<Rigidbody>().AddTorque(turn * Vector3.Cross(transform.up, hoverRay.normal) * this.GetComponent<Rigidbody>().mass * 60 * Time.deltaTime);
			} else {
				this.GetComponent<Rigidbody>().AddTorque(0.1f * turn * Vector3.Cross(transform.up, hoverRay.normal) * this.GetComponent<Rigidbody>().mass * 60 * Time.deltaTime);
			}
		} else if (!engineOn || !onTrack) {
			// Gravity acts along -up, not world down, and up changes only while the engine runs or
			// the ship hovers.
			this.GetComponent<Rigidbody>().AddForce(gravityVector);
		}
		
		
		if (hovering && engineOn) {
			// adjust trial size of the trailing engine thrusters when accelerating
			if (boost > 0 && !deccelerating) {
				thrustTrail.sizeGrow = boost - 1.0f;
			} else if ((accelerating && !deccelerating) || (boost > 0 && deccelerating)) {
				thrustTrail.sizeGrow = -0.999f;
			}
			
			// start turning stuff, heading left or turning side ways.
			if (leanRight && !leanLeft) {
				this.GetComponent<Rigidbody>().AddTorque(turn * - transform.forward * this.GetComponent<Rigidbody>().mass * Time.deltaTime);
				if (!sliding) {
					this.GetComponent<Rigidbody>().AddForce(topAcceleration * speed / 500 * Vector3.Cross(up, this.GetComponent<Rigidbody>().velocity.normalized) * this.GetComponent<Rigidbody>().mass * Time.deltaTime);
				}
			} else if (leanLeft && !leanRight) {
				this.GetComponent<Rigidbody>().AddTorque(turn * transform.forward * this.GetComponent<Rigidbody>().mass * Time.deltaTime);
				if (!sliding) {
					this.GetComponent<Rigidbody>().AddForce(topAcceleration * speed / 500 * Vector3.Cross(this.GetComponent<Rigidbody>().velocity.normalized, up) * this.GetComponent<Rigidbody>().mass * Time.deltaTime);
				}
			} else if (sliding && !deccelerating) {
				this.GetComponent<Rigidbody>().AddTorque(100 * (90 - Vector3.Angle(transform.forward, Vector3.Cross(this.GetComponent<Rigidbody>().velocity, up))) * transform.forward * this.GetComponent<Rigidbody>().mass * Time.deltaTime);
			}

			// dash sideways on a quick double tap of a lean button
			outline.GetComponent<Renderer>().enabled = false;
			// Double tap: a first lean tap stores ±0.3 in dashTime, positive for left. A second
			// tap of the same side before it counts down to zero applies the sideways impulse and
			// clears it.
			if (!sliding && onTrack) {
				if (yawing > 0 && leanLeft && dashRight && dashTime == 0) {
					dashTime = -0.3f;
					this.GetComponent<Rigidbody>().AddTorque(100 * turn * - transform.forward * this.GetComponent<Rigidbody>().mass * Time.deltaTime, ForceMode.Impulse);
					this.GetComponent<Rigidbody>().AddForce(2 * speed * -transform.right * this.GetComponent<Rigidbody>().mass * Time.deltaTime, ForceMode.Impulse);
					outline.GetComponent<Renderer>().enabled = true;
					this.GetComponent<AudioSource>().pitch = 2;
					this.GetComponent<AudioSource>().PlayOneShot(impact);
				} else if (yawing < 0 && leanRight && dashLeft && dashTime == 0) {
					dashTime = 0.3f;
					this.GetComponent<Rigidbody>().AddTorque(100 * turn * transform.forward * this.GetComponent<Rigidbody>().mass * Time.deltaTime, ForceMode.Impulse);
					this.GetComponent<Rigidbody>().AddForce(2 * speed * transform.right * this.GetComponent<Rigidbody>().mass * Time.deltaTime, ForceMode.Impulse);
					outline.GetComponent<Renderer>().enabled = true;
					this.GetComponent<AudioSource>().pitch = 2;
					this.GetComponent<AudioSource>().PlayOneShot(impact);
				} else if (dashTime > 0 && dashLeft) {
					this.GetComponent<Rigidbody>().AddForce(-2 * speed * transform.right * this.GetComponent<Rigidbody>().mass * Time.deltaTime, ForceMode.Impulse);
					outline.GetComponent<Renderer>().enabled = true;
					this.GetComponent<AudioSource>().pitch = 2;
					this.GetComponent<AudioSource>().PlayOneShot(impact);
					dashTime = 0; 
				} else if (dashTime < 0 && dashRight) {
					this.GetComponent<Rigidbody>().AddForce(2 * speed * transform.right * this.GetComponent<Rigidbody>().mass * Time.deltaTime, ForceMode.Impulse);
					outline.GetComponent<Renderer>().enabled = true;
					this.GetComponent<AudioSource>().pitch = 2;
					this.GetComponent<AudioSource>().PlayOneShot(impact);
					dashTime = 0; 
				} else if (dashLeft) { 
					dashTime = 0.3f;		
				} else if (dashRight) {
					dashTime = -0.3f;
				} else if (Mathf.Abs(dashTime) < Time.deltaTime) {
					// Snapping to exactly 0 once under one step is what lets the dashTime == 0
					// checks above match.
					dashTime = 0;
				} else if (dashTime > 0) { 
					dashTime -= Time.deltaTime;
				} else if (dashTime < 0) { 
					dashTime += Time.deltaTime;
				
				}
			}

			if (!onTrack){ 
				this.GetComponent<Rigidbody>().AddTorque(turn * pitching * transform.right * this.GetComponent<Rigidbody>().mass * Time.deltaTime);
			
				// Only upward velocity is cancelled; falling is left to gravity.
				if (this.GetComponent<Rigidbody>().velocity.y > 0) {
					this.GetComponent<Rigidbody>().AddForce(new Vector3(0, -this.GetComponent<Rigidbody>().velocity.y, 0) * this.GetComponent<Rigidbody>().mass * 60 * Time.deltaTime);
				}
				
				if (sliding || Vector3.Angle(transform.forward,Vector3.down) >= 90) {
					this.GetComponent<Rigidbody>().AddForce(new Vector3(-this.GetComponent<Rigidbody>().velocity.x / 2, 0, -this.GetComponent<Rigidbody>().velocity.z / 2) * this.GetComponent<Rigidbody>().mass * 60 * Time.deltaTime);
				}

				// Off track with the nose below horizontal, the forward push grows with the angle
				// in degrees between transform.up and up.
				this.GetComponent<Rigidbody>().AddForce(transform.forward * (Vector3.Angle(transform.forward,Vector3.down) < slideAngle?Vector3.Angle(transform.up, up):0) * this.GetComponent<Rigidbody>().mass * 300 * Time.deltaTime);
			}
			
			// yaw, stronger while sliding or when leaning left and right
			this.GetComponent<Rigidbody>().AddTorque(turn * (((leanRight && leanLeft) || sliding) ? 4f : 1.25f) * yawing * up * this.GetComponent<Rigidbody>().mass * Time.deltaTime);
			
			// keep the nose of the ship "glued" to the circuit by actually turning the ship towards to direction of the movement during flight mode
			this.GetComponent<Rigidbody>().AddForce(((onTrack ? 
			                                           transform.forward - this.GetComponent<Rigidbody>().velocity.normalized
			                                           :
			                                           (new Vector3(transform.forward.x, 0, transform.forward.z) - new Vector3(this.GetComponent<Rigidbody>().velocity.normalized.x, 0, this.GetComponent<Rigidbody>().velocity.normalized.z)) * 1f / (speed + 1)
			                                           ) * (sliding ? 0 : 1) * Mathf.Abs(Vector3.Angle(this.GetComponent<Rigidbody>().velocity, transform.forward)) * ((leanRight && leanLeft) ? 0 : 1) * speed
			                                         ) * this.GetComponent<Rigidbody>().mass * Time.deltaTime
			                                       );

			// when not sliding or when braking, turn towards the direction of movement
			if (!sliding || deccelerating) {
				if (onTrack) {
					// The yaw fraction scales with speed/1000. At 500 km/h and 0.02 s steps the
					// nose closes 1% of its offset from the velocity per step, and two thirds of
					// that with both leans held.
					transform.RotateAround(transform.position, up, Mathf.LerpAngle(0, 90 - Vector3.Angle(transform.forward, Vector3.Cross(this.GetComponent<Rigidbody>().velocity, up)), 1 / ((leanRight && leanLeft) ? 1.5f : 1) * (speed) / 1000 * Time.deltaTime));
				}
			}
			
			
			// drifting while sliding, steer the velocity towards the nose
			if (accelerating && sliding && onTrack) {
				// The Slerp fraction is 2*cosh(x)/501.8352, where x is how far the velocity is
				// from perpendicular to transform.right, in radians. That is about 0.004 per step
				// when moving along the nose and about 0.010 when moving straight sideways.
				this.GetComponent<Rigidbody>().velocity = Vector3.Slerp(this.GetComponent<Rigidbody>().velocity, transform.forward * this.GetComponent<Rigidbody>().velocity.magnitude, (Mathf.Pow(2.71828f, Mathf.Deg2Rad * (Vector3.Angle(this.GetComponent<Rigidbody>().velocity,transform.right) - 90)) + Mathf.Pow(2.71828f, - Mathf.Deg2Rad * (Vector3.Angle(this.GetComponent<Rigidbody>().velocity,transform.right) - 90))) / (500 + 1.8352f));
			}

			// apply acceleration power, off track only while the nose points downwards
			if (accelerating) {
				if (onTrack || Vector3.Angle(transform.forward, Vector3.down) < 90) {
					// Thrust follows an arctangent step centred on accelerationFall km/h. With the
					// defaults it is about 4893 at standstill and 2500 at 3586 km/h, and it tends
					// to about 46 at very high speed. Dividing by 1.6, just above π/2, keeps it
					// positive.
					this.GetComponent<Rigidbody>().AddForce((((-topAcceleration / 2) * Mathf.Atan((speed - accelerationFall) / (accelerationStability / 5))) / 1.6f + topAcceleration / 2) * transform.forward * this.GetComponent<Rigidbody>().mass * Time.deltaTime);
				}
			}

			// start a new boost once the previous one has run out
			if (boosting && boost <= (-boostDuration / 2 + boostEfficiency * boostDuration / 2)) {
				// boostEfficiency is recomputed every step as 0.1 * (0.75 - atan(...) / 6.4), so
				// in play it stays between about 0.05 and 0.1 whatever the inspector holds. A new
				// boost starts at boostDuration/2 + boostEfficiency*boostDuration/2 and runs down
				// by one per second to the idle threshold, so it lasts about boostDuration
				// seconds.
				audioSource[3].Play();
				boost = boostDuration / 2 + boostEfficiency * boostDuration / 2;
			} else if (boost > (-boostDuration / 2 + boostEfficiency * boostDuration / 2)) {
				boost -= Time.deltaTime;
			}

			// still boosting, go!
			if (boost > (-boostDuration / 2 + boostEfficiency * boostDuration / 2)) {
				// While boost is positive the push is along the nose. Once boost drops below zero
				// the force is boostPower * boost along the velocity, which opposes motion, and it
				// is applied only on track above 100 km/h.
				this.GetComponent<Rigidbody>().AddForce(boostPower * ((onTrack && speed > 100) || boost > 0 ? boost : 0) * ((boost > 0) ? transform.forward : this.GetComponent<Rigidbody>().velocity.normalized) * this.GetComponent<Rigidbody>().mass * Time.deltaTime);
			}

			// slow down if brake is pressed
			if (deccelerating && onTrack) {
				this.GetComponent<Rigidbody>().AddForce(-topAcceleration/100 * this.GetComponent<Rigidbody>().velocity * this.GetComponent<Rigidbody>().mass * Time.deltaTime);
			}
		}
		
		// bounce against another object, on a very small rayscale in the direction the machine would travel, doesn't work that well, but also not that bad
		RaycastHit futurehit;
		if (Physics.Raycast(transform.position, this.GetComponent<Rigidbody>().velocity.normalized, out futurehit, (this.GetComponent<Rigidbody>().velocity.magnitude+0.1f)*Time.deltaTime, ~LayerMask.GetMask("Ignore Raycast", "Machine"))){
			// Rotating by 90 minus the angle to the normal, about normal × velocity, turns the
			// velocity into the hit surface's plane and keeps its length. The cast reaches one
			// step of travel plus 0.1*deltaTime and skips the "Ignore Raycast" and "Machine"
			// layers.
			this.GetComponent<Rigidbody>().velocity = Quaternion.AngleAxis(90 - Vector3.Angle(futurehit.normal, this.GetComponent<Rigidbody>().velocity), Vector3.Cross(futurehit.normal, this.GetComponent<Rigidbody>().velocity)) * this.GetComponent<Rigidbody>().velocity;
			
			RaycastHit hit;
			// A second cast, started one unit off the surface along the deflected velocity, lets a
			// corner deflect the velocity a second time in the same step.
			if (Physics.Raycast(futurehit.point+futurehit.normal, this.GetComponent<Rigidbody>().velocity.normalized, out hit, ((this.GetComponent<Rigidbody>().velocity.magnitude - futurehit.distance)+0.1f)*Time.deltaTime, ~LayerMask.GetMask("Ignore Raycast", "Machine"))){
				this.GetComponent<Rigidbody>().velocity = Quaternion.AngleAxis(90 - Vector3.Angle(hit.normal, this.GetComponent<Rigidbody>().velocity), Vector3.Cross(hit.normal, this.GetComponent<Rigidbody>().velocity)) * this.GetComponent<Rigidbody>().velocity;
				
				if (hit.collider.gameObject.layer != 9)
					this.GetComponent<AudioSource>().PlayOneShot(impact); // sound a clank when not hitting the hover layer
			}
			
			if (futurehit.collider.gameObject.layer != 9)
				this.GetComponent<AudioSource>().PlayOneShot(impact); // sound a clank when not hitting the hover layer
		}

		// Latched presses are cleared only after a physics step has used them; each early return
		// clears them too.
		start = music = switchingOn = switchingOff = dashLeft = dashRight = false;
	}

	void OnCollisionExit()
	{
		// hide sparks and mute collision sound
		sparks.enableEmission = false;
		audioSource[1].mute = true;
	}

	void OnCollisionEnter(Collision col)
	{
		// if hovering and colliding, and going fast (again, to remove the possibility to run at a standstill, adjust the sparks to the collision plane and play a sound, sounds only for non-hover layer
		if (hovering && speed > 30) {
			sparks.transform.position = col.contacts[0].point;
			sparks.enableEmission = true;
			if (col.gameObject.layer != 9) {
				this.GetComponent<AudioSource>().pitch = Random.Range(0.8f, 1.0f);
				this.GetComponent<AudioSource>().PlayOneShot(impact);
			}
		}
	}

	void OnCollisionStay(Collision col)
	{
		if (hovering && speed > 30) {
			sparks.transform.position = col.contacts[0].point + this.GetComponent<Rigidbody>().velocity * Time.deltaTime;
			sparks.enableEmission = true;
			audioSource[1].mute = false;
		} else {
			sparks.enableEmission = false;
			audioSource[1].mute = true;
		}
		
		// hide sparks, 
		if (col.gameObject.layer == 9 && !engineOn) { // hover layer
			// Outside Reset this is the only place hovering is cleared, and the engine can be
			// switched on again only after it.
			hovering = false;
			this.GetComponent<Rigidbody>().velocity = Vector3.zero;
			sparks.enableEmission = false;
			audioSource[1].mute = true;
		}
	}	

	// mark the ship as out of bounds and hide its trail
	public void Out()
	{
		outofBounds = true;
		TrailRenderer trail = (TrailRenderer)this.gameObject.GetComponent("TrailRenderer");
		// Reset sets the trail time back to 500.
		trail.time = 0.0f;
	}

	// start the race when the first finish point has been passed, checking works by assuming you pass checkpoints in the right direction only, it also tracks the fastest timings/speeds
	public void checkpoint(string check) {
		if (check == "Finish" && (lapStatus == 0 || lapStatus == 3)) {
			// Music starts only on the first Finish after a reset.
			if (lapStatus == 0) {
				audioSource[2].Play();	
			} 
			
			lapStatus = 1;
			
			// The first Finish crossing has currentTime 0, so it records no lap.
			if (currentTime != 0) {
				lastTime = currentTime;
				lastSpeed = currentSpeed;
			}
			
			if ((lastTime < bestTime && lastTime != 0) || bestTime == 0) {
				bestTime = lastTime;
				bestSpeed = lastSpeed;
			}
	
			currentTime = 0.0f;
			currentSpeed = 0;
		} else if (check == "check1" && lapStatus == 1) {
			lapStatus = 2;
		} else if (check == "check2" && lapStatus == 2) {
			lapStatus = 3;
		}
	}
}
