/*
 * Turns keyboard, gamepad, touch, tilt and on-screen joystick input into static flags and amounts
 * that are cleared and rebuilt every frame, so other code reads fields such as upDown, horzAmount
 * and throttleAmount instead of querying input itself. Input is gathered only while
 * Menu_LevelSelect.playing is set and a Motorcycle_Controller instance exists. The instance held
 * in self owns the on-screen buttons. The static hide and show methods change those buttons only
 * once Start has set self, and they follow Persistent's control scheme and handedness. Tilt is
 * first mapped to -1..1 on each axis, and then the same 0.2 threshold used for the joystick is
 * applied.
 */
using UnityEngine;

public class ControlHandler : MonoBehaviour {
    public static ControlHandler self = null;
    /// <summary>
    /// Each flag is true only for the frame in which Update found the matching input.
    /// </summary>
    public static bool upDown, downDown, leftDown, rightDown, throttleDown, brakeDown, reverseDown;
    /// <summary>
    /// Magnitudes from 0 to 1 for the current frame: digital keys give 1, while tilt and joystick
    /// give their deflection.
    /// </summary>
    public static float vertAmount, horzAmount, throttleAmount;
    /// <summary>
    /// Counts every Update of this component, including frames outside play.
    /// </summary>
    public static int frameCount;

    public GUITexture btnUp;
    public GUITexture btnDown;
    public GUITexture btnLeft;
    public GUITexture btnRight;
    public GUITexture btnThrottle;
    public GUITexture btnBrakeRH, btnBrakeLH;
    public GUITexture btnPauseRH, btnPauseLH;
    public GUITexture btnCamSwitchRH, btnCamSwitchLH;
    public GameObject joystickRH, otherJoystickRH, throttleBackgroundRH;
    public GameObject joystickLH, otherJoystickLH, throttleBackgroundLH;
    public GameObject gearSwitch;

	private void Start() {
        self = this;
    }

    /// <summary>
    /// Unlike hideControls, this leaves the pause buttons visible and does not touch the battery
    /// indicators.
    /// </summary>
    public static void hideBottomControls() {
        if (self != null) {
            self.btnBrakeRH.gameObject.SetActive(false);
            self.btnBrakeLH.gameObject.SetActive(false);

            self.joystickRH.gameObject.SetActive(false);
            self.otherJoystickRH.gameObject.SetActive(false);
            self.throttleBackgroundRH.gameObject.SetActive(false);

            self.joystickLH.gameObject.SetActive(false);
            self.otherJoystickLH.gameObject.SetActive(false);
            self.throttleBackgroundLH.gameObject.SetActive(false);

            self.btnCamSwitchRH.gameObject.SetActive(false);
            self.btnCamSwitchLH.gameObject.SetActive(false);

            self.gearSwitch.SetActive(false);
        }
    }

    /// <summary>
    /// Set by showControls once the on-screen layout has been applied; nothing here sets it back to
    /// false.
    /// </summary>
    public static bool ControlsReady;
    public static void hideControls() {
        if (self != null) {
            self.btnBrakeRH.gameObject.SetActive(false);
            self.btnBrakeLH.gameObject.SetActive(false);

            self.joystickRH.gameObject.SetActive(false);
            self.otherJoystickRH.gameObject.SetActive(false);
            self.throttleBackgroundRH.gameObject.SetActive(false);

            self.joystickLH.gameObject.SetActive(false);
            self.otherJoystickLH.gameObject.SetActive(false);
            self.throttleBackgroundLH.gameObject.SetActive(false);

            self.btnPauseRH.gameObject.SetActive(false);
            self.btnPauseLH.gameObject.SetActive(false);

            self.btnCamSwitchRH.gameObject.SetActive(false);
            self.btnCamSwitchLH.gameObject.SetActive(false);

            self.gearSwitch.SetActive(false);
            BatteryIndicator.hideAll();
        }
    }

