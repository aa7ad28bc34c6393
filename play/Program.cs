// The start: does the engine player's part. Builds scene 0 (loading) and scene 1 (menus, HUD,
// managers) with their inspector links as a scene file would hold them, registers the prefabs
// (radarsphere, planes, levels), loads scene 0 and feeds the devices from typed lines.
// Art is a blank placeholder: names, links, boxes and positions only.
//
// Usage: dotnet run --project play [-- --prefs FILE] [--platform NAME]   (FILE default player.prefs)
// Commands, one a line:
//   frames N            run N frames (1/60 s each)
//   key NAME            press a KeyCode for one frame (runs that frame), e.g. key Escape, key F6, key R
//   axis NAME V         hold an axis (Horizontal, Vertical) at V
//   button NAME 0|1     hold / release a button (Jump = throttle, Fire2 = brake)
//   click NAME          pointer away 12 frames, press 1, release 1, then 8 frames (a touch on
//                       Android / IPhonePlayer); NAME is an active GUITexture or a box under the UI camera
//   touch NAME X Y      hold a touch on that GUITexture at X, Y (0..1 of its rectangle); untouch releases
//   tilt X Y Z          device acceleration
//   show                print what the screen shows
//   quit
// Frames run only when typed: scene 1 (the main menu) is in after a few, e.g. `frames 10`. The
// devices have one touch: a click on Android / IPhonePlayer releases a held touch.
// Names a player clicks:
//   main menu     Play, FreePlay, MoreGames, Cheats; endless popup: EndlessClose
//   level select  1 .. 40 (levels, ten a page), toggleViewTo2 / toggleViewTo3 / toggleViewTo4 /
//                 toggleViewTo1 (page arrows, renamed as the pages slide), undo (back), planeselect
//   planes        PlaneHintClose, plane_707_0, plane_707_1, PlaneConfirmClose
//   briefing      BriefGo          control scheme  ControlButtons, ControlTilt
//   in play       btnPauseRH / btnPauseLH, btnCamSwitchRH / btnCamSwitchLH, gearSwitch (click);
//                 touch: joystickRH / joystickLH, throttleBackgroundRH / throttleBackgroundLH (or
//                 otherJoystickRH / LH), btnBrakeRH / btnBrakeLH
//   pause menu    PauseResume, PauseControls, PauseHand, PausePlanes, PauseCamera, PauseRestart, PauseExit
//   win           WinNext, WinMenu (level 40: LastWinMenu)
//   crash         Restart, RestartMenu
//   back screen   BackContinue, BackExit
//   rate          EnjoyYes, EnjoyNo, RateYes, RateNo
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

static class Program {
	const float UY = -1000f; // the UI camera and its boxes sit far below the levels
	const float Page = 11.714f;
	static Camera ui;
	static Vector2 touchAt;

