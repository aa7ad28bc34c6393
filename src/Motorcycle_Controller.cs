/*
 * Drives a player-controlled flying vehicle on a Unity Rigidbody and keeps its cockpit display,
 * animations, tutorial hints and analytics in step with it. FixedUpdate does the physics each
 * step, in this order: wheel grounding with touchdown and liftoff events, a hard-landing check,
 * rotations from control input, engine force, forward speed, altitude raycasts, upward lift and a
 * low-altitude alert. Update reads that state (enginePercent, onGround, altitude, forwardSpeed) to
 * ease the engine level, animate moving parts, refresh the level text and run the no-fly countdown
 * and hints. Start freezes the body, and the first unpaused FixedUpdate unfreezes it; OnCrash ends
 * control for the run.
 */
using UnityEngine;
using System.Collections.Generic;



public class Motorcycle_Controller : MonoBehaviour {
	/// <summary>
	/// Single live instance, set in Awake; Start clears it again when no level has been selected.
	/// </summary>
	public static Motorcycle_Controller Instance; 
	
	private float _vehiclePos;
	public float vehiclePos{get{ return _vehiclePos;} private set{_vehiclePos = value;} } //position of the vehicle along a route (between 0 and 1)
	
	private bool _crashed;
	public bool crashed{get{ return _crashed;} private set{_crashed = value;} }
	
	public float timeAllowed = 120f;
	/// <summary>
	/// Counts down by frame time in LevelTimeCountdown and may go below zero, which the display
	/// shows as overtime.
	/// </summary>
	public float timeLeft = 120f;
	
	private float _forwardSpeed;
	public float forwardSpeed{
		get{ 
			return _forwardSpeed; 
		}
		set{
			_forwardSpeed = value;
		}
	}
	public Rigidbody body;
	public bool isControllable = true;
	private RaycastHit hit;
	/// <summary>
	/// Seconds left before a crash while inside a no-fly zone; reset to 10 on leaving the zone.
	/// </summary>
	private float noFlyTimer = 10f;
	
	public AudioSource audioSource;
	/// <summary>
	/// Only ever lowered and clamped in UpdateAudioPitch, so it settles at 0.5, the base added to
	/// pitchPercent.
	/// </summary>
	private float audioPitch;
	
	public List<WheelCollider> wheels = new List<WheelCollider>();
	
	private bool _isPlayerInNoFlyZone;
	public bool isPlayerInNoFlyZone{get{ return _isPlayerInNoFlyZone;} set{_isPlayerInNoFlyZone = value;} }	
	
	private bool _overWater;
	public bool overWater{get{ return _overWater;} private set{_overWater = value;} }	
	
	private float _enginePercent ;
	public float enginePercent{get{ return _enginePercent;} set{_enginePercent = value;} }
	public float accelerationSpeed = 0.2f;
	public float maxSpeed = 15f;
	public float forwardForce = 13f;
	/// <summary>
	/// Compared against the largest wheel contact force, not a velocity.
	/// </summary>
	private float maxFallingSpeed = 55f;
	
	public List<GameObject> propellors = new List<GameObject>();
	
	/// <summary>
	/// Engine level requested by SetEngineTarg in FixedUpdate and approached by enginePercent in
	/// SetEnginePercent during Update.
	/// </summary>
	private float engineTarg;
	private float pitchTarg;
	private float pitchPercent;
	
	/// <summary>
	/// Holds the largest wheel ground-hit force found in the current MonitorGroundForce pass.
	/// </summary>
	private float fallingSpeed;
	
	public List<GameObject> LeftWheelFlaps = new List<GameObject>();
	public List<GameObject> RightWheelFlaps = new List<GameObject>();
	
	/// <summary>
	/// Wheel flap angle in degrees, 0 or 90, chosen in AnimateFolds and approached at 150 degrees
	/// per second.
	/// </summary>
	private float WheelFlapTarget;
	private float WheelFlapCurrent;
	
	public List<GameObject> LeftFolds = new List<GameObject>();
	public List<GameObject> RightFolds = new List<GameObject>();
	public List<GameObject> MidFolds = new List<GameObject>();
	/// <summary>
	/// Fold angle in degrees, 90 when airborne or over water and 0 otherwise; it changes only after
	/// more than one second since the last fold.
	/// </summary>
	private float FoldTarget;
	private float FoldCurrent;
	/// <summary>
	/// Paired with the last* flags so the gear sounds play only on the frame a fold direction
	/// starts.
	/// </summary>
	private bool foldingOut = false;
	private bool lastFoldingOut = true;
	private bool foldingIn = false; 
	private bool lastFoldingIn = false; 
	private bool isFirstFold = true;
	
	public List<GameObject> LeftWingFlaps = new List<GameObject>();
	public List<GameObject> RightWingFlaps = new List<GameObject>();
	
	private float WingFlapTarget;
	private float WingFlapCurrent;
	/// <summary>
	/// Largest wing flap angle in degrees, reached while braking or when throttle is far below the
	/// engine level.
	/// </summary>
	public float WingFlapMax = 50f;
	
	public GameObject aileronL;
	public GameObject aileronR;
	public GameObject elevators;
	public GameObject elevators2;
	public GameObject rudder;
	public float aileronLtarg;
	public float aileronRtarg;
	public float elevatorTarg;
	public float rudderTarg;
	public float aileronSpeed = 2f;
	public float aileronLactual;
	public float aileronRactual;
	public float elevatorActual;
	public float rudderSpeed = 3f;
	public float rudderActual;
	public float elevatorSpeed = 1f;
	/// <summary>
	/// Base deflection in degrees: rolling uses half of it, climbing or diving uses all of it on
	/// the ailerons and a quarter on the elevators.
	/// </summary>
	public float AileronTargMax = 50f;
	
	private float _altitude;
	public float altitude { get { return _altitude; } private set{_altitude = value;} }
	
	/// <summary>
	/// Raw world Y of the body, unlike altitude, which is measured from the ground below the
	/// wheels.
	/// </summary>
	private float _fixedAltitude;
	public float fixedAltitude { get { return _fixedAltitude; } private set{_fixedAltitude = value;} }
	
	private bool _onGround;
	public bool onGround { get { return _onGround; } private set{_onGround = value;} }
	/// <summary>
	/// Grows while on the ground and is reset to zero whenever the vehicle is airborne.
	/// </summary>
	private float timeOffGround;
	
	private bool _hasLeftGround;
	public bool hasLeftGround { get { return _hasLeftGround; } set{_hasLeftGround = value;} }
	
	public GameObject camTargPos;
	public GameObject camTargPosUP;
	
	public GameObject trail1;
	public GameObject trail2;
	
	/// <summary>
	/// Per-level time limits in seconds, read as timeArray[levelID - 1], so it covers level IDs 1
	/// to 40.
	/// </summary>
	public static float[] timeArray = new float[] {95f,60f,70f,175f,155f,110f,155f,135f,110f,155f,140f,160f,65f,75f,
		105f,150f,80f,60f,150f,230f,150f,190f,125f,155f,220f,170f,160f,355f,275f,250f,190f,270f,260f,285f,305f,245f,315f,200f,100f,480f};
	
