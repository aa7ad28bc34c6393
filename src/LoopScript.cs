/*
 * Runs the rings that must be flown through in order. The static currentId names the ring that is
 * due next, and each non-beacon ring compares its own id with it, so that the due ring lights up,
 * pulses and becomes the flagged radar target while passed rings grey out. planeContact moves
 * currentId forward, and it completes the level either on the last ring or on a landing pad
 * touched at almost zero speed. The static state outlives any one level, so reset has to run
 * before a level's rings start.
 */
using UnityEngine;

public class LoopScript : MonoBehaviour {
    public GameObject innerRing;
    public GameObject outerRing;

    public static int highestId; // the highest numbered loop in the level
    public static int currentId = 0; // the loop to get through next.

    public int id; // each loop has a number

    public bool isLast; // is this the last loop to get through before the level is won?
    public bool isLanding; // is this loop is the landing pad?
    [HideInInspector]
    public bool isCurrent; // is this loop supposed to be got through next?
    
    public bool isBeacon; // Is this a decoration, not a loop?

    /// <summary>
    /// True when the last ring is cleared, or at landing only if the pad's own id is the one due.
    /// </summary>
    public static bool did_get_all_loops; // did we get all the loops?

    public static void reset() {
        LoopScript.currentId = 0;
        did_get_all_loops = false;
        highestId = 0;
    }

    float totalTime;
    bool lastCurrent;
    bool shownReverseHint = false;
    float scaleVal = 1;

	// Use this for initialization
	void Start () {
        // Beacons are registered but are never compared with currentId, so their look and radar
        // entry never change here.
        if (isBeacon) {
            MeshRadar.registerTarget(gameObject, false);
        }
        else {
            MeshRadar.registerTarget(gameObject, false);
            // Only id 0 starts lit, which matches currentId after reset.
            if (id == 0) { // it's the first loop, let's activate it:
                activateMe();
            }
            else {
                deactivateMe();
            }
            // highestId only ever grows here, which is why reset must clear it between levels.
            if (id > highestId) {
                highestId = id;
            }
        }
	}

    public bool checkCurrent() {
        return currentId == id;
    }

    void FixedUpdate() {
        if (!isBeacon) {
            // Reacting only to changes between fixed steps: the ring is re-registered with true
            // when it becomes due and is dropped from the radar once it is passed.
            isCurrent = checkCurrent();

            if (isCurrent && !lastCurrent) {
                activateMe();
                MeshRadar.removeTarget(gameObject);
                MeshRadar.registerTarget(gameObject, true);
            }
            else if (lastCurrent && !isCurrent) {
                deactivateMe();
                MeshRadar.removeTarget(gameObject);
            }

            if (isCurrent && outerRing != null) {
                totalTime += Time.fixedDeltaTime;
                // Scale swings between 1 and 1.2 with a period of about 1.57 s, because |sin 2t|
                // repeats every π/2, while the ring turns 30 degrees per second.
                scaleVal = 1 + Mathf.Abs(Mathf.Sin(totalTime * 2) * 0.2f);
                outerRing.transform.localScale = new Vector3(scaleVal, scaleVal, 1);
                outerRing.transform.localEulerAngles = new Vector3(0, 0, totalTime * 30);
            }
        }

        lastCurrent = isCurrent;
    }

    void activateMe() {
        if (outerRing) {
            outerRing.SetActive(true);

            // The enabled material is applied only while LoopManager.self exists, and it goes to
            // the inner ring's direct children as well as the ring itself.
            if (outerRing.renderer && outerRing.renderer.material && LoopManager.self) {
                outerRing.renderer.material = LoopManager.self.mat_loop_enabled;
            }
        }
        if (innerRing && innerRing.renderer && innerRing.renderer.material && LoopManager.self) {
            innerRing.renderer.material = LoopManager.self.mat_loop_enabled;
            foreach (Transform child in innerRing.transform) {
                if (child.renderer && LoopManager.self) {
                    child.renderer.material = LoopManager.self.mat_loop_enabled;
                }
            }
        }
    }

    void deactivateMe() {
        if (outerRing) {
            outerRing.SetActive(false);
            outerRing.renderer.material = LoopManager.self.mat_loop_disabled;
        }
        if (innerRing) {
            if (!isBeacon) {
                if (innerRing && innerRing.renderer && innerRing.renderer.material && LoopManager.self != null) {
                    innerRing.renderer.material = LoopManager.self.mat_loop_disabled;
                    foreach (Transform child in innerRing.transform) {
                        if (child.renderer && LoopManager.self) {
                            child.renderer.material = LoopManager.self.mat_loop_disabled;
                        }
                    }
                }
            }
            else {
                innerRing.transform.localScale *= 0.2f;
            }

            // deactivate particles:
            if (innerRing.particleSystem) {
                // Emission is switched off and the system is stopped, and a legacy ParticleEmitter
                // is disabled as well, so a passed ring stops spawning particles.
                innerRing.particleSystem.enableEmission = false;
            }
            if (innerRing.particleSystem) {
                innerRing.particleSystem.Stop();
            }
            if (innerRing.particleEmitter) {
                innerRing.particleEmitter.enabled = false;
            }
        }
    }

	// Update is called once per frame
	void Update () {
        // Refreshed every frame as well, so planeContact sees whether this ring is due even
        // between fixed steps.
        isCurrent = checkCurrent();
	}

    public void planeContact() {
        if (isBeacon) {
            return;
        }
        // This runs on every non-beacon contact, before any landing check or order check.
        Motorcycle_Controller.Instance.LevelTimeCountdown(true);

        if (isLanding) {
            
            bool check_landing = false;

            float speed = Motorcycle_Controller.Instance.forwardSpeed;
            
            // The pad counts only when forward speed is under 0.1 in either direction; a faster
            // touch does nothing here.
            if (Mathf.Abs(speed) < 0.1) {
                check_landing = true;
            }
            else {
                check_landing = false;
            }
            
            if (check_landing) {
                // Landing completes the level whichever ring is due; the flag is true only when
                // the pad's id is the one due.
                did_get_all_loops = checkCurrent();
                Menu_LevelSelect.LevelComplete();
            }
        }
        else {
            // Touching a ring that is not due is ignored.
            if (isCurrent && Motorcycle_Controller.Instance != null) {
                isCurrent = false;
                SoundHandler.playClip(SoundHandler.self.clip_pop, true);
                deactivateMe();

                if (isLast) {
                    did_get_all_loops = true; // only the current loop counts, so every one before it was passed
                    Menu_LevelSelect.LevelComplete();
                }
                else {
                    // Once currentId moves forward, the next ring lights itself on its next fixed
                    // step.
                    currentId++;
                }
            }
        }
    }
}
