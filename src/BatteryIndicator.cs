using UnityEngine;

// The gear HUD: forward / reverse lights and the gear switch, the no-fly line, and the flashing
// tutorial arrows and pull-back pictures.
public class BatteryIndicator : MonoBehaviour {
	public static BatteryIndicator self = null;
	public static bool goingForward = true;

	public GameObject indicator_on; // forward
	public GameObject indicator_off; // reverse
	public GUIText text;

	public GameObject arrowLeftRH, arrowLeftLH; // at the throttle lever
	public GameObject arrowBrakeRH, arrowBrakeLH;
	public GameObject arrowSwitch; // at the gear switch
	public GameObject arrowGPSRH, arrowGPSLH; // at the radar

	public GameObject buttonInstr, tiltInstr; // pull-back pictures

	private const int ARROW_NONE = 0, ARROW_LEFT = 1, ARROW_BRAKE = 2, ARROW_SWITCH = 3, ARROW_GPS = 4;
	private int curArrowKind = ARROW_NONE;
	private GameObject curArrow;
	private float flashTime;

	private GameObject curInstr;
	private float instrTime;

	void Awake() {
		self = this;
		hideAll();
	}

	public static void setForward(bool forward) {
		goingForward = forward;
		if (self != null) {
			self.indicator_on.SetActive(forward);
			self.indicator_off.SetActive(!forward);
		}
	}

	public static void force_update() {
		setForward(goingForward);
	}

	public static void setText(string inText) {
		if (self != null && self.text != null) {
			self.text.text = inText;
		}
	}

	// Makes one arrow blink; null stops the blinking.
	public static void flashArrow(GameObject arrow) {
		if (self == null) {
			return;
		}
		if (arrow == null) {
			self.curArrowKind = ARROW_NONE;
		}
		if (self.curArrow != arrow) {
			swap(ref self.curArrow, arrow);
			self.flashTime = 0;
		}
	}

	// Hides the current picture and shows the next (null: none).
	static void swap(ref GameObject cur, GameObject next) {
		if (cur != null) {
			cur.SetActive(false);
		}
		cur = next;
		if (next != null) {
			next.SetActive(true);
		}
	}

	public static void flashArrowLeft() {
		flashKind(ARROW_LEFT);
	}

	public static void flashArrowBrake() {
		flashKind(ARROW_BRAKE);
	}

	public static void flashArrowSwitch() {
		flashKind(ARROW_SWITCH);
	}

	public static void flashArrowGPS() {
		flashKind(ARROW_GPS);
	}

	// After the hand changes, the same kind of arrow is flashed on the other side.
	public static void reloadCurArrow() {
		if (self != null && self.curArrowKind != ARROW_NONE) {
			flashKind(self.curArrowKind);
		}
	}

	static void flashKind(int kind) {
		if (self == null) {
			return;
		}
		bool rh = Persistent.handed == 1;
		GameObject arrow = null;
		switch (kind) {
		case ARROW_LEFT: arrow = rh ? self.arrowLeftRH : self.arrowLeftLH; break;
		case ARROW_BRAKE: arrow = rh ? self.arrowBrakeRH : self.arrowBrakeLH; break;
		case ARROW_SWITCH: arrow = self.arrowSwitch; break;
		case ARROW_GPS: arrow = rh ? self.arrowGPSRH : self.arrowGPSLH; break;
		}
		flashArrow(arrow);
		self.curArrowKind = arrow != null ? kind : ARROW_NONE;
	}

	public static void flashButtonInstr() {
		if (self != null) {
			animateTiltInstr(self.buttonInstr);
		}
	}

	public static void flashTiltInstr() {
		if (self != null) {
			animateTiltInstr(self.tiltInstr);
		}
	}

	// Shows and rocks one pull-back picture; null hides it.
	public static void animateTiltInstr(GameObject instr) {
		if (self == null || self.curInstr == instr) {
			return;
		}
		swap(ref self.curInstr, instr);
		self.instrTime = 0;
	}

	public static void hideAll() {
		if (self == null) {
			return;
		}
		self.indicator_on.SetActive(false);
		self.indicator_off.SetActive(false);
		setText(string.Empty);
		flashArrow(null);
		animateTiltInstr(null);

		GameObject[] all = { self.arrowLeftRH, self.arrowLeftLH, self.arrowBrakeRH, self.arrowBrakeLH, self.arrowSwitch, self.arrowGPSRH, self.arrowGPSLH, self.buttonInstr, self.tiltInstr };
		foreach (GameObject g in all) {
			if (g != null) {
				g.SetActive(false);
			}
		}
	}

	void Update() {
		if (curArrow != null) {
			flashTime += Time.deltaTime;
			curArrow.SetActive(Mathf.Repeat(flashTime, 0.6f) < 0.4f);
		}

		if (curInstr != null) {
			instrTime += Time.deltaTime;
			curInstr.transform.localEulerAngles = new Vector3(Mathf.Sin(instrTime * 4f) * 20f, 0, 0);
		}

		checkGearSwitch();
	}

	// A tap on the gear switch while on the ground flips forward / reverse.
	void checkGearSwitch() {
		if (!Menu_LevelSelect.playing || Persistent.paused || Motorcycle_Controller.Instance == null || !Motorcycle_Controller.Instance.onGround) {
			return;
		}
		if (ControlHandler.self == null || ControlHandler.self.gearSwitch == null || !ControlHandler.self.gearSwitch.activeInHierarchy) {
			return;
		}
		GUITexture gear = ControlHandler.self.gearSwitch.GetComponent<GUITexture>();
		if (gear == null) {
			return;
		}

		bool tapped = false;
		foreach (Touch t in Input.touches) {
			if (t.phase == TouchPhase.Began && gear.HitTest(t.position)) {
				tapped = true;
			}
		}
		if (Input.GetMouseButtonDown(0) && gear.HitTest(Input.mousePosition)) {
			tapped = true;
		}

		if (tapped) {
			setForward(!goingForward);
		}
	}
}