	public Transform camTargPosForward;
	public Transform camTargPosReverse;
	public Transform camTargPosFirstPerson;
	
	private float TimeSinceLastTopUpdate;
	private float TotalTimeInLevel;
	
	/// <summary>
	/// Stage of the current level's tutorial in doHints; each stage moves on only when its
	/// condition is met.
	/// </summary>
	private int curLvHintsShown = 0;
	private float curHintTimer;
	
	public LayerMask GroundLayerMask;
	
	private bool TriggeredLv1Skim;
	private bool TriggeredLv1SkimP2;
	private bool hasTurnedAtAll = false;
	/// <summary>
	/// Altitude smoothed at a rate of 5 per second; the HUD shows this value rather than the raw
	/// one.
	/// </summary>
	private float PrevAltitude;
	
	/// <summary>
	/// Keeps the first instance as the singleton and destroys any later object that carries this
	/// script.
	/// </summary>
	void Awake(){
		if (!Instance){
			Instance = this;
		}
		else{
			Debug.LogError("The Motorcycle_Controller script was created mulitple times!");
			Destroy(gameObject);
		}
		
		vehiclePos = 0;
		
		// Screens narrower than 830 pixels put the altitude readout on its own line instead of
		// after " - ".
		if(Screen.width<830)
			NeedAltNewLine = true;
	}
	
	private bool NeedAltNewLine;
	
	/// <summary>
	/// Places the vehicle at the start point and points the camera at its three view anchors, then
	/// either tears everything down or prepares a frozen run. Both load registrations run on either
	/// path.
	/// </summary>
	void Start () {
		if(StartPoint.self!=null)
		{
			setPlanePosition(StartPoint.self.transform.position, StartPoint.self.transform.rotation);
		}
		
		if(trail1&&trail2)
		{
			trail1.gameObject.SetActive(false);
			trail2.gameObject.SetActive(false);
		}
		
		CameraFollow.Instance.CameraPlaneForwardPosition = camTargPosForward;
		CameraFollow.Instance.CameraPlaneReversePosition = camTargPosReverse;
		CameraFollow.Instance.CameraPlaneFirstPersonPosition = camTargPosFirstPerson;
		
		// With no level selected, the whole parent object is destroyed and the singleton cleared.
		if(!Menu_LevelSelect.has_selected_one_level)
		{
			Instance = null;
			Destroy(this.gameObject.transform.parent.gameObject);
		}
		else
		{
		    // Frozen until the first unpaused FixedUpdate, where isControllable being false makes
		    // GivePlayerControl lift the constraints.
		    body.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
			crashed = false;
			isControllable = false;
			
			CameraFollow.Instance.SetMenuMode(false);
			CameraFollow.Instance.SetFirstPersonView();
			
			if(Menu_LevelSelect.currentLevelID>0)
			{
				// Level 0 (free play) keeps the inspector time; any positive ID takes its limit
				// from timeArray.
				timeLeft = timeAllowed = timeArray[Menu_LevelSelect.currentLevelID-1];
			}
		}
		
		Menu_LevelSelect.RegisterBikeDidLoad();
		Menu_LevelSelect.RegisterLevelDidLoad();
	}
	
	/// <summary>
	/// Runs only for the first crash while controllable; later calls do nothing because crashed is
	/// set at the end. Before that it sends analytics events about the crash and its place, counts
	/// crashes without a win, and at 8 of them sets the controls preference to -2 and restarts the
	/// count.
	/// </summary>
	public void OnCrash(GameObject crashedInto = null){
		if(!crashed && isControllable)
		{
			CameraFollow.Instance.CameraLookAt = null;
			
			
			
			if(!hasLeftGround)
			{
				GoogleAnalytics.Instance.LogEvent("Crashed without leaving ground", 
				                                  "Level: "+Menu_LevelSelect.currentLevelID, 
				                                  (Persistent.accelerometer?"Tilt":"Buttons"), 
				                                  0);
			}
			
			if(!hasTurnedAtAll)
			{
				GoogleAnalytics.Instance.LogEvent("Crashed without any turning", 
				                                  "Level: "+Menu_LevelSelect.currentLevelID, 
				                                  null, 
				                                  0);
			}
			
			if(crashedInto!=null)
			{
				GoogleAnalytics.Instance.LogEvent("Crashed into", 
				                                  "Level: "+Menu_LevelSelect.currentLevelID, 
				                                  "Hit "+crashedInto.name, 
				                                  0);
					
				if(ControlHandler.reverseDown)
					GoogleAnalytics.Instance.LogEvent("Reverse Crashes", 
					                                  "Level: "+Menu_LevelSelect.currentLevelID, 
					                                  "Hit "+crashedInto.name, 
					                                  0);
				
			}
			
			
			Vector3 crashSpot = body.transform.position;
			
			bool nWithinDataZone = false;
			
			// Outer rectangle in world X/Z; only crashes inside it get a zone event, for level 1's
			// area.
			if(crashSpot.z <= -420 && crashSpot.z >= -560 
			   && crashSpot.x <= -570 && crashSpot.x >= -735)
			{
				nWithinDataZone = true;
			}
			
			if(nWithinDataZone)
			{
				bool BackRight = false, FrontLeft = false, FrontRight = false, BackLeft = false;
				
				string nZoneID = "Unknown";
				
				if(crashSpot.z <= -530 && crashSpot.z >= -560 
				   && crashSpot.x <= -600 && crashSpot.x >= -700)
				{
					BackRight = true;
				}
				if(crashSpot.z <= -420 && crashSpot.z >= -515 
				   && crashSpot.x <= -600 && crashSpot.x >= -700)
				{
					FrontLeft = true;
				}
				if(crashSpot.z <= -430 && crashSpot.z >= -550 
				   && crashSpot.x <= -570 && crashSpot.x >= -625)
				{
					FrontRight = true;
				}
				if(crashSpot.z <= -430 && crashSpot.z >= -550 
				   && crashSpot.x <= -680 && crashSpot.x >= -735)
				{
					BackLeft = true;
				}

				// Overlapping sub-rectangles combine into one name. For example, x = -700 and z =
				// -500 fall in FrontLeft and BackLeft, giving "Back Left". A point that is in the
				// outer zone but in no sub-rectangle is named "Runway".
				if(BackLeft)
				{
					if(FrontLeft)
						nZoneID = "Back Left";
					else if(BackRight)
						nZoneID = "Back Right";
					else
						nZoneID = "Back";
				}
				else if(FrontRight)
				{
					if(FrontLeft)
						nZoneID = "Front Left";
					else if(BackRight)
						nZoneID = "Front Right";
					else
						nZoneID = "Front";
				}
				else if(FrontLeft)
				{
					nZoneID = "Left";
				}
				else if(BackRight)
				{
					nZoneID = "Right";
				}
				else
				{
					nZoneID = "Runway";
				}
				
				GoogleAnalytics.Instance.LogEvent("Crash zones level 1", 
				                                  nZoneID, 
				                                  (crashedInto!=null ? "Hit "+crashedInto.name : null), 
				                                  0);
			}
			
			// Clearing the counter after 8 crashes means the controls prompt is forced at most
			// once per 8 crashes.
			Persistent.self.totalCrashesWithoutVictory++;
			
			if(Persistent.self.totalCrashesWithoutVictory>=8)
			{
				GoogleAnalytics.Instance.LogEvent("Crashes force re-ask controls", 
				                                  "Crashed using "+(Persistent.accelerometer?"tilt":"button")+" controls", 
				                                  "CLIENT_ID", 
				                                  0);
				
				PlayerPrefs.SetInt("controls_2", -2);
				Persistent.self.totalCrashesWithoutVictory = 0;
			}
			
			isControllable = false;
			crashed = true;
		}
	}
	