    public static void showControls() {
        // The orientation lock follows the tilt setting before the self check, so it is applied
        // even when self is null.
        Persistent.self.SetOrientationLock(Persistent.accelerometer);

        if (self != null) {
            // A handed value of 1 selects the right-hand set and any other value selects the
            // left-hand set; the brake buttons reflect onGround as it is at the moment of the
            // call.
            if (Persistent.analogue) {
                self.joystickRH.gameObject.SetActive(Persistent.handed == 1);
                self.otherJoystickRH.gameObject.SetActive(Persistent.handed == 1);
                self.throttleBackgroundRH.gameObject.SetActive(Persistent.handed == 1);
                self.btnBrakeRH.gameObject.SetActive(Motorcycle_Controller.Instance.onGround && Persistent.handed == 1);

                self.joystickLH.gameObject.SetActive(Persistent.handed != 1);
                self.otherJoystickLH.gameObject.SetActive(Persistent.handed != 1);
                self.throttleBackgroundLH.gameObject.SetActive(Persistent.handed != 1);
                self.btnBrakeLH.gameObject.SetActive(Motorcycle_Controller.Instance.onGround && Persistent.handed != 1);
            }
            else if (Persistent.accelerometer) {
                self.otherJoystickRH.gameObject.SetActive(Persistent.handed == 1);
                self.throttleBackgroundRH.gameObject.SetActive(Persistent.handed == 1);
                self.btnBrakeRH.gameObject.SetActive(Motorcycle_Controller.Instance.onGround && Persistent.handed == 1);

                self.otherJoystickLH.gameObject.SetActive(Persistent.handed != 1);
                self.throttleBackgroundLH.gameObject.SetActive(Persistent.handed != 1);
                self.btnBrakeLH.gameObject.SetActive(Motorcycle_Controller.Instance.onGround && Persistent.handed != 1);
            }

            self.btnPauseRH.gameObject.SetActive(Persistent.handed == 1);
            self.btnPauseLH.gameObject.SetActive(Persistent.handed != 1);

            self.btnCamSwitchRH.gameObject.SetActive(Persistent.handed == 1);
            self.btnCamSwitchLH.gameObject.SetActive(Persistent.handed != 1);

            self.gearSwitch.SetActive(true);

            ControlsReady = true;
        }
    }
	
	void Update () {
        refresh();
        // reset button-presses:
        upDown = false;
        // Clearing everything first means a frame outside play, or one with no input, reads as
        // nothing pressed with all amounts at zero.
        downDown = false;
        leftDown = false;
        rightDown = false;
        throttleDown = false;
        brakeDown = false;
        reverseDown = false;
        vertAmount = 0;
        horzAmount = 0;
        throttleAmount = 0;

        if (Menu_LevelSelect.playing && Motorcycle_Controller.Instance != null) {

            // Touch input on the brake button
            foreach (Touch tch in Input.touches) {
                // A touch counts as braking only on the brake button for the current handedness,
                // and only while a brake button is shown.
                if (btnBrakeRH.gameObject.activeSelf || btnBrakeLH.gameObject.activeSelf) {
                    if (Persistent.handed == 1) {
                        if (btnBrakeRH.HitTest(tch.position)) {
                            brakeDown = true;
                        }
                    }
                    else {
                        if (btnBrakeLH.HitTest(tch.position)) {
                            brakeDown = true;
                        }
                    }
                }
            }

            // Arrow keys register only on the frame they go down, while the axis test stays true
            // for as long as the stick or key is held.
            if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetAxisRaw("Vertical") > 0) {
                upDown = true;
            }

            if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetAxisRaw("Vertical") < 0) {
                downDown = true;
            }