	static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }
	static Material M(string n) { return new Material(n); }

	static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0, bool active = true) {
		GameObject g = new GameObject(name);
		if (parent != null) g.transform.parent = parent;
		g.transform.localPosition = V(x, y, z);
		if (!active) g.SetActive(false);
		return g;
	}

	// A GUITexture centred on viewport point (x, y), w by h pixels.
	static GUITexture Tex(string name, Transform p, float x, float y, float w, float h, bool active = true) {
		GUITexture t = Obj(name, p, 0, 0, 0, active).AddComponent<GUITexture>();
		t.transform.position = V(x, y, 0); // viewport point, whatever the parent
		t.pixelInset = new Rect(-w / 2, -h / 2, w, h);
		return t;
	}

	// A GUITexture covering the whole screen.
	static GameObject Full(string name, Transform p, bool active) {
		GameObject g = Obj(name, p, 0, 0, 0, active);
		g.AddComponent<GUITexture>().pixelInset = new Rect(0, 0, Screen.width, Screen.height);
		return g;
	}

	static GUIText Txt(string name, Transform p, float x, float y, string text = "") {
		GUIText t = Obj(name, p).AddComponent<GUIText>();
		t.transform.position = V(x, y, 0);
		t.text = text;
		return t;
	}

	static MenuButton Btn(string name, Transform p, float x, float y, float w = 200, float h = 64, bool active = true) {
		return Tex(name, p, x, y, w, h, active).gameObject.AddComponent<MenuButton>();
	}

	static MeshRenderer Rend(string name, Transform p, Material m, float x = 0, float y = 0, float z = 0, bool active = true) {
		MeshRenderer r = Obj(name, p, x, y, z, active).AddComponent<MeshRenderer>();
		r.material = m;
		return r;
	}

	static BoxCollider Box(string name, Transform p, Vector3 pos, Vector3 size, bool trigger = false) {
		BoxCollider b = Obj(name, p, pos.x, pos.y, pos.z).AddComponent<BoxCollider>();
		b.size = size;
		b.isTrigger = trigger;
		return b;
	}

	// A clickable box under the UI camera, with a renderer so that `show` lists it.
	static BoxCollider UBox(string name, Transform p, float x, float y, float size, Material m) {
		BoxCollider b = Box(name, p, V(x, UY + y, 10), V(size, size, size));
		b.gameObject.AddComponent<MeshRenderer>().material = m;
		return b;
	}

	static Transform Scr(string name, Transform p) { return Obj(name, p, 0, 0, 0, false).transform; }

	static void Scene0() {
		Obj("Loading", null).AddComponent<LoadingScript>();
	}

	static void Scene1() {
		// Persistent: cameras, toast, HUD quads, level-select materials
		Persistent ps = Obj("Persistent", null).AddComponent<Persistent>();
		Transform pt = ps.transform;
		ui = Obj("UICamera", pt, 0, UY, 0).AddComponent<Camera>();
		ui.orthographic = true;
		ui.orthographicSize = 3.5f; // one level page (about 11.7 wide) fills the view
		ps.UICamera = ui;
		ps.secondCamera = Obj("SecondCamera", pt, 0, UY, 0).AddComponent<Camera>();
		ps.secondCamera.orthographic = true;
		ps.secondCamera.enabled = false;
		ps.toast1 = Txt("toast", pt, .5f, .7f);
		ps.material_select_lock = M("select_lock");
		ps.materials_select_blank = M("select_blank");
		ps.material_select_one = M("select_one");
		ps.material_select_two = M("select_two");
		ps.material_select_full = M("select_full");
		ps.TotalLevels = 40;
		MeshRadar radar = Rend("RadarQuad", pt, M("radar"), 0, UY, 1, false).gameObject.AddComponent<MeshRadar>();
		radar.transform.localScale = V(1.2f, 1.2f, 1);
		radar.mat_yellow = M("radar_yellow");
		radar.mat_green = M("radar_green");
		radar.mat_white = M("radar_white");
		radar.mat_red = M("radar_red");
		radar.mat_grey = M("radar_grey");
		radar.MainCamera = ui;
		ps.radar_quad = radar.gameObject;
		MeshVelo velo = Rend("VeloQuad", pt, M("velo"), 0, UY, 1, false).gameObject.AddComponent<MeshVelo>();
		velo.MainCamera = ui;
		velo.needle = Rend("needle", velo.transform, M("needle"), 0, 0, -.01f).transform;
		ps.velo_quad = velo.gameObject;
		ps.redplane = Rend("RedPlane", pt, M("red_plane"), 0, UY, 1, false).gameObject;
		ps.redplane.AddComponent<RedPlane>();

		GameObject snd = Obj("SoundHandler", null);
		snd.AddComponent<AudioSource>();
		SoundHandler sh = snd.AddComponent<SoundHandler>();
		sh.clip_button = new AudioClip("button");
		sh.clip_pop = new AudioClip("pop");
		sh.clip_touch = new AudioClip("touch");
		sh.clip_stall = new AudioClip("stall");
		sh.clip_gear_up = new AudioClip("gear_up");
		sh.clip_gear_down = new AudioClip("gear_down");

		Obj("Localization", null).AddComponent<Localization>();

		GameObject cam = Obj("Main Camera", null, 0, 5, -10);
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraFollow>();

		// Main menu
		Menu_Intro intro = Obj("Menu_Intro", null).AddComponent<Menu_Intro>();
		Transform it = intro.transform;
		Btn("Play", it, .5f, .55f).digitalButton = true;
		Btn("FreePlay", it, .5f, .43f).freeplayButton = true;
		MenuButton more = Btn("MoreGames", it, .5f, .31f);
		more.moreGamesButton = true;
		intro.moreGamesButton = more.gameObject;
		Btn("Cheats", it, .05f, .93f, 80, 50).toggleCheats = true;
		intro.endlessPopup = Tex("EndlessPopup", it, .5f, .5f, 600, 300, false).gameObject;
		Btn("EndlessClose", intro.endlessPopup.transform, .68f, .36f, 120, 50).endlessErrorClose = true;

		// Level select: 40 level boxes on four pages, page arrows at the page borders
		Menu_LevelSelect ls = Obj("Menu_LevelSelect", null).AddComponent<Menu_LevelSelect>();
		Transform lt = ls.transform;
		intro.levelSelect = ls.LevelSelectCore = Obj("LevelSelectCore", lt, 0, 0, 0, false);
		Transform core = ls.LevelSelectCore.transform;
		ls.LevelSelectScreen = Obj("LevelSelectScreen", core);
		Transform sc = ls.LevelSelectScreen.transform;
		ls.LevelSelectStars = Obj("LevelSelectStars", core, .5f, .93f);
		ls.StarDisplay = ls.LevelSelectStars.AddComponent<SetStarDisplay>();
		ls.StarDisplay.text = ls.LevelSelectStars.AddComponent<GUIText>();
		for (int i = 0; i < 40; i++) {
			int j = i % 10;
			BoxCollider b = Box((i + 1).ToString(), sc, V(-Page * (i / 10) - 4 + 2 * (j % 5), UY + (j < 5 ? 1.2f : -1.2f), 10), V(1.6f, 1.6f, .2f));
			ls.LevelButtons.Add(b);
			ls.LevelLocks.Add(Rend("lock_" + (i + 1), b.transform, ps.material_select_lock, 0, 0, -.2f));
		}
		Transform[] arrows = new Transform[3];
		for (int k = 0; k < 3; k++) {
			arrows[k] = UBox("toggleViewTo" + (k + 2), sc, -Page * k - Page / 2, 0, .7f, M("arrow")).transform;
			arrows[k].localEulerAngles = V(90, 0, 0);
		}
		ls.toggleArrow_1 = arrows[0];
		ls.toggleArrow_2 = arrows[1];
		ls.toggleArrow_3 = arrows[2];
		UBox("undo", core, -5.2f, 3, .8f, M("back"));
		UBox("planeselect", core, 5.2f, 3, .8f, M("planes"));

		ls.PlaneSelectScreen = Obj("PlaneSelectScreen", lt, 0, 0, 0, false);
		Transform pss = ls.PlaneSelectScreen.transform;
		Menu_PlaneSelect mp = ls.PlaneSelectScreen.AddComponent<Menu_PlaneSelect>();
		UBox("plane_707_0", pss, -2, 0, 1.5f, M("plane"));
		UBox("plane_707_1", pss, 2, 0, 1.5f, M("plane"));
		mp.hintOverlay = Tex("PlaneHint", pss, .5f, .5f, 500, 200).gameObject;
		Btn("PlaneHintClose", mp.hintOverlay.transform, .35f, .15f, 160, 60).planeSelectMessageClose = true;
		mp.confirmOverlay = Tex("PlaneConfirm", pss, .5f, .5f, 500, 200, false).gameObject;
		Btn("PlaneConfirmClose", mp.confirmOverlay.transform, .65f, .15f, 160, 60).planeSelectConfirmClose = true;
		ls.loadingScreen = Full("loadingScreen", lt, false);
		ls.phoneText = Txt("phoneText", lt, .5f, .97f).gameObject.AddComponent<iPhoneTextCS>();
		ls.moreGamesButton = more.GetComponent<GUITexture>();

		// In-game screens
		Menu_Ingame mi = Obj("Menu_Ingame", null).AddComponent<Menu_Ingame>();
		Transform m = mi.transform;
		Material gold = M("star_gold"), grey = M("star_grey");
		Transform w = Scr("WinScreen", m);
		mi.WinScreen = w.gameObject;
		mi.winText1 = Txt("winText1", w, .5f, .75f);
		Stars(w, "star_", gold, grey);
		Btn("WinMenu", w, .38f, .25f).menuButton = true;
		Btn("WinNext", w, .62f, .25f).nextButton = true;
		w = Scr("WinScreenLastLevel", m);
		mi.WinScreenLastLevel = w.gameObject;
		mi.winText2 = Txt("winText2", w, .5f, .75f);
		Stars(w, "lastStar_", gold, grey);
		Btn("LastWinMenu", w, .38f, .25f).menuButton = true;

		w = Scr("RestartScreenBasic", m);
		mi.RestartScreenBasic = w.gameObject;
		mi.restartText1 = Txt("restartText1", w, .5f, .7f);
		Btn("RestartMenu", w, .38f, .3f).menuButton = true;
		MenuButton rb = Btn("Restart", w, .62f, .3f);
		rb.restartButton = rb.restartIngame = true; // Return and R both restart here
		w = Scr("RestartScreen", m); // the height screen
		mi.RestartScreen = w.gameObject;
		mi.restartText2 = Txt("restartText2", w, .5f, .8f);
		mi.medalText1 = Txt("medalText1", w, .3f, .6f);
		mi.medalText2 = Txt("medalText2", w, .7f, .6f);
		mi.bestScore1 = Txt("bestScore1", w, .3f, .5f);
		mi.bestScore2 = Txt("bestScore2", w, .7f, .5f);
		mi.myScore1 = Txt("myScore1", w, .3f, .4f);
		mi.myScore2 = Txt("myScore2", w, .7f, .4f);

		w = Scr("briefScreen", m);
		mi.briefScreen = w.gameObject;
		mi.briefReader = w.gameObject.AddComponent<BriefReader>();
		mi.briefReader.title = Txt("briefTitle", w, .5f, .7f);
		mi.briefReader.time = Txt("briefTime", w, .5f, .6f);
		Btn("BriefGo", w, .5f, .35f).briefButton = true;

		w = Scr("backScreen", m);
		mi.backScreen = w.gameObject;
		MenuButton bb = Btn("BackContinue", w, .38f, .5f);
		bb.preExit_ContinueButton = bb.secondCamera = true;
		bb = Btn("BackExit", w, .62f, .5f);
		bb.preExit_ExitButton = bb.secondCamera = true;

		w = Scr("ControlScheme", m);
		mi.ControlScheme = w.gameObject;
		Btn("ControlButtons", w, .35f, .5f).controlMethodAnalogue = true;
		Btn("ControlTilt", w, .65f, .5f).controlMethodTilt = true;

		w = Scr("PauseMenu", m);
		mi.PauseMenu = w.gameObject;
		Btn("PauseResume", w, .5f, .85f).pauseResume = true;
		Btn("PauseControls", w, .5f, .74f).pauseControls = true;
		MenuButton hand = Btn("PauseHand", w, .5f, .63f);
		hand.switchHanded = true;
		Txt("PauseHandLabel", hand.transform, .5f, .63f, "Left hand");
		Btn("PausePlanes", w, .5f, .52f).planeSelection = true;
		Btn("PauseCamera", w, .5f, .41f).switchCamera = true;
		Btn("PauseRestart", w, .5f, .30f).restartIngame = true;
		Btn("PauseExit", w, .5f, .19f).exitIngame = true;

		w = Scr("enjoyScreen", m);
		mi.enjoyScreen = w.gameObject;
		Btn("EnjoyYes", w, .38f, .4f).yesEnjoyButton = true;
		Btn("EnjoyNo", w, .62f, .4f).noRateButton = true;
		w = Scr("rateScreen", m);
		mi.rateScreen = w.gameObject;
		Btn("RateYes", w, .38f, .4f).yesRateButton = true;
		Btn("RateNo", w, .62f, .4f).noRateButton = true;

		mi.clickGuard = Full("clickGuard", m, false);
		mi.MenuBackground = Full("MenuBackground", m, false);

		// Touch controls (all hidden until play); RH set for the right hand, LH mirrored
		ControlHandler ch = Obj("ControlHandler", null).AddComponent<ControlHandler>();
		Transform c = ch.transform;
		ls.mobControls = ch.gameObject.AddComponent<mobileControlsCS>();
		ch.btnUp = Tex("btnUp", c, .9f, .6f, 80, 80, false);
		ch.btnDown = Tex("btnDown", c, .9f, .4f, 80, 80, false);
		ch.btnLeft = Tex("btnLeft", c, .84f, .5f, 80, 80, false);
		ch.btnRight = Tex("btnRight", c, .96f, .5f, 80, 80, false);
		ch.btnThrottle = Tex("btnThrottle", c, .1f, .5f, 80, 80, false);
		ch.btnBrakeRH = Tex("btnBrakeRH", c, .2f, .12f, 120, 80, false);
		ch.btnBrakeLH = Tex("btnBrakeLH", c, .8f, .12f, 120, 80, false);
		ch.btnPauseRH = PauseBtn("btnPauseRH", c, .94f);
		ch.btnPauseLH = PauseBtn("btnPauseLH", c, .06f);
		ch.btnCamSwitchRH = CamBtn("btnCamSwitchRH", c, .86f);
		ch.btnCamSwitchLH = CamBtn("btnCamSwitchLH", c, .14f);
		ch.joystickRH = Tex("joystickRH", c, .82f, .3f, 240, 240, false).gameObject;
		ch.joystickRH.AddComponent<Joystick>();
		ch.joystickLH = Tex("joystickLH", c, .18f, .3f, 240, 240, false).gameObject;
		ch.joystickLH.AddComponent<Joystick>();
		ch.throttleBackgroundRH = Tex("throttleBackgroundRH", c, .06f, .35f, 100, 300, false).gameObject;
		ch.otherJoystickRH = Lev("otherJoystickRH", c, .06f, ch.throttleBackgroundRH);
		ch.throttleBackgroundLH = Tex("throttleBackgroundLH", c, .94f, .35f, 100, 300, false).gameObject;
		ch.otherJoystickLH = Lev("otherJoystickLH", c, .94f, ch.throttleBackgroundLH);
		ch.gearSwitch = Tex("gearSwitch", c, .5f, .08f, 100, 80, false).gameObject;

		BatteryIndicator bi = Obj("BatteryIndicator", null).AddComponent<BatteryIndicator>();
		Transform b2 = bi.transform;
		bi.indicator_on = Tex("indicatorForward", b2, .47f, .18f, 40, 40, false).gameObject;
		bi.indicator_off = Tex("indicatorReverse", b2, .53f, .18f, 40, 40, false).gameObject;
		bi.text = Txt("noFlyText", b2, .5f, .8f);
		bi.arrowLeftRH = Tex("arrowLeftRH", b2, .06f, .62f, 60, 60, false).gameObject;
		bi.arrowLeftLH = Tex("arrowLeftLH", b2, .94f, .62f, 60, 60, false).gameObject;
		bi.arrowBrakeRH = Tex("arrowBrakeRH", b2, .2f, .24f, 60, 60, false).gameObject;
		bi.arrowBrakeLH = Tex("arrowBrakeLH", b2, .8f, .24f, 60, 60, false).gameObject;
		bi.arrowSwitch = Tex("arrowSwitch", b2, .5f, .26f, 60, 60, false).gameObject;
		bi.arrowGPSRH = Tex("arrowGPSRH", b2, .26f, .32f, 60, 60, false).gameObject;
		bi.arrowGPSLH = Tex("arrowGPSLH", b2, .74f, .32f, 60, 60, false).gameObject;
		bi.buttonInstr = Tex("buttonInstr", b2, .5f, .55f, 300, 200, false).gameObject;
		bi.tiltInstr = Tex("tiltInstr", b2, .5f, .55f, 300, 200, false).gameObject;

		Obj("Fullscreen", null).AddComponent<GUITexture>().gameObject.AddComponent<Fullscreen>(); // unsized: Fullscreen sizes it
		Obj("TestStuff", null).AddComponent<DeleteTestStuff>();
	}

	static void Stars(Transform w, string prefix, Material gold, Material grey) {
		StarAnimation sa = w.gameObject.AddComponent<StarAnimation>();
		sa.stars = new GameObject[3];
		for (int k = 0; k < 3; k++) sa.stars[k] = Rend(prefix + (k + 1), w, grey, -1.5f + 1.5f * k, UY + 1, 10).gameObject;
		sa.mat_gold = gold;
		sa.mat_grey = grey;
	}

	static GUITexture PauseBtn(string name, Transform c, float x) {
		MenuButton b = Btn(name, c, x, .92f, 80, 80, false);
		b.pauseButton = true;
		return b.GetComponent<GUITexture>();
	}

	static GUITexture CamBtn(string name, Transform c, float x) {
		MenuButton b = Btn(name, c, x, .92f, 80, 80, false);
		b.switchCamera = true;
		return b.GetComponent<GUITexture>();
	}

	// The throttle lever's knob, at the bottom of its background.
	static GameObject Lev(string name, Transform c, float x, GameObject back) {
		GUITexture t = Tex(name, c, x, .35f, 100, 60, false);
		t.pixelInset = new Rect(-50, -150, 100, 60);
		t.gameObject.AddComponent<Lever>().background = back.GetComponent<GUITexture>();
		return t.gameObject;
	}

	// A plane rig: the body (trigger box, rigidbody, controller) with wheels below it.
	static GameObject Plane(string name) {
		GameObject rig = new GameObject(name);
		GameObject body = Obj(name + "_body", rig.transform);
		Transform b = body.transform;
		BoxCollider bc = body.AddComponent<BoxCollider>();
		bc.size = V(1, .6f, 2);
		bc.isTrigger = true;
		Rigidbody rb = body.AddComponent<Rigidbody>();
		AudioSource au = body.AddComponent<AudioSource>();
		au.clip = new AudioClip("engine");
		Motorcycle_Controller mc = body.AddComponent<Motorcycle_Controller>();
		body.AddComponent<BodyTrigger>();
		mc.body = rb;
		mc.audioSource = au;
		mc.GroundLayerMask = 1 << 8;
		float[] wx = { 0, -.5f, .5f }, wz = { .7f, -.3f, -.3f };
		for (int i = 0; i < 3; i++) {
			// wheel centre 0.5 below the body centre, radius 0.25: the box bottom stays 0.45 up
			WheelCollider wc = Obj("wheel_" + i, b, wx[i], -.5f, wz[i]).AddComponent<WheelCollider>();
			wc.radius = .25f;
			mc.wheels.Add(wc);
		}
		mc.camTargPosForward = Obj("camForward", b, 0, 1.5f, -5).transform;
		mc.camTargPosReverse = Obj("camReverse", b, 0, 1.5f, 5).transform;
		mc.camTargPosFirstPerson = Obj("camCockpit", b, 0, .4f, .6f).transform;
		mc.camTargPos = Obj("camTarget", b, 0, 1.5f, -5);
		mc.camTargPosUP = Obj("camTargetUp", b, 0, 3, -4);
		Material trail = M("trail");
		mc.trail1 = Rend("trail_L", b, trail, -1.5f, 0, -1).gameObject;
		mc.trail2 = Rend("trail_R", b, trail, 1.5f, 0, -1).gameObject;
		mc.propellors.Add(Obj("propellor", b, 0, 0, 1.05f));
		mc.LeftFolds.Add(Obj("fold_L", b, -.5f, -.35f, -.3f));
		mc.RightFolds.Add(Obj("fold_R", b, .5f, -.35f, -.3f));
		mc.MidFolds.Add(Obj("fold_M", b, 0, -.35f, .7f));
		mc.LeftWheelFlaps.Add(Obj("wheelflap_L", b, -.4f, -.3f, -.3f));
		mc.RightWheelFlaps.Add(Obj("wheelflap_R", b, .4f, -.3f, -.3f));
		mc.LeftWingFlaps.Add(Obj("wingflap_L", b, -1.2f, 0, -.3f));
		mc.RightWingFlaps.Add(Obj("wingflap_R", b, 1.2f, 0, -.3f));
		mc.aileronL = Obj("aileron_L", b, -2, 0, -.3f);
		mc.aileronR = Obj("aileron_R", b, 2, 0, -.3f);
		mc.elevators = Obj("elevators", b, 0, 0, -.95f);
		mc.elevators2 = Obj("elevators2", b, 0, .1f, -.95f);
		mc.rudder = Obj("rudder", b, 0, .4f, -.95f);
		return rig;
	}

	// A level: runway (ground) from z 0 to 60, loops every 8 from z 12, the landing pad (z 44 to 56;
	// levels 5, 15, 25, 35 have a last loop in its place), water all round below it, a no-fly zone
	// past the pad, a fire and a coin.
	static GameObject Level(int n) {
		GameObject root = new GameObject("lev_" + n);
		Transform t = root.transform;
		LoopManager lm = Obj("LoopManager", t).AddComponent<LoopManager>();
		lm.mat_loop_enabled = M("loop_lit");
		lm.mat_loop_disabled = M("loop_dark");
		Box("runway", t, V(0, -.5f, 30), V(8, 1, 60)).gameObject.layer = 8;
		GameObject water = Box("water", t, V(0, -2, 60), V(160, 2, 240), true).gameObject;
		water.layer = 8;
		water.tag = "Water";
		Obj("StartPoint", t, 0, .74f, 3).AddComponent<StartPoint>();
		int loops = 2 + n % 3;
		bool endsAtLoop = n % 10 == 5;
		for (int k = 0; k <= loops; k++) {
			bool pad = k == loops && !endsAtLoop;
			BoxCollider lb = Box(pad ? "pad" : "loop_" + k, t, V(0, 0, pad ? 50 : 12 + 8 * k), pad ? V(8, 2, 12) : V(4, 3.5f, .5f), true);
			lb.center = V(0, pad ? 1 : 1.8f, 0);
			LoopScript l = lb.gameObject.AddComponent<LoopScript>();
			l.id = k;
			l.isLanding = pad;
			l.isLast = k == loops && endsAtLoop;
			l.innerRing = Rend(lb.name + "_inner", lb.transform, lm.mat_loop_disabled, 0, pad ? .05f : 1.8f, 0).gameObject;
			l.outerRing = Rend(lb.name + "_outer", lb.transform, lm.mat_loop_disabled, 0, pad ? .1f : 1.8f, 0).gameObject;
			if (pad) {
				lb.gameObject.tag = "LandingArea";
				lb.gameObject.AddComponent<LevelGoal>();
			}
		}
		Box("nofly", t, V(0, 20, 95), V(160, 44, 60), true).gameObject.tag = "NoFlyZone";
		Rend("fire", t, M("fire"), -6, .5f, 30).gameObject.AddComponent<Fire>();
		Rend("coin", t, M("coin"), 2, 1.5f, 8).gameObject.AddComponent<Coin>();
		return root;
	}

	static bool Mobile() { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; }

	static bool F(string s, out float v) { return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v); }

	// Screen point at (fx, fy) of a GUITexture's rectangle, or of a box's centre through the UI camera.
	static bool Point(string name, float fx, float fy, bool boxes, out Vector2 p) {
		p = Vector2.zero;
		fx = Mathf.Clamp(fx, 0, .999f); // a rectangle's top and right edges are outside it
		fy = Mathf.Clamp(fy, 0, .999f);
		GameObject g = Engine.FindActive(name);
		if (g == null) { Console.WriteLine("no active object: " + name); return false; }
		GUITexture t = g.GetComponent<GUITexture>();
		Vector3 s;
		if (t != null) {
			Rect r = t.pixelInset;
			Vector3 pos = g.transform.position;
			s = V(pos.x * Screen.width + r.x + fx * r.width, pos.y * Screen.height + r.y + fy * r.height, 0);
		}
		else if (boxes && g.collider != null) s = ui.WorldToScreenPoint(g.collider.bounds.center);
		else { Console.WriteLine("not clickable: " + name); return false; }
		if (s.x < 0 || s.y < 0 || s.x > Screen.width || s.y > Screen.height) { Console.WriteLine("off screen: " + name); return false; }
		p = new Vector2(s.x, s.y);
		return true;
	}

	static void Click(string name) {
		bool touch = Mobile();
		// pointer away long enough for a new screen's buttons to unlock (MenuButton clickTimer)
		if (touch) Input.SetTouch(false, touchAt);
		else Input.SetMousePosition(V(-100, -100, 0));
		Engine.Frames(12);
		Vector2 p;
		if (!Point(name, .5f, .5f, true, out p)) return;
		if (touch) Input.SetTouch(true, p);
		else { Input.SetMousePosition(p); Input.SetMouseButton(0, true); }
		Engine.Frame();
		if (touch) Input.SetTouch(false, p);
		else Input.SetMouseButton(0, false);
		Engine.Frame();
		Engine.Frames(8);
	}

	static bool Do(string[] a) {
		float x, y, z;
		int n;
		KeyCode k;
		switch (a[0]) {
		case "frames":
			if (a.Length != 2 || !int.TryParse(a[1], out n)) return false;
			Engine.Frames(n);
			return true;
		case "key":
			if (a.Length != 2 || !Enum.TryParse(a[1], true, out k)) return false;
			Input.PressKey(k);
			Engine.Frame();
			return true;
		case "axis":
			if (a.Length != 3 || !F(a[2], out x)) return false;
			Input.SetAxis(a[1], x);
			return true;
		case "button":
			if (a.Length != 3 || (a[2] != "0" && a[2] != "1")) return false;
			Input.SetButton(a[1], a[2] == "1");
			return true;
		case "click":
			if (a.Length != 2) return false;
			Click(a[1]);
			return true;
		case "touch":
			if (a.Length != 4 || !F(a[2], out x) || !F(a[3], out y)) return false;
			Vector2 p;
			if (Point(a[1], x, y, false, out p)) Input.SetTouch(true, touchAt = p);
			return true;
		case "untouch":
			Input.SetTouch(false, touchAt);
			return true;
		case "tilt":
			if (a.Length != 4 || !F(a[1], out x) || !F(a[2], out y) || !F(a[3], out z)) return false;
			Input.SetAcceleration(V(x, y, z));
			return true;
		case "show":
			string s = Engine.Show();
			Console.Write(s.EndsWith("\n") ? s : s + "\n");
			return true;
		}
		return false;
	}

	// Loads scene 0 with the options given; the tests start the game through this and Command.
	static void Start(string[] args) {
		string prefs = "player.prefs";
		for (int i = 0; i + 1 < args.Length; i += 2) {
			RuntimePlatform pf;
			if (args[i] == "--prefs") prefs = args[i + 1];
			else if (args[i] == "--platform" && Enum.TryParse(args[i + 1], out pf)) Application.SetPlatform(pf);
			else Console.WriteLine("unknown option: " + args[i] + " " + args[i + 1]);
		}
		PlayerPrefs.SetFile(Path.GetFullPath(prefs));
		Engine.RegisterScene(0, Scene0);
		Engine.RegisterScene(1, Scene1);
		Engine.RegisterPrefab("radarsphere", () => Rend("radarsphere", null, M("radar_dot")).gameObject);
		Engine.RegisterPrefab("plane_707_0", () => Plane("plane_707_0"));
		Engine.RegisterPrefab("plane_707_1", () => Plane("plane_707_1"));
		for (int i = 0; i <= 40; i++) {
			int lev = i;
			Engine.RegisterPrefab("lev_" + lev, () => Level(lev));
		}
		Engine.LoadScene(0);
	}

	// Runs one typed line; false once it is quit.
	static bool Command(string line) {
		string[] a = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return true;
		if (a[0] == "quit") return false;
		if (!Do(a)) Console.WriteLine("unknown command: " + line.Trim());
		return true;
	}

	static void Main(string[] args) {
		Start(args);
		string line;
		while ((line = Console.ReadLine()) != null && Command(line)) {}
	}
}