	/// <summary>
	/// Takes the largest force among wheels that are touching a collider. For example, forces of 20
	/// and 60 give 60, which reaches 55, sets the rough-landing reason and crashes through the
	/// active body trigger if there is one.
	/// </summary>
	private void MonitorGroundForce(){
		fallingSpeed = 0;
		foreach(WheelCollider wheel in wheels){
			WheelHit hit;
			wheel.GetGroundHit(out hit);
			if(hit.force>fallingSpeed && hit.collider){
				fallingSpeed = hit.force;
			}
		}
		if(fallingSpeed>=maxFallingSpeed){
			GoogleAnalytics.Instance.LogEvent("Landed too hard", 
				                                  "Crashed trying to land at a falling speed of "+fallingSpeed.ToString(), 
				                                  null, 
				                                  0);
				
			Persistent.crash_reason = Persistent.CRASH_REASON_ROUGH_LANDING;
			if(BodyTrigger.currentTrigger!=null)
				BodyTrigger.currentTrigger.doCrash();
		}
	}
	
	/// <summary>
	/// Called once on the step the wheels first touch ground: restores the direction indicator,
	/// shows the brake button for the current handedness if the controls are ready, and plays the
	/// touch sound unless crashed.
	/// </summary>
	private void OnGroundTouchdown(){
		BatteryIndicator.setForward(BatteryIndicator.goingForward);
		if(Persistent.handed==1)
		{
			ControlHandler.self.btnBrakeRH.gameObject.SetActive(ControlHandler.ControlsReady);
		}
		else
		{
			ControlHandler.self.btnBrakeLH.gameObject.SetActive(ControlHandler.ControlsReady);
		}
		if(!crashed)
		{
			SoundHandler.playClip(SoundHandler.self.clip_touch);
		}
	}
	
	/// <summary>
	/// Called once on the step the wheels leave ground; it hides the direction indicators and brake
	/// button and records that the vehicle has flown.
	/// </summary>
	private void OnGroundLiftoff(){
		BatteryIndicator.self.indicator_on.SetActive(false);
		BatteryIndicator.self.indicator_off.SetActive(false);
		if(Persistent.handed==1)
		{
			ControlHandler.self.btnBrakeRH.gameObject.SetActive(false);
		}
		else
		{
			ControlHandler.self.btnBrakeLH.gameObject.SetActive(false);
		}
		hasLeftGround = true;
	}
	
	/// <summary>
	/// Clocks always advance, but the text is rebuilt at most every 0.1 seconds unless forceUpdate
	/// is set. The text holds the current and highest point IDs, then the time left or the overtime
	/// label (or the free play label for level 0), then the altitude.
	/// </summary>
	public void LevelTimeCountdown(bool forceUpdate = false)
	{
		TotalTimeInLevel += Time.deltaTime;
		TimeSinceLastTopUpdate += Time.deltaTime;
		timeLeft -= Time.deltaTime;
		float nUpdateFreq = 0.1f;
		
		// Returning early skips the string building on most frames; the counter resets only when
		// the text is rebuilt.
		if(TimeSinceLastTopUpdate<nUpdateFreq && !forceUpdate)
		{
			return;
		}
		else
		{
			TimeSinceLastTopUpdate = 0;
		}
		
		string nLeveltitle = "";
		
		if(Menu_LevelSelect.currentLevelID>0)
		{
			string nCurPerStr = "";
			string nMaxPerStr = "";
			
			// Each digit character is swapped for its localized numeral from the "numbers" array,
			// and any other character, such as '-', is kept as is. For example, 12 becomes
			// numbers[1] + numbers[2].
			for(int i=0; i<LoopScript.currentId.ToString().Length; i++)
			{
				if(char.IsDigit(LoopScript.currentId.ToString()[i]))
					nCurPerStr += Localization.Instance.ArrayStrings["numbers"][int.Parse(LoopScript.currentId.ToString()[i].ToString())];
				else
					nCurPerStr += LoopScript.currentId.ToString()[i].ToString();
			}

			for(int i=0; i<LoopScript.highestId.ToString().Length; i++)
			{
				if(char.IsDigit(LoopScript.highestId.ToString()[i]))
					nMaxPerStr += Localization.Instance.ArrayStrings["numbers"][int.Parse(LoopScript.highestId.ToString()[i].ToString())];
				else
					nMaxPerStr += LoopScript.highestId.ToString()[i].ToString();
			}
			
			nLeveltitle += Localization.Instance.TextStrings["pointsText"]+": "+nCurPerStr+"/"+nMaxPerStr+" -";
			
			// Once timeLeft reaches zero or the level has no time limit, the overtime label
			// replaces the countdown.
			if(timeAllowed>0 && timeLeft>0)
			{
				if(timeLeft<0)
					timeLeft = 0;
				
				string nCountdownStr = "";
				
				for(int i=0; i<Mathf.RoundToInt(timeLeft).ToString().Length; i++)
				{
					if(char.IsDigit(Mathf.RoundToInt(timeLeft).ToString()[i]))
						nCountdownStr += Localization.Instance.ArrayStrings["numbers"][int.Parse(Mathf.RoundToInt(timeLeft).ToString()[i].ToString())];
					else
						nCountdownStr += Mathf.RoundToInt(timeLeft).ToString()[i].ToString();
				}
				// The "s" seconds suffix is added only with font 0 and when the language is
				// neither Japanese nor Chinese.
				nLeveltitle += " "+Localization.Instance.TextStrings["timeText"]+": "+nCountdownStr +( ( Localization.Instance.SelectedFontID == 0 && Localization.Instance.ISOLanguage != "ja" && Localization.Instance.ISOLanguage != "zh" )?"s":"" );
			}
			else
			{
				nLeveltitle += " "+Localization.Instance.TextStrings["overtime"];
			}
		}
		else if(Menu_LevelSelect.currentLevelID==0)
		{
			nLeveltitle += Localization.Instance.TextStrings["btnFreePlay"]+"!";
		}
		
		if(NeedAltNewLine)
			nLeveltitle += "\n";
		else
			nLeveltitle += " - ";
		
		string nAltStr = "";
		// Altitude is shown as tenths, rounded: a smoothed altitude of 3.27 shows as 33.
		for(int i=0; i<Mathf.RoundToInt(PrevAltitude*10).ToString().Length; i++)
		{
			if(char.IsDigit(Mathf.RoundToInt(PrevAltitude*10).ToString()[i]))
				nAltStr += Localization.Instance.ArrayStrings["numbers"][int.Parse(Mathf.RoundToInt(PrevAltitude*10).ToString()[i].ToString())];
			else
				nAltStr += Mathf.RoundToInt(PrevAltitude*10).ToString()[i].ToString();
		}
		nLeveltitle += Localization.Instance.TextStrings["altitudeText"]+": "+nAltStr;
		
		iPhoneTextCS.setText(nLeveltitle);
	}
	