            if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetAxisRaw("Horizontal") < 0) {
                leftDown = true;
            }

            if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetAxisRaw("Horizontal") > 0) {
                rightDown = true;
            }

            if (Input.GetButton("Jump")) {
                throttleDown = true;
            }

            // On mobile the Fire2 button is ignored, so braking comes only from the on-screen
            // button.
            if (!Persistent.isMobile() && Input.GetButton("Fire2")) {
                brakeDown = true;
            }

            if (upDown || downDown) {
                vertAmount = 1;
            }

            if (leftDown || rightDown) {
                horzAmount = 1;
            }

            if (throttleDown) {
                throttleAmount = 1;
            }

            // Braking also reports a full throttle amount; readers tell braking apart from
            // throttle by brakeDown.
            if (brakeDown) {
                throttleAmount = 1;
            }

            if (Persistent.accelerometer) {
                // Normalizing leaves only the direction of gravity relative to the device, which
                // is its tilt.
                Vector3 accel = Input.acceleration.normalized;
                float vert = 0f, horz = 0f;
                float deadZone = 0.7f, stickPos = 0.05f, fullTiltX = 0.6f, vertGain = 2;
                // Worked example for this branch: accel.y = -0.35 lies inside the dead zone and
                // gives |0.35/0.7 - 1| × 2 = 1.0, while accel.y = -0.9 gives (0.75 - 0.9) × 2 =
                // -0.3; when |y| is between 0.7 and 0.75, vert stays 0.
                if (accel.y < 0f && accel.z < 0f) {
                    // TOP
                    if (Mathf.Abs(accel.y) <= deadZone) {
                        vert = Mathf.Abs(Mathf.Abs(accel.y)/deadZone-1) * vertGain;
                    }
                    else if (Mathf.Abs(accel.y) >= deadZone + stickPos) {
                        vert = (deadZone + stickPos + accel.y) * vertGain;
                    }
                }
                else if (accel.y < 0f && accel.z > 0f) {
                    // Example: accel.y = -0.5 gives -(0.25 + 0.5) × 2 = -1.5, which the clamp
                    // below raises to -1.
                    vert = -(1 - (deadZone + stickPos) + Mathf.Abs(Mathf.Abs(accel.y)-1))*vertGain;
                }
                else if (accel.y > 0f && accel.z > 0f) {
                    vert = -1;
                }
                else {
                    // This branch also catches y or z being exactly 0; accel.y = 0 gives (0.25 +
                    // 1) × 2 = 2.5, which is clamped to 1.
                    vert = (1 - (deadZone + stickPos) + Mathf.Abs(Mathf.Abs(accel.y)-1))*vertGain;
                }

                vert = Mathf.Clamp (vert, -1, 1);

                // HORIZONTAL
                if (accel.y < 0f && accel.x < 0f) {
                    horz = Mathf.Clamp(accel.x / fullTiltX, -1f, 0f);
                }
                else if (accel.y > 0f && accel.x < 0f) {
                    horz = -1f;
                }
                else if (accel.y > 0f && accel.x > 0f) {
                    horz = 1f;
                }
                else if (accel.y < 0f && accel.x > 0f) {
                    horz = Mathf.Clamp(accel.x / fullTiltX, 0f, 1f);
                }

                accel = new Vector3(horz, vert, 0);

                // This is the same threshold as the joystick branch; below it, no direction flag
                // is set from tilt.
                float threshold = 0.2f;
                if (accel.x < -threshold) {
                    leftDown = true;
                }
                if (accel.x > threshold) {
                    rightDown = true;
                }

                if (accel.y < -threshold) {
                    downDown = true;
                }
                if (accel.y > threshold) {
                    upDown = true;
                }

                // Whenever either flag is set, by a key or by tilt, the amount becomes the tilt
                // magnitude and replaces the 1 a key would have given.
                if (leftDown || rightDown) {
                    horzAmount = Mathf.Abs(accel.x);
                }

                if (upDown || downDown) {
                    vertAmount = Mathf.Abs(accel.y);
                }
            }
            else if (Persistent.analogue) {
                float threshold = 0.2f;
                // Joystick deflection beyond ±0.2 sets the direction flag, and its absolute value
                // becomes the amount, replacing any key-given 1.
                if (Joystick.staticPosition.x < -threshold) {
                    leftDown = true;
                }
                if (Joystick.staticPosition.x > threshold) {
                    rightDown = true;
                }

                if (Joystick.staticPosition.y < -threshold) {
                    downDown = true;
                }
                if (Joystick.staticPosition.y > threshold) {
                    upDown = true;
                }

                if (Joystick.staticPosition.x < -threshold) {
                    horzAmount = Mathf.Abs(Joystick.staticPosition.x);
                }
                if (Joystick.staticPosition.x > threshold) {
                    horzAmount = Mathf.Abs(Joystick.staticPosition.x);
                }

                if (Joystick.staticPosition.y < -threshold) {
                    vertAmount = Mathf.Abs(Joystick.staticPosition.y);
                }
                if (Joystick.staticPosition.y > threshold) {
                    vertAmount = Mathf.Abs(Joystick.staticPosition.y);
                }
            }

            // Above -0.49 the lever counts as engaged, and BatteryIndicator.goingForward decides
            // between throttle and reverse; braking forces the amount to 0, replacing the 1 set
            // earlier.
            if (Lever.otherStaticPosition.y > -0.49f) {
                if (BatteryIndicator.goingForward) {
                    throttleDown = true;
                }
                if (!BatteryIndicator.goingForward) {
                    reverseDown = true;
                }
                throttleAmount = brakeDown ? 0 : getThrottleAmount();
            }
        }
        frameCount++;
    }

    /// <summary>
    /// Maps lever y to |(y + 1) / 2|: y = -0.49, the engage limit, gives 0.255, and y = 1 gives 1.
    /// </summary>
    public static float getThrottleAmount() {
        float y = Lever.otherStaticPosition.y;
        y += 1;
        y = y * 0.5f;
        y = Mathf.Abs(y);
        return y;
    }

    /// <summary>
    /// This behaves the same as calling hideControls, which repeats the self check.
    /// </summary>
    public static void clearMe() {
        if (self != null) {
            hideControls();
        }
    }

    public void refresh() {
    }
}