	/// <summary>
	/// Shows the turn-back warning with the timer to two decimals while in the zone, and sets the
	/// out-of-bounds reason and crashes through the current body trigger when it runs out.
	/// </summary>
	private void NoFlyZoneCountdown(){
		if(isPlayerInNoFlyZone){
			BatteryIndicator.setText(Localization.Instance.TextStrings["turnBack"]+" ("+noFlyTimer.ToString("F2")+")");
			noFlyTimer -= Time.deltaTime;
			if(noFlyTimer<=0){
				Persistent.crash_reason = Persistent.CRASH_REASON_OOB;
				BodyTrigger.currentTrigger.doCrash();
			}
		}
		else if(noFlyTimer<10){
			noFlyTimer = 10f;
		}
	}
	
	private float timeSinceLastFold;
	
	/// <summary>
	/// True if any wheel is grounded; an empty wheel list logs an error and counts as airborne.
	/// </summary>
	private bool CheckPlaneGrounded(){
		if(wheels.Count>0){
			foreach(WheelCollider wheel in wheels){
				if(wheel.isGrounded)
					return true;
			}
		}
		else
			Debug.LogError("No wheels have been defined for Motorcycle_Controller!", this.gameObject);
		return false;
	}
	
	/// <summary>
	/// OnCrash also clears isControllable, so this runs again on the next unpaused step after a
	/// crash; crashed then keeps FixedUpdate on the dampening branch.
	/// </summary>
	private void GivePlayerControl(){
		isControllable = true;
		body.constraints = RigidbodyConstraints.None;
		if(Menu_LevelSelect.has_selected_one_level)
		{
			audioSource.Play();			
		}
	}
	
	/// <summary>
	/// pitchPercent closes a tenth of the gap to its target each physics step and drops toward 0
	/// when crashed or not playing. With enginePercent held at 0.85, the pitch approaches 0.5 +
	/// 0.85 = 1.35.
	/// </summary>
	private void UpdateAudioPitch(){
		if(crashed || !Menu_LevelSelect.playing)
		{
			pitchTarg = 0;
		}
		else
		{
			pitchTarg = enginePercent;
		}
		pitchPercent += (pitchTarg-pitchPercent)/10;
		audioPitch = Mathf.Clamp(audioPitch - Time.deltaTime*2, 0.5f, 1.8f);
		audioSource.pitch = audioPitch+pitchPercent;
	}
	
	/// <summary>
	/// Hides the ad banner during play, then runs the per-frame animation, HUD, no-fly and hint
	/// work only while unpaused, controllable, unfinished and not crashed.
	/// </summary>
	void Update () {
	    
		if(AdMob_Manager.Instance.isBannerVisible && Menu_LevelSelect.playing)
		{
			AdMob_Manager.Instance.hideBanner();
		}
		
		if(!Persistent.paused && isControllable && !BodyTrigger.finish && !crashed){
			SetEnginePercent();
			SpinPropellors();
			AnimateFolds();
			AnimateWheelFlaps();
			AnimateAilerons();
			AnimateWingFlaps();
			// Runs before the HUD and hints in the same frame; the trails further down turn on at
			// a forward speed of 1 or more.
			timeOffGround = onGround?timeOffGround+Time.deltaTime:0f;
			LevelTimeCountdown();
			NoFlyZoneCountdown();
			doHints();
			
			if(forwardSpeed>=1)
			{
				trail1.SetActive(true);
				trail2.SetActive(true);
			}
			else
			{
				trail1.SetActive(false);
				trail2.SetActive(false);
			}
			
		}
	}
	
	/// <summary>
	/// Per-level tutorial state machine for levels 1, 3, 4 and 17. curHintTimer counts frame time
	/// and is reset at most stage changes, so "after N seconds" tests are measured from the last
	/// change.
	/// </summary>
	private void doHints()
	{
		curHintTimer += Time.deltaTime;
		
		switch(Menu_LevelSelect.currentLevelID)
		{
			case 1:
		
				// Stage 0: asks for throttle until throttleAmount reaches 0.6, then moves on once
				// the brake is released.
				if(curLvHintsShown==0 && onGround && TotalTimeInLevel>=1f)
				{
					if(ControlHandler.throttleAmount<0.6f)
					{
						Persistent.Toast(Localization.Instance.TextStrings["throttleUpSpeed"], 0);
						BatteryIndicator.flashArrowLeft();
					}
					else if(!ControlHandler.brakeDown)
					{
						Persistent.Toast("", 0);
						BatteryIndicator.flashArrow(null);
						
						curLvHintsShown++;
						curHintTimer = 0;
					}
				}
				
				// Stage 1: from one second after stage 0 and at a forward speed of at least 2.75,
				// shows the pull-up hint for the active control scheme until the vehicle leaves
				// the ground.
				if(curLvHintsShown==1 && curHintTimer>=1f && Motorcycle_Controller.Instance.forwardSpeed>=2.75)
				{
					if(onGround)
					{
						if(!Persistent.accelerometer)
						{
							Persistent.Toast(Localization.Instance.TextStrings["pullFlightStick"], 0);
							BatteryIndicator.flashButtonInstr();
						}
						else
						{
							Persistent.Toast(Localization.Instance.TextStrings["pullDeviceBack"], 0);
							BatteryIndicator.flashTiltInstr();
						}
					}
					else
					{
						Persistent.Toast("", 0);
						BatteryIndicator.flashArrow(null);
						BatteryIndicator.animateTiltInstr(null);
						
						
						
						curLvHintsShown++;
					}
				}
				else
				{
					// Reached on every frame where the stage 1 condition fails, including all
					// later stages, so the tilt animation is kept off.
					BatteryIndicator.animateTiltInstr(null);
				}
				
				// Stage 2 waits for the vehicle to be airborne and higher than 2 before showing
				// the waypoint hint.
				if(curLvHintsShown==2 && !onGround && altitude>2)
				{
					curLvHintsShown++;
					curHintTimer = 0;
				}
				
				// Stage 3 shows the waypoint toast for up to 3 seconds while airborne, and clears
				// it early on landing.
				if(curLvHintsShown==3)
				{
					if(curHintTimer<=3f && !onGround)
					{
						Persistent.Toast(Localization.Instance.TextStrings["hitWaypoints"], 999);
					}
					else
					{
						Persistent.Toast("", 0);
						curLvHintsShown++;
					}
				}
				
				// Stage 4 waits for a landing within 60 units of the level goal.
				if(curLvHintsShown==4 && onGround && Vector3.Distance(body.transform.position, LevelGoal.Instance.transform.position)<=60)
				{
					curHintTimer = 0;
					curLvHintsShown++;
					
				}
				
				// Stage 5: on the ground, the brake hint shows for 5 seconds. Taking off again
				// shows the missed-island hint and restarts the timer; a later landing logs the
				// skim success event once.
				if(curLvHintsShown==5)
				{
					if(onGround)
					{
						if(TriggeredLv1Skim && !TriggeredLv1SkimP2)
						{
							GoogleAnalytics.Instance.LogEvent("Island Skim Level 1", 
						                                  "Successful Players", 
						                                  "CLIENT_ID", 
						                                  0);
							
							TriggeredLv1SkimP2 = true;
						}
						
						if(curHintTimer<=5f)
						{
							Persistent.Toast(Localization.Instance.TextStrings["brakeTutorialGround"], 0);
							BatteryIndicator.flashArrowBrake();
						}
						else
						{
							Persistent.Toast("", 0);
							BatteryIndicator.flashArrow(null);
							
							
							curLvHintsShown++;
						}
					}
					else
					{
						// The "All Players" skim event is logged only the first time the vehicle
						// is airborne in stage 5.
						if(!TriggeredLv1Skim)
							GoogleAnalytics.Instance.LogEvent("Island Skim Level 1", 
						                                  "All Players", 
						                                  "CLIENT_ID", 
						                                  0);
						
						TriggeredLv1Skim = true;
						
						BatteryIndicator.flashArrow(null);
						Persistent.Toast(Localization.Instance.TextStrings["missedIsland"], 0);
						BatteryIndicator.flashArrowLeft();
						curHintTimer = 0;
					}
					
				}
				
				// Stage 6 is the last: the reverse hint stays while reverse is not held or during
				// its first 5 seconds.
				if(curLvHintsShown==6 && onGround)
				{
					if(!ControlHandler.reverseDown || curHintTimer<=5f)
					{
						BatteryIndicator.flashArrowSwitch();
						Persistent.Toast(Localization.Instance.TextStrings["useReverse"], 0);
					}
					else
					{
						BatteryIndicator.flashArrow(null);
						Persistent.Toast("", 0);
					}
				}
				
			break;
		
			// Level 3 restarts the timer while throttle is below 0.6, so the GPS hint is cleared
			// only after 5 seconds of continuous throttle.
			case 3:
			
				if(curLvHintsShown==0 && TotalTimeInLevel>=1f)
				{
					if(ControlHandler.throttleAmount<0.6f)
					{
						curHintTimer = 0;
						Persistent.Toast(Localization.Instance.TextStrings["greenWaypoint"], 999);
						BatteryIndicator.flashArrowGPS();
					}
					else
					{
						if(curHintTimer>=5f)
						{
							Persistent.Toast("", 0);
							BatteryIndicator.flashArrow(null);
							curLvHintsShown++;
						}
					}
				}
				
			break;
			
			// Levels 4 and 17 clear their GPS hint as soon as throttle reaches 0.6 on the ground.
			case 4:
			
				if(curLvHintsShown==0 && onGround && TotalTimeInLevel>=1f)
				{
					if(ControlHandler.throttleAmount<0.6f)
					{
						Persistent.Toast(Localization.Instance.TextStrings["checkGPS"], 0);
						BatteryIndicator.flashArrowGPS();
					}
					else
					{
						Persistent.Toast("", 0);
						BatteryIndicator.flashArrow(null);
						curLvHintsShown++;
					}
				}
				
			break;
			
			case 17:
			
				if(curLvHintsShown==0 && onGround && TotalTimeInLevel>=1f)
				{
					if(ControlHandler.throttleAmount<0.6f)
					{
						Persistent.Toast(Localization.Instance.TextStrings["rememberGPS"], 0);
					}
					else
					{
						Persistent.Toast("", 0);
						
						curLvHintsShown++;
					}
				}
				
			break;
		}
	}
	
	/// <summary>
	/// Eases enginePercent toward engineTarg at a rate that depends on the target band. With
	/// accelerationSpeed 0.2 the rates are 0.2 per second at 0.8 and above, 0.2 down or 0.1 up
	/// between 0.5 and 0.8, 0.8 for (0.1, 0.5], and 2.0 when braking or 0.2 otherwise for [0, 0.1].
	/// For example, from 0 toward 0.85 with a 0.02 frame, t = 0.004 gives 0.0034.
	/// </summary>
	private void SetEnginePercent(){
		if(engineTarg>=0.8f){
			enginePercent = Mathf.Lerp(enginePercent, engineTarg, accelerationSpeed*Time.deltaTime);
		}
		else if(engineTarg<0.8f && engineTarg>0.5f){
			if(engineTarg<enginePercent)
				enginePercent = Mathf.Lerp(enginePercent, engineTarg, accelerationSpeed*Time.deltaTime);
			else
				enginePercent = Mathf.Lerp(enginePercent, engineTarg, accelerationSpeed/2*Time.deltaTime);
		}
		else if(engineTarg>0.1f){
			enginePercent = Mathf.Lerp(enginePercent, engineTarg, accelerationSpeed*4f*Time.deltaTime);
		}
		else if(engineTarg>=0){
			if(ControlHandler.brakeDown)
				enginePercent = Mathf.Lerp(enginePercent, engineTarg, accelerationSpeed*10f*Time.deltaTime);
			else
				enginePercent = Mathf.Lerp(enginePercent, engineTarg, accelerationSpeed*Time.deltaTime);
		}else if(onGround){
			enginePercent = Mathf.Lerp(enginePercent, engineTarg, accelerationSpeed*5f*Time.deltaTime);
		}
	}
	
	/// <summary>
	/// On the ground, brake gives -0.8 while the engine is positive and 0 otherwise, throttle gives
	/// 0.85 and reverse gives -0.2, all scaled by throttleAmount. In the air the target is 0.5 when
	/// braking, else 0.65 + 0.35 × throttleAmount.
	/// </summary>
	private void SetEngineTarg(){
		if(!onGround || !BodyTrigger.finish){
			if(onGround){
				// For example, throttle held with throttleAmount 0.5 gives 0.85 × 0.5 = 0.425;
				// holding the brake takes priority over throttle and reverse.
				engineTarg = ControlHandler.brakeDown? enginePercent>0?-0.8f:0f:ControlHandler.throttleDown?0.85f:ControlHandler.reverseDown?-0.2f:0f;
				engineTarg *= ControlHandler.throttleAmount;
			}else{
				engineTarg = ControlHandler.brakeDown?0.5f : 0.65f+0.35f*ControlHandler.throttleAmount;
				
			}
			// The push uses the current eased enginePercent, so a negative level pushes backwards.
			body.AddForce(body.transform.forward*forwardForce*enginePercent);
		}
	}
	
	/// <summary>
	/// Forward speed is the body-local Z velocity; it is capped at maxSpeed only from above, so
	/// reversing keeps negative values.
	/// </summary>
	private void CalculateSpeeds(){
		var localVelocity = body.transform.InverseTransformDirection(body.velocity);
		forwardSpeed = localVelocity.z;
		if(forwardSpeed>maxSpeed)
			forwardSpeed = maxSpeed;
	}
	
	/// <summary>
	/// Casts down from each wheel, at most 300 plus half the wheel's height, against
	/// GroundLayerMask; water or floor-trigger tags on the hit mark the vehicle as over water.
	/// </summary>
	private void CalculateAltitude(){
		fixedAltitude = body.transform.position.y;
		// Smooths toward the altitude of the previous step, before it is recomputed below.
		PrevAltitude = Mathf.Lerp(PrevAltitude, altitude, 5f*Time.deltaTime);
		
		altitude = 0;
		overWater = false;
		int nWheelsHit = 0;
		if(wheels.Count>0){
			foreach(WheelCollider wheel in wheels){
				if(Physics.Raycast(wheel.transform.position, Vector3.up*-1f, out hit, wheel.collider.bounds.extents.y+300f, GroundLayerMask)){
					altitude += hit.distance;
					nWheelsHit++;
					if(hit.collider.tag == "Water" || hit.collider.tag == "FloorTrigger")
						overWater = true;
					// Stops after the first wheel whose ray hits, so the average below is taken
					// over a single hit.
					break;
				}
			}
			// With a ground hit, the ray distance minus 0.05 becomes the altitude, floored at 0,
			// e.g. a 3.05 hit gives 3.0. Altitude is always 0 while onGround or with no hit.
			altitude = Mathf.Clamp(onGround||nWheelsHit==0?0:altitude/nWheelsHit-0.05f,0,int.MaxValue);
		}
	}
	
	/// <summary>
	/// Adds upward acceleration scaled by the speed fraction, gravity, engine level and 7.5, capped
	/// at gravity's size. With gravity 9.81, speed 7.5 of 15 and engine 0.3, the raw value is 11.04
	/// and is capped to 9.81, fully cancelling gravity. Only the top is capped, so negative speed
	/// or engine gives a downward push.
	/// </summary>
	private void SetAntiGravity(){
		if(!onGround || !BodyTrigger.finish){
			float val = (forwardSpeed/maxSpeed)*Mathf.Abs(Physics.gravity.y)*enginePercent*7.5f;
			if(val>Mathf.Abs(Physics.gravity.y)){
				val = Mathf.Abs(Physics.gravity.y);
			}
			body.AddForce(Vector3.up*val, ForceMode.Acceleration);
		}
	}
	
	/// <summary>
	/// Spins each propeller about local Z at enginePercent × 100 degrees per second.
	/// </summary>
	private void SpinPropellors(){
		if(propellors.Count>0){
			foreach(GameObject propellor in propellors){
				propellor.transform.localEulerAngles+= new Vector3(0f, 0f, enginePercent*100f*Time.deltaTime);
			}
		}
	}
	
	/// <summary>
	/// Left flaps take the negative angle and right flaps the positive one, so the two sides
	/// mirror.
	/// </summary>
	private void AnimateWheelFlaps(){
		if(LeftWheelFlaps.Count>0){
			foreach(GameObject flap in LeftWheelFlaps){
				flap.transform.localEulerAngles = new Vector3(0f, 0f, -WheelFlapCurrent);
			}
		}
		if(RightWheelFlaps.Count>0){
			foreach(GameObject flap in RightWheelFlaps){
				flap.transform.localEulerAngles = new Vector3(0f, 0f, WheelFlapCurrent);
			}
		}
	}
	
	private bool lowAltitudeActive = false;
	
	/// <summary>
	/// Moves the folding parts and wheel flaps between the airborne pose (folds 90, wheel flaps 0)
	/// and the ground pose (folds 0, wheel flaps 90). Each switch plays a gear sound and locks the
	/// targets for one second.
	/// </summary>
	private void AnimateFolds(){
		timeSinceLastFold += Time.deltaTime;
		// Folding in rises 50 degrees per second and stops at the target; folding out falls 150
		// degrees per second to the target; with neither flag set, it snaps. This uses the targets
		// from the previous frame.
		FoldCurrent = foldingIn?FoldCurrent>=FoldTarget ? FoldTarget : FoldCurrent + 50f * Time.deltaTime:foldingOut?FoldCurrent<=FoldTarget?FoldTarget:FoldCurrent-150f*Time.deltaTime:FoldTarget;
		WheelFlapCurrent = Mathf.MoveTowards(WheelFlapCurrent, WheelFlapTarget, 150f * Time.deltaTime);
		
		// Within one second of the last switch, all four values keep their previous settings.
		FoldTarget = (timeSinceLastFold<=1)? FoldTarget : altitude>2?90:overWater?90:0;
		WheelFlapTarget = (timeSinceLastFold<=1)? WheelFlapTarget : altitude>2?0:overWater?0:90;
		foldingIn = (timeSinceLastFold<=1)? foldingIn : altitude>2?true:overWater?true:false;
		foldingOut = (timeSinceLastFold<=1)? foldingOut : altitude>2?false:overWater?false:true;
		
		// Parts are only written while moving and above 0, so they keep their last pose once
		// settled.
		if(FoldCurrent!=FoldTarget && FoldCurrent>0){
			// Scale shrinks as the fold angle grows. Folding in to 90 at 45 degrees gives a scale
			// of 0.5; folding out divides by 90.
			var scaleVec = new Vector3(FoldCurrent<=0?0f:1f-FoldCurrent/(foldingIn?FoldTarget:90), FoldCurrent<=0?0f:1f-FoldCurrent/(foldingIn?FoldTarget:90), FoldCurrent<=0?0f:1f-FoldCurrent/(foldingIn?FoldTarget:90));
			
			if(LeftFolds.Count>0){
				foreach(GameObject fold in LeftFolds){
					fold.transform.localEulerAngles = new Vector3(0f, 0f, -FoldCurrent);
					fold.transform.localScale = scaleVec;
				}
			}
			if(MidFolds.Count>0){
				foreach(GameObject fold in MidFolds){
					fold.transform.localEulerAngles = new Vector3(0f, 0f, FoldCurrent);
					fold.transform.localScale = scaleVec;
				}
			}
			if(RightFolds.Count>0){
				foreach(GameObject fold in RightFolds){
					fold.transform.localEulerAngles = new Vector3(0f, 0f, FoldCurrent);
					fold.transform.localScale = scaleVec;
				}
			}
		}if(foldingIn && !lastFoldingIn){
			SoundHandler.playClip(SoundHandler.self.clip_gear_up);
			timeSinceLastFold = 0f;
			isFirstFold = false;
		}if(foldingOut && !lastFoldingOut){
			SoundHandler.playClip(SoundHandler.self.clip_gear_down);
			timeSinceLastFold = 0f;
			isFirstFold = false;
		}
		lastFoldingIn = foldingIn;
		lastFoldingOut = foldingOut;
	}
	
	private float LastWingFlapCurrent;
	
	/// <summary>
	/// Eases the flap target at rate 1 per second toward WingFlapMax × clamp(|1 - throttle| - (1 -
	/// engine), 0, 1); braking overrides it to the maximum. For example, throttle 0.2 with engine
	/// 0.9 gives 0.8 - 0.1 = 0.7, which is 35 degrees with the default maximum.
	/// </summary>
	private void AnimateWingFlaps(){
	
		WingFlapTarget = Mathf.Lerp(WingFlapTarget, WingFlapMax*Mathf.Clamp(Mathf.Abs(1-Mathf.Clamp(ControlHandler.throttleAmount,0f,1f))-(1-Mathf.Clamp(enginePercent, 0f, 1f)), 0f, 1f), Time.deltaTime);
		
		if(ControlHandler.brakeDown)
			WingFlapTarget = WingFlapMax;
		
		// Moves toward the target at 50 degrees per second and stops on it rather than passing it.
		WingFlapCurrent = WingFlapCurrent<WingFlapTarget?WingFlapCurrent + 50f * Time.deltaTime>=WingFlapTarget?WingFlapTarget:WingFlapCurrent + 50f * Time.deltaTime:
		WingFlapCurrent - 50f * Time.deltaTime < WingFlapTarget? WingFlapTarget: WingFlapCurrent - 50f * Time.deltaTime;
		
		// Flap transforms are written only on frames where the angle changed.
		if(LastWingFlapCurrent!=WingFlapCurrent)
		{
			if(LeftWingFlaps.Count>0){
				foreach(GameObject flap in LeftWingFlaps){
					flap.transform.localEulerAngles = new Vector3(WingFlapCurrent, flap.transform.localEulerAngles.y, flap.transform.localEulerAngles.z);
				}
			}
			if(RightWingFlaps.Count>0){
				foreach(GameObject flap in RightWingFlaps){
					flap.transform.localEulerAngles = new Vector3(WingFlapCurrent, flap.transform.localEulerAngles.y, flap.transform.localEulerAngles.z);
				}
			}
		}
		
		LastWingFlapCurrent = WingFlapCurrent;
		
		
		
			
	}
	
	/// <summary>
	/// Rebuilds surface targets from the held directions each frame, then eases each surface toward
	/// its target by speed × frame time. For example, left alone with a maximum of 50 gives left
	/// aileron 25, right -25 and rudder 25.
	/// </summary>
	private void AnimateAilerons(){
		aileronLtarg=aileronRtarg=rudderTarg=elevatorTarg=0;
		if(!ControlHandler.upDown && !ControlHandler.downDown){
			if(ControlHandler.leftDown){
				aileronLtarg = AileronTargMax/2;
				aileronRtarg = -AileronTargMax/2;
				rudderTarg = AileronTargMax/2;
			}
			// If left and right are both held, right is written last and wins; the same holds for
			// down over up below.
			if(ControlHandler.rightDown){
				aileronLtarg = -AileronTargMax/2;
				aileronRtarg = AileronTargMax/2;
				rudderTarg = -AileronTargMax/2;
			}
		}else{
			if(ControlHandler.upDown){
				if(ControlHandler.leftDown){
					aileronLtarg = AileronTargMax;
					aileronRtarg = AileronTargMax/2;
				}
				else if(ControlHandler.rightDown){
					aileronLtarg = AileronTargMax/2;
					aileronRtarg = AileronTargMax;
				}else{
					aileronLtarg = AileronTargMax;
					aileronRtarg = AileronTargMax;
				}
				elevatorTarg = AileronTargMax/4;
			}
			// Diving uses full negative deflection, with the turn side's aileron deflected half as
			// much, and drops the elevators by a quarter of the maximum.
			if(ControlHandler.downDown){
				if(ControlHandler.leftDown){
					aileronLtarg = -AileronTargMax;
					aileronRtarg = -AileronTargMax/2;
				}
				else if(ControlHandler.rightDown){
					aileronLtarg = -AileronTargMax/2;
					aileronRtarg = -AileronTargMax;
				}else{
					aileronLtarg = -AileronTargMax;
					aileronRtarg = -AileronTargMax;
				}
				elevatorTarg = -AileronTargMax/4;
			}
		}
		// This is exponential easing: at aileronSpeed 2 with a 0.02 frame, 4% of the remaining gap
		// is closed per frame.
		aileronLactual += (aileronLtarg-aileronLactual)*(aileronSpeed*Time.deltaTime);
		aileronRactual += (aileronRtarg-aileronRactual)*(aileronSpeed*Time.deltaTime);
		rudderActual += (rudderTarg-rudderActual)*(rudderSpeed*Time.deltaTime);
		elevatorActual += (elevatorTarg-elevatorActual)*(elevatorSpeed*Time.deltaTime);
		if(aileronL){
			aileronL.transform.localEulerAngles = new Vector3(aileronLactual, 0f, 0f);
		}
		if(aileronR){
			aileronR.transform.localEulerAngles = new Vector3(aileronRactual, 0f, 0f);
		}
		if(rudder){
			rudder.transform.localEulerAngles = new Vector3(rudder.transform.localEulerAngles.x, rudderActual, rudder.transform.localEulerAngles.z);
		}
		if(elevators){
			elevators.transform.localEulerAngles = new Vector3(elevatorActual, elevators.transform.localEulerAngles.y, elevators.transform.localEulerAngles.z);
		}
		if(elevators2){
			elevators2.transform.localEulerAngles = new Vector3(elevatorActual, elevators2.transform.localEulerAngles.y, elevators2.transform.localEulerAngles.z);
		}
	}
	
	/// <summary>
	/// Audio pitch updates even while paused. While controllable, unfinished and not crashed,
	/// grounding is refreshed before its edge events, and speed is computed before lift, which
	/// reads it. All other unpaused steps only dampen motion.
	/// </summary>
	void FixedUpdate() {
		UpdateAudioPitch();
		if(!Persistent.paused){
			if(!isControllable){
				GivePlayerControl();
			}if(isControllable && !BodyTrigger.finish && !crashed){
				// Comparing with the previous step's value fires touchdown or liftoff exactly once
				// per transition.
				bool onGroundCache = onGround;
				onGround = CheckPlaneGrounded();
				if(onGround && !onGroundCache)
					OnGroundTouchdown();
				else if(onGroundCache && !onGround)
					OnGroundLiftoff();
				// doRotations dampens motion first, then engine force, speed, altitude and lift
				// follow, each using values set earlier in this step.
				MonitorGroundForce();
				doRotations();
				SetEngineTarg();
				CalculateSpeeds();
				CalculateAltitude();
				SetAntiGravity();
				
				AltitudeAlertCheck();
			}else{
				dampenPlane();
			}
		}
	}
	
	/// <summary>
	/// Warns once when within 1.5 of the ground over water; the warning rearms only above 2 or away
	/// from water, so small wobbles near 1.5 do not repeat it.
	/// </summary>
	private void AltitudeAlertCheck()
	{
		if(altitude <= 1.5f && overWater)
		{
			if(!lowAltitudeActive)
			{
				SoundHandler.playClip(SoundHandler.self.clip_stall);
				Persistent.Toast(Localization.Instance.ArrayStrings["levelTitles"][24]+"!", 120);
				lowAltitudeActive = true;
			}
		}
		else if(altitude > 2f || !overWater)
		{
			lowAltitudeActive = false;
		}
	}
	
	/// <summary>
	/// Scales velocities on each call. When controllable this runs every physics step through
	/// doRotations: on the ground a speed of 10 becomes 9.4, in the air 9.5. After finishing or
	/// crashing the factors are gentler, with 0.96 on speed.
	/// </summary>
	private void dampenPlane(){
		if(!BodyTrigger.finish && !crashed){
			if(onGround){
				body.angularVelocity = body.angularVelocity*0.8f;
				body.velocity = body.velocity*0.94f;
			}else{
				body.angularVelocity = body.angularVelocity*0.8f;
				body.velocity = body.velocity*0.95f;
			}
		}else{
			if(!onGround){
				body.angularVelocity = body.angularVelocity*0.84f;
				body.velocity = body.velocity*0.96f;
			}else{
				body.angularVelocity = body.angularVelocity*0.9f;
				body.velocity = body.velocity*0.96f;
			}
		}
	}
	
	/// <summary>
	/// Turns input into angular velocity. Input strength is scaled by enginePercent⁴ capped at
	/// 0.45, so 0.8 gives 0.41 and 0.9 is capped. In the air, left and right roll within limits,
	/// pitch slightly and yaw about world up. On the ground they steer about world up, reversed
	/// while the engine is negative.
	/// </summary>
	private void doRotations(bool goodToGo = true){
		dampenPlane();
		
		var multiplier = Mathf.Clamp(enginePercent*enginePercent*enginePercent*enginePercent, 0f, 0.45f);
		float rollMult = (Persistent.accelerometer?0.1f:0.1f)*multiplier;
		float sideMult = (Persistent.accelerometer?0.15f:0.15f)*multiplier;
		float climbMult= (Persistent.accelerometer?0.15f:0.1f)*multiplier;
		
		if(!onGround || !BodyTrigger.finish){
			if(ControlHandler.leftDown || ControlHandler.rightDown || ControlHandler.upDown || ControlHandler.downDown)
				hasTurnedAtAll = true;
			
			if(ControlHandler.leftDown){
				if(!onGround){
					if(validRoll(false))
						body.angularVelocity += body.transform.forward*sideMult*ControlHandler.horzAmount;
					body.angularVelocity += body.transform.right*-climbMult*0.1f*ControlHandler.horzAmount;
					if(validYaw())
						body.angularVelocity += Vector3.up*-rollMult*ControlHandler.horzAmount;
				}else{
					// Ground steering grows with |enginePercent| × 2 up to 0.6, so the vehicle
					// barely turns with little engine.
					body.angularVelocity += (enginePercent<0?-1:1)*Vector3.up*-(ControlHandler.horzAmount/5f)*Mathf.Clamp(Mathf.Abs(enginePercent)*2f, 0f, 0.6f);
				}
			}if(ControlHandler.rightDown){
				if(!onGround){
					if(validRoll(true))
						body.angularVelocity += body.transform.forward*-sideMult*ControlHandler.horzAmount;
					body.angularVelocity += body.transform.right*-climbMult*0.1f*ControlHandler.horzAmount;
					if(validYaw())
						body.angularVelocity += Vector3.up*rollMult*ControlHandler.horzAmount;
				}else{
					body.angularVelocity += (enginePercent<0?-1:1)*Vector3.up*(ControlHandler.horzAmount/5f)*Mathf.Clamp(Mathf.Abs(enginePercent)*2f, 0f, 0.6f);
				}
			}if(ControlHandler.upDown && getPitchDegrees()<35){
				body.angularVelocity += body.transform.right*climbMult*ControlHandler.vertAmount;
			}if(ControlHandler.downDown && getPitchDegrees()>-35*(forwardSpeed/maxSpeed)){
				body.angularVelocity += body.transform.right*-climbMult*ControlHandler.vertAmount;
			}
			// With no direction held, roll and pitch beyond ±2 degrees are pushed back by degrees
			// / 180. Values under 0.2 in size (below 36 degrees) are raised or lowered to exactly
			// ±0.1. For example, a roll of 90 pushes 0.5, while 20 pushes 0.1; pitch pushes are
			// scaled by a further 0.1.
			if(!ControlHandler.leftDown && !ControlHandler.rightDown && !ControlHandler.upDown && !ControlHandler.downDown){
				float roll = getRollDegrees();
				float pitch = getPitchDegrees();
				if(roll<-2 || roll>2){
					float thisDeg = roll/180f;
					if(thisDeg>0 && thisDeg<.2f)
						thisDeg = .1f;
					else if(thisDeg<0 && thisDeg>-.2f)
						thisDeg = -.1f;
					body.angularVelocity += body.transform.forward*-thisDeg;
				}
				if(pitch<-2 || pitch>2){
					float thisDeg = pitch/180f;
					if(thisDeg>0 && thisDeg<.2f)
						thisDeg = .1f;
					else if(thisDeg<0 && thisDeg>-.2f)
						thisDeg = -.1f;
					body.angularVelocity += body.transform.right*.1f*-thisDeg;
				}
			}
		}
	}
	
	/// <summary>
	/// With parent set, the parent transform moves instead, carrying this object along with it.
	/// </summary>
	public void setPlanePosition(Vector3 position, Quaternion rotation, bool parent=false){
		if(parent){
			transform.parent.position = position;
			transform.parent.rotation = rotation;
		}else{
			transform.position = position;
			transform.rotation = rotation;
		}
	}
	
	/// <summary>
	/// Wraps an angle into the range (-180, 180]: 350 becomes -10, -30 stays -30 and 540 becomes
	/// 180.
	/// </summary>
	private float fixDegrees(float iVal){
		float floatReturn = iVal;
		for(;floatReturn<0;floatReturn+=360){}
		for(;floatReturn>360;floatReturn-=360){}
		if(floatReturn>180)
			floatReturn -= 360f;
		return floatReturn;
	}
	
	public bool validPitch(){
		return true;
	}
	
	public bool validYaw(){
		float yaw = fixDegrees(body.transform.localEulerAngles.y);
		return Mathf.Abs(yaw)<180;
	}
	
	/// <summary>
	/// Rolling left is allowed while the roll angle is under 25 degrees, and rolling right while it
	/// is above -25.
	/// </summary>
	public bool validRoll(bool isPositive){
		float roll = fixDegrees(body.transform.localEulerAngles.z);
		if(!isPositive)
			return roll < 25f;
		else
			return roll > -25f;
	}
	
	/// <summary>
	/// Roll and pitch come from local Euler Z and X, wrapped by fixDegrees so that leveling can use
	/// signed angles.
	/// </summary>
	public float getRollDegrees(){
		return fixDegrees(body.transform.localEulerAngles.z);
	}
	
	public float getPitchDegrees(){
		return fixDegrees(body.transform.localEulerAngles.x);
	}
}
