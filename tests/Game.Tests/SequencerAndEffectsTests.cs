/*
 * Drives cutscene events, small effects and menu components through the test host's simulated
 * frames, then checks the values they leave behind. The helpers build each scene piece by piece:
 * Sequence makes a sequencer with one timeline child, Event hangs events under that child, and Set
 * and Get reach fields by reflection. Each test builds its objects and then calls Play, sends
 * messages or sets input. It advances time with Host.Step or Host.RunFor and asserts on materials,
 * transforms, animator values and profile entries. Expected values follow from each event's fire
 * time plus the time advanced, and the base class resets the host before and after every test.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The cutscene events played by a sequence, and the small effects and menu helpers.
	public class SequencerAndEffectsTests : Scene
	{
		/// <summary>
		/// Covers instance fields of any visibility, so Set and Get can reach private fields of the
		/// game's components; static fields are not found.
		/// </summary>
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>
		/// GetField returns null for a name it cannot find, so a misspelled field name fails with a
		/// NullReferenceException rather than an assertion message.
		/// </summary>
		static void Set(object target, string field, object value) { target.GetType().GetField(field, Fields).SetValue(target, value); }
		static object Get(object target, string field) { return target.GetType().GetField(field, Fields).GetValue(target); }

		/// <summary>
		/// The range is inclusive: with the default 0.03, an expected 0.25 accepts anything from
		/// 0.22 to 0.28.
		/// </summary>
		static void Near(float expected, float actual, float tolerance = 0.03f) { Assert.InRange(actual, expected - tolerance, expected + tolerance); }
		static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.03f) { Assert.True(Vector3.Distance(expected, actual) <= tolerance, expected + " != " + actual); }
		/// <summary>
		/// Red, green and blue are compared together as a vector by distance, and alpha on its own,
		/// each within the 0.03 default.
		/// </summary>
		static void Near(Color expected, Color actual) { Near((Vector3)(Vector4)expected, (Vector3)(Vector4)actual); Near(expected.a, actual.a); }
		/// <summary>
		/// Rotations are compared by the angle between them, so quaternions for the same turn pass
		/// even if their components differ; failures print Euler angles.
		/// </summary>
		static void Turned(Quaternion expected, Quaternion actual) { Assert.True(Quaternion.Angle(expected, actual) < 0.5f, expected.eulerAngles + " != " + actual.eulerAngles); }

		static Material Mat() { return new Material(Shader.Find("Diffuse")); }

		static GameObject Go(string name, Vector3 at = default(Vector3), Transform parent = null)
		{
			GameObject go = new GameObject(name);
			// The parent is assigned before the position, so the position given is a world
			// position even for a child.
			go.transform.parent = parent;
			go.transform.position = at;
			return go;
		}

		static UISprite Sprite(string name, float alpha, Transform parent = null)
		{
			UISprite s = Go(name, Vector3.zero, parent).AddComponent<UISprite>();
			s.alpha = alpha;
			return s;
		}

		// A cutscene as a scene holds it: the sequencer, a timeline container for the object the events
		// act on, and the events under that container.
		static USSequencer Sequence(GameObject affected, float duration)
		{
			USSequencer seq = Make<USSequencer>("Sequence");
			seq.Duration = duration;
			// The timeline is the sequencer's first child. Timeline and Event find it at index 0,
			// so nothing may be added under the sequencer before it. A null actor leaves
			// AffectedObject null for a grab component to fill in later.
			Go("Timeline", Vector3.zero, seq.transform).AddComponent<USTimelineContainer>().AffectedObject = affected == null ? null : affected.transform;
			return seq;
		}

		static Transform Timeline(USSequencer seq) { return seq.transform.GetChild(0); }

		// Some event classes are internal to the game: added by name, as the scene names them.
		static USEventBase Event(USSequencer seq, string type, float fireTime, float duration = 0f)
		{
			// Assembly.GetType needs a namespace-qualified name, so the names passed here must be
			// full names in the assembly that holds GameManager.
			USEventBase ev = (USEventBase)Go(type, Vector3.zero, Timeline(seq)).AddComponent(typeof(GameManager).Assembly.GetType(type));
			ev.FireTime = fireTime;
			ev.Duration = duration;
			return ev;
		}

		static T Event<T>(USSequencer seq, float fireTime, float duration = 0f) where T : USEventBase
		{
			// Passes the bare class name, so this form only suits event types declared outside any
			// namespace in that assembly.
			return (T)Event(seq, typeof(T).Name, fireTime, duration);
		}

		/// <summary>
		/// One six-second sequence carries every kind of event. It is checked at two seconds, when
		/// the timed events are halfway; at four seconds, when they have finished; and at six,
		/// after the level load at 5.5.
		/// </summary>
		[Fact]
		public void J38_SequencerEvents()
		{
			// The player test below starts at level 6 and loads Intro as the next level, so level
			// 7 is Intro. That is why the viewed flag lands under Intro/Seen and the next level
			// here is Level1_Publish.
			Application.SetStartLevel(7);
			// The sequence finds its actor by name once it is there.
			USSequencer seq = Sequence(null, 6f);
			// The lookup by name is attached and a frame passes before Zak exists, so the test
			// covers a name that only resolves on a later frame.
			Timeline(seq).gameObject.AddComponent<grabGameobjectJD>().gameObjectName = "Zak";
			Host.Step();
			GameObject zak = Go("Zak");
			zak.AddComponent<Animator>();

			Material offsetMat = Mat(), sheetMat = Mat(), sliceMat = Mat(), tintMat = Mat();
			OffsetTextureJD offset = Event<OffsetTextureJD>(seq, 0.5f);
			// Offset and size become the main texture's offset and scale, as the first two
			// assertions show.
			offset.offsetMaterial = offsetMat; offset.offsetX = 0.5f; offset.offsetY = 0.25f; offset.sizeX = 0.5f; offset.sizeY = 0.5f;
			AnimatedTextureJD sheet = Event<AnimatedTextureJD>(seq, 0.25f, 5f);
			sheet.animatedMaterial = sheetMat;
			// The starting value of 10 matters. The event runs down to floatValue 0 over 2 seconds
			// from its fire time of 1, so at running time 2 it is halfway, at 5.
			sliceMat.SetFloat("_SliceAmount", 10f);
			SetMaterialJD slice = Event<SetMaterialJD>(seq, 1f);
			slice.material = sliceMat; slice.materialSettingName = "_SliceAmount"; slice.floatValue = 0f; slice.time = 2f;
			// The tint runs from white toward (0, 0.5, 1, 0) over 2 seconds from time 1; halfway
			// gives (0.5, 0.75, 1, 0.5).
			tintMat.SetColor("_Tint", Color.white);
			SetMaterialColorJD tint = Event<SetMaterialColorJD>(seq, 1f);
			tint.material = tintMat; tint.materialSettingName = "_Tint"; tint.red = 0f; tint.green = 0.5f; tint.blue = 1f; tint.alpha = 0f; tint.time = 2f;

			GameObject prop = Go("Prop"), marker = Go("Marker", new Vector3(3f, 4f, 5f));
			MatchPositionJD match = Event<MatchPositionJD>(seq, 0.2f);
			match.objectToMatch = prop; match.matchToObject = marker;
			// No affected object was set on the timeline, so the animator events act on Zak, the
			// actor found by name; the values are read from Zak's animator.
			USSetAnimatorVector lean = Event<USSetAnimatorVector>(seq, 0.2f);
			lean.valueName = "Lean"; lean.Value = new Vector3(1f, 2f, 3f);
			USSetAnimatorQuaternion aim = Event<USSetAnimatorQuaternion>(seq, 0.2f);
			aim.valueName = "Aim"; aim.Value = Quaternion.Euler(0f, 90f, 0f);

			SpinRotation spinner = Make<SpinRotation>();
			DisableEnableComponentJD disable = Event<DisableEnableComponentJD>(seq, 0.3f);
			// With thisObject false, the event acts on otherObject and disables the component
			// named by the string.
			disable.thisObject = false; disable.otherObject = spinner.gameObject; disable.componentName = "SpinRotation"; disable.Enable = false;
			// Only the game camera has an AudioListener; the switcher event is expected to turn
			// that listener off.
			Camera gameCam = new GameObject("Game Camera", typeof(Camera), typeof(AudioListener)).GetComponent<Camera>();
			Camera cutCam = new GameObject("Cutscene Camera", typeof(Camera)).GetComponent<Camera>();
			gameCam.transform.position = new Vector3(0f, 2f, -10f);
			cutCam.transform.position = new Vector3(20f, 1f, -5f);
			CameraAudioSwitcherJD audioSwitch = Event<CameraAudioSwitcherJD>(seq, 0.3f);
			audioSwitch.m_cameraToSwitchOff = gameCam; audioSwitch.OnOff = false;
			USEventBase crossfade = Event(seq, "CrossfadeCameraJD", 0.4f);
			Set(crossfade, "fadePanel", Sprite("Fade Panel", 0.5f).gameObject);
			Set(crossfade, "fadeOutCamera", gameCam);
			Set(crossfade, "fadeInCamera", cutCam);

			// Nothing assigns the CameraFadeJD sprite to the camera fade event; the assertions
			// show the event still reaches it, through the object's name.
			UISprite cameraFade = Sprite("CameraFadeJD", 0f), panel = Sprite("Panel", 1f), group = Sprite("Group", 1f);
			UISprite[] items = { Sprite("Item 0", 1f, group.transform), Sprite("Item 1", 1f, group.transform) };
			// Nested sits one level below an item. Only the group's direct children are faded, so
			// it keeps alpha 1.
			UISprite nested = Sprite("Nested", 1f, items[0].transform);
			fadeInFadeOutCameraJD fadeCamera = Event<fadeInFadeOutCameraJD>(seq, 0.5f);
			// The camera fade goes from 0 toward 1 over 2 seconds starting at 0.5, so at time 2 it
			// stands at 0.75. The panel fading from 1 is then at 0.25.
			fadeCamera.fadeOut = true; fadeCamera.fadeTime = 2f;
			fadeInFadeOutObjectJD fadePanel = Event<fadeInFadeOutObjectJD>(seq, 0.5f);
			fadePanel.Panel = panel.gameObject; fadePanel.fadeTime = 2f;
			FadeInOutObjectsJD fadeGroup = Event<FadeInOutObjectsJD>(seq, 0.5f);
			// The group reaches 0.25 in half a second, by time 1, well before the first check.
			fadeGroup.parentObject = group.gameObject; fadeGroup.fadeValue = 0.25f; fadeGroup.fadeTime = 0.5f;

			// A blank cutscene name stands for the scene's own name.
			USEventBase viewed = Event(seq, "CutsceneViewedJD", 1f);
			Set(viewed, "Viewed", true);
			// Fires at 5.5, inside the 6-second duration, so only the last RunFor reaches it.
			Event<LoadNextLevelJD>(seq, 5.5f);

			seq.Play();
			Host.RunFor(2f);
			Animator animator = zak.GetComponent<Animator>();
			Assert.Equal(new Vector2(0.5f, 0.25f), offsetMat.GetTextureOffset("_MainTex"));
			Assert.Equal(new Vector2(0.5f, 0.5f), offsetMat.GetTextureScale("_MainTex"));
			// A scale of 0.25 on both axes means cells a quarter of the texture wide and high. The
			// offset moves from (0.25, 0.75) at two seconds to (0.75, 0.75) at four.
			Assert.Equal(new Vector2(0.25f, 0.75f), sheetMat.GetTextureOffset("_MainTex"));
			Assert.Equal(new Vector2(0.25f, 0.25f), sheetMat.GetTextureScale("_MainTex"));
			Near(5f, sliceMat.GetFloat("_SliceAmount"), 0.1f);
			Near(new Color(0.5f, 0.75f, 1f, 0.5f), tintMat.GetColor("_Tint"));
			// The prop takes the marker's world position exactly.
			Assert.Equal(marker.transform.position, prop.transform.position);
			Assert.Equal(new Vector3(1f, 2f, 3f), animator.GetVector("Lean"));
			Turned(aim.Value, animator.GetQuaternion("Aim"));
			Assert.False(spinner.enabled);
			Assert.False(gameCam.GetComponent<AudioListener>().enabled);

			// One fade panel before each camera: the incoming one opaque and drawn above.
			UISprite outPanel = gameCam.GetComponentInChildren<UISprite>(), inPanel = cutCam.GetComponentInChildren<UISprite>();
			Assert.Equal(0f, outPanel.alpha);
			Assert.Equal(1f, inPanel.alpha);
			Assert.True(inPanel.depth > outPanel.depth);
			// The panel sits 0.35 along local z. With the cutscene camera unrotated at (20, 1,
			// -5), its world position is (20, 1, -4.65).
			Near(new Vector3(0f, 0f, 0.35f), inPanel.transform.localPosition, 0.001f);
			Near(new Vector3(20f, 1f, -4.65f), inPanel.transform.position, 0.001f);

			Near(0.75f, cameraFade.alpha);
			Near(0.25f, panel.alpha);
			Near(0.25f, items[0].alpha, 0.001f);
			Near(0.25f, items[1].alpha, 0.001f);
			Assert.Equal(1f, nested.alpha);
			Assert.Equal(true, PlayerProfile.GetValue("Intro/Seen", false));

			// At four seconds the timed events have run their full time and stop exactly on their
			// end values.
			Host.RunFor(2f);
			Assert.Equal(new Vector2(0.75f, 0.75f), sheetMat.GetTextureOffset("_MainTex"));
			Assert.Equal(0f, sliceMat.GetFloat("_SliceAmount"));
			Assert.Equal(new Color(0f, 0.5f, 1f, 0f), tintMat.GetColor("_Tint"));
			Assert.Equal(1f, cameraFade.alpha);
			Assert.Equal(0f, panel.alpha);

			// Six seconds in total passes the load event at 5.5.
			Host.RunFor(2f);
			Assert.Equal("Level1_Publish", Application.loadedLevelName);
		}

		/// <summary>
		/// Events with a duration, and a layer weight ramp, must restore what they replaced when
		/// the sequence is rewound or stopped. They must set the values again when playback passes
		/// them once more.
		/// </summary>
		[Fact]
		public void J38_UndoAndStopRestoreValues()
		{
			GameObject zak = Go("Zak");
			Animator animator = zak.AddComponent<Animator>();
			// Two layers, so layer index 1 is Arms; layer 0 must stay at weight 1 throughout.
			animator.SetLayers("Base Layer", "Arms");
			animator.SetVector("Lean", new Vector3(9f, 9f, 9f));
			animator.SetQuaternion("Aim", Quaternion.Euler(0f, 45f, 0f));

			USSequencer seq = Sequence(zak, 5f);
			// Values held for half a second: what they replaced is what comes back.
			USSetAnimatorVector lean = Event<USSetAnimatorVector>(seq, 1f, 0.5f);
			lean.valueName = "Lean"; lean.Value = new Vector3(1f, 2f, 3f);
			USSetAnimatorQuaternion aim = Event<USSetAnimatorQuaternion>(seq, 1f, 0.5f);
			aim.valueName = "Aim"; aim.Value = Quaternion.Euler(0f, 90f, 0f);
			enableWeightOvertimeJD weight = Event<enableWeightOvertimeJD>(seq, 1f);
			// Ramps layer 1 toward 0.8 over 0.5 seconds, starting at time 1.
			weight.layerIndex = 1; weight.layerWeight = 0.8f; weight.time = 0.5f;
			// The default layer index -1 leaves the animator alone.
			Event<enableWeightOvertimeJD>(seq, 1f).layerWeight = 0.3f;

			seq.Play();
			// The weight climbs over its time: a fifth of a second in, it is part way.
			Host.RunFor(1.2f);
			// At 1.2 the ramp is 0.2 of its 0.5 seconds in, which is 0.32 if linear. The wide
			// range leaves room for the ramp's shape and for where frames fall.
			Assert.InRange(animator.GetLayerWeight(1), 0.2f, 0.6f);
			// At 1.8 the half-second durations have ended, yet the values stay; only a rewind or a
			// stop takes them back.
			Host.RunFor(0.6f);
			Assert.Equal(new Vector3(1f, 2f, 3f), animator.GetVector("Lean"));
			Turned(aim.Value, animator.GetQuaternion("Aim"));
			Near(0.8f, animator.GetLayerWeight(1), 0.001f);
			Assert.Equal(1f, animator.GetLayerWeight(0));

			// Rewound to before the events: their values are taken back; played on, set again.
			seq.RunningTime = 0.5f;
			Assert.Equal(new Vector3(9f, 9f, 9f), animator.GetVector("Lean"));
			Turned(Quaternion.Euler(0f, 45f, 0f), animator.GetQuaternion("Aim"));
			Assert.Equal(0f, animator.GetLayerWeight(1));
			// From 0.5, another 1.5 seconds brings the sequence to 2.0, past the fire time and the
			// end of the ramp.
			Host.RunFor(1.5f);
			Assert.Equal(new Vector3(1f, 2f, 3f), animator.GetVector("Lean"));
			Near(0.8f, animator.GetLayerWeight(1), 0.001f);

			// Stopped: the same.
			seq.Stop();
			Assert.Equal(new Vector3(9f, 9f, 9f), animator.GetVector("Lean"));
			Turned(Quaternion.Euler(0f, 45f, 0f), animator.GetQuaternion("Aim"));
			Assert.Equal(0f, animator.GetLayerWeight(1));

			// Counting down from full weight.
			weight.reverse = true;
			// With reverse set, the ramp runs down from full weight to layerWeight, so 1.8 seconds
			// of play ends at 0.2.
			weight.layerWeight = 0.2f;
			seq.Play();
			Host.RunFor(1.8f);
			Near(0.2f, animator.GetLayerWeight(1), 0.001f);
		}

		/// <summary>
		/// One jump moves another, stopped sequence forward. Another loops its own sequence from 2
		/// back to 0.5.
		/// </summary>
		[Fact]
		public void J38_SetSequenceTimeJumps()
		{
			Material mat = Mat();
			USSequencer other = Sequence(null, 10f);
			OffsetTextureJD offset = Event<OffsetTextureJD>(other, 3f);
			// The offset event fires at 3 in the other sequence. The jump to 4 passes it, so the
			// offset is applied even though that sequence is not playing.
			offset.offsetMaterial = mat; offset.offsetX = 0.5f; offset.sizeX = 1f; offset.sizeY = 1f;

			// A sequence that loops its second half and sets another sequence's time.
			USSequencer seq = Sequence(null, 5f);
			SetSequenceTimeJD loop = Event<SetSequenceTimeJD>(seq, 2f);
			loop.sequence = seq; loop.time = 0.5f;
			SetSequenceTimeJD cue = Event<SetSequenceTimeJD>(seq, 1f);
			cue.sequence = other; cue.time = 4f;
			// This event has no sequence set. The highest running time stays near 2, so it does
			// not move the playing sequence to 3.
			Event<SetSequenceTimeJD>(seq, 1.5f).time = 3f;

			seq.Play();
			Host.RunFor(1.2f);
			Assert.Equal(4f, other.RunningTime);
			Assert.False(other.IsPlaying);
			Assert.Equal(new Vector2(0.5f, 0f), mat.GetTextureOffset("_MainTex"));

			// 360 frames cover several passes of the 0.5-to-2 loop. The top running time must stay
			// at the loop point, and the sequence must still be playing at the end.
			float highest = 0f;
			for (int i = 0; i < 360; i++)
			{
				Host.Step();
				highest = Mathf.Max(highest, seq.RunningTime);
			}
			Assert.True(seq.IsPlaying);
			Assert.InRange(highest, 1.9f, 2.01f);
			Assert.InRange(seq.RunningTime, 0.5f, 2.01f);
		}

		/// <summary>
		/// The player becomes the cutscene actor, the HUD is hidden and shown again, control is
		/// handed back, and the next level loads.
		/// </summary>
		[Fact]
		public void J38_PlayerEvents()
		{
			Application.SetStartLevel(6);
			Camera cam = new GameObject("Main Camera", typeof(Camera), typeof(SideScrollerCamera)).GetComponent<Camera>();
			cam.tag = "MainCamera";
			// The ground box is centred at -0.5 with height 1, so its top is at y 0, level with
			// the spawn point.
			GameObject ground = Go("Ground", new Vector3(0f, -0.5f, 0f));
			ground.layer = LayerMask.NameToLayer("Terrain");
			ground.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 10f);
			GameManager gm = GameManager.Instance;
			gm.CreatePlayer(new Vector3(4f, 0f, 0f), PlayerStateManager.PlayerType.Platformer, CharacterType.Zak);
			Host.Step();
			GameObject player = gm.PlayerObject;
			PlayerPlatformerController control = player.GetComponent<PlayerPlatformerController>();
			// Control taken away, as the trigger before the cutscene does.
			control.SetCutsceneMode(true);
			Assert.False(control.enabled);

			// The cutscene's timeline takes the player as its actor.
			USSequencer seq = Sequence(null, 3f);
			// With no affected object, the grab component supplies the player as the actor.
			Timeline(seq).gameObject.AddComponent<grabPlayerCharacterJD>();
			GameObject prop = Go("Prop");
			Event<PlayerMatchPositionJD>(seq, 0.2f).objectToMatchTo = prop;
			USSetAnimatorVector lean = Event<USSetAnimatorVector>(seq, 0.2f);
			lean.valueName = "Lean"; lean.Value = Vector3.one;
			// The two GUI events are created by name. Off at 0.3 hides the HUD and sets its state
			// to None; on at 0.8 shows it with the Platformer state.
			Set(Event(seq, "TurnOffOnGUIJD", 0.3f), "On", false);
			Event<enablePlayerControlsJD>(seq, 0.5f);
			Event<TurnOffBroomCharacterJD>(seq, 0.6f);
			Set(Event(seq, "TurnOffOnGUIJD", 0.8f), "On", true);
			Event<LoadNextLevelJD>(seq, 1f).showLoadScreen = true;

			seq.Play();
			// At 0.4 the events at 0.2 and 0.3 have fired, but not the one at 0.5.
			Host.RunFor(0.4f);
			Assert.Equal(player.transform.position, prop.transform.position);
			Assert.Equal(Vector3.one, player.GetComponent<Animator>().GetVector("Lean"));
			Assert.False(gm.HUDManager.gameObject.activeSelf);
			Assert.Equal(HUDManager.HUDState.None, gm.HUDManager.HudState);
			// At 0.7 in total, controls are back from 0.5 and the broom is off from 0.6, so the
			// swatter is shown.
			Host.RunFor(0.3f);
			Assert.True(control.enabled);
			Assert.False(player.GetComponent<PlayerCutsceneController>().enabled);
			Assert.False(control.broomEquip);
			Assert.True(player.transform.Find("Swatter MK1").gameObject.activeSelf);
			Assert.False(player.transform.Find("Broom").gameObject.activeSelf);

			Host.RunFor(0.2f);
			Assert.True(gm.HUDManager.gameObject.activeSelf);
			Assert.Equal(HUDManager.HUDState.Platformer, gm.HUDManager.HudState);

			// At 1.1 the load event at 1.0 has run; the level after start level 6 is Intro.
			Host.RunFor(0.2f);
			Assert.Equal("Intro", Application.loadedLevelName);
		}

		[Fact]
		public void J41_SpinnersAndFacing()
		{
			SpinRotation spin = Make<SpinRotation>();
			spin.spinSpeed = 90f;
			Spinner spinner = Make<Spinner>();
			spinner.m_rotationSpeed = 45f;

			// The cutscene camera's turn buttons: held, the camera turns; released, it stops.
			CameraRotateJD rotate = Make<CameraRotateJD>("Rotating Camera");
			GameObject left = Go("Turn Left");
			// Two messages share one button: press calls rotateLeftOn and release calls
			// rotateLeftOff on the rotating camera.
			foreach (var (fn, trigger) in new[] { ("rotateLeftOn", UIButtonMessage.Trigger.OnPress), ("rotateLeftOff", UIButtonMessage.Trigger.OnRelease) })
			{
				UIButtonMessage msg = left.AddComponent<UIButtonMessage>();
				msg.target = rotate.gameObject; msg.functionName = fn; msg.trigger = trigger;
			}

			Camera cam = Make<Camera>("Camera");
			cam.transform.rotation = Quaternion.Euler(20f, 30f, 0f);
			CameraFacingBillboard billboard = Make<CameraFacingBillboard>();
			billboard.m_Camera = cam;
			billboard.transform.position = new Vector3(5f, 0f, 5f);
			FaceTarget face = Make<FaceTarget>();
			face.target = Go("Target", new Vector3(0f, 0f, 10f)).transform;

			// The captured rest pose goes on top of the pose the animation sets each frame.
			GameObject arm = Go("Arm");
			arm.transform.localRotation = Quaternion.Euler(0f, 0f, 30f);
			GameObject rig = Go("Rig");
			rig.SetActive(false);
			rig.AddComponent<Animation>().clip = new AnimationClip("Wave", 1f);
			rig.AddComponent<DefaultTransform>().captureObjects = new[] { arm };
			rig.SetActive(true);

			// Held for one second, the rotating camera turns 50 degrees and the two spinners 90
			// and 45, matching their speeds per second.
			left.SendMessage("OnPress", true);
			Host.RunFor(1f);
			Turned(Quaternion.Euler(0f, 90f, 0f), spin.transform.rotation);
			Turned(Quaternion.Euler(0f, 45f, 0f), spinner.transform.rotation);
			Turned(Quaternion.Euler(0f, 50f, 0f), rotate.transform.rotation);
			// The billboard faces away from the camera and shares its up vector.
			Near(-cam.transform.forward, billboard.transform.forward, 0.001f);
			Near(cam.transform.up, billboard.transform.up, 0.001f);
			// From the origin, the target at (0, 0, 10) lies straight along forward.
			Near(Vector3.forward, face.transform.forward, 0.001f);

			left.SendMessage("OnPress", false);
			// After release the yaw stays at 50. Pitch 1 tilts by -50/60 degrees about x in a
			// single step, one sixtieth of 50 degrees, and a further second changes nothing.
			rotate.pitch = 1;
			face.target.position = new Vector3(10f, 0f, 0f);
			Host.Step();
			Turned(Quaternion.Euler(0f, 50f, 0f) * Quaternion.Euler(-50f / 60f, 0f, 0f), rotate.transform.rotation);
			Near(Vector3.right, face.transform.forward, 0.001f);
			Host.RunFor(1f);
			Turned(Quaternion.Euler(0f, 50f, 0f) * Quaternion.Euler(-50f / 60f, 0f, 0f), rotate.transform.rotation);

			// The new pose is combined with the captured rest rotation of 30 degrees about z,
			// applied after it: 45 about x, then 30 about z.
			arm.transform.localRotation = Quaternion.Euler(45f, 0f, 0f);
			Host.Step();
			Turned(Quaternion.Euler(45f, 0f, 0f) * Quaternion.Euler(0f, 0f, 30f), arm.transform.localRotation);
		}

		[Fact]
		public void J41_TimedMaterialEffects()
		{
			AnimatedTextureExtendedUV sheet = Make<AnimatedTextureExtendedUV>();
			// With rowNumber 1 the assertions show offset y held at 0.5 while x moves with time.
			sheet.rowNumber = 1;
			Renderer sheetRenderer = sheet.gameObject.AddComponent<Renderer>();
			sheetRenderer.material = Mat();

			Takedown_Fruitfly takedown = Make<Takedown_Fruitfly>();
			Material bugField = Mat(), zakField = Mat(), fly = Mat(), zakBody = Mat();
			takedown.BugLightningField = bugField; takedown.ZakLightningField = zakField;
			takedown.FruitFly_Dissolve = fly; takedown.Bug_ZapOTunnel_Dissolve = Mat();
			takedown.ZakBody_Dissolve = zakBody; takedown.ZakGear_Dissolve = Mat(); takedown.Zak_ZapOTunnel_Dissolve = Mat();

			// A blinking icon: dim for a quarter second, then bright for three quarters.
			UISprite icon = Sprite("Icon", 1f);
			blinkIconOnOffJD blink = Make<blinkIconOnOffJD>();
			blink.blinkingObject = icon.gameObject;

			// The bit gets a random push on its first frame, checked by range; the push is back to
			// zero by 0.35 seconds.
			GameObject bit = new GameObject("Bug Bit", typeof(Rigidbody), typeof(ConstantForce), typeof(BugBitSpawn));
			ConstantForce push = bit.GetComponent<ConstantForce>();

			Host.Step();
			Assert.InRange(push.force.x, -60f, 60f);
			Assert.InRange(push.force.y, 40f, 115f);
			float dimmest = 1f;
			// Samples every frame up to 0.35 seconds to catch the low point of the first dim
			// phase.
			while (Time.time < 0.35f) { Host.Step(); dimmest = Mathf.Min(dimmest, icon.alpha); }
			Near(0.45f, dimmest);
			Assert.Equal(new Vector2(0.75f, 0.5f), sheetRenderer.material.GetTextureOffset("_MainTex"));
			Assert.Equal(new Vector2(0.25f, 0.25f), sheetRenderer.material.GetTextureScale("_MainTex"));
			Assert.Equal(Vector3.zero, push.force);

			Host.RunFor(0.5f);
			Assert.Equal(1f, icon.alpha);
			Assert.Equal(new Vector2(0f, 0.5f), sheetRenderer.material.GetTextureOffset("_MainTex"));
			dimmest = 1f;
			while (Time.time < 1.35f) { Host.Step(); dimmest = Mathf.Min(dimmest, icon.alpha); }
			// The second dip, from 1.0 to 1.35, is checked more loosely, from 0.44 to 0.6.
			Assert.InRange(dimmest, 0.44f, 0.6f);

			// Runs to absolute times. The takedown's materials are read at 9.2 seconds, when the
			// Zak materials are still 0, and again at 17.5.
			Host.RunFor(9.2f - Time.time);
			Near(2.5f, bugField.GetFloat("_Strength"), 0.001f);
			Near(0.3f, fly.GetFloat("_SliceAmount"));
			Assert.Equal(0f, zakField.GetFloat("_Strength"));
			Assert.Equal(0f, zakBody.GetFloat("_SliceAmount"));
			Host.RunFor(17.5f - Time.time);
			Near(3.5f, zakField.GetFloat("_Strength"));
			Near(0.35f, zakBody.GetFloat("_SliceAmount"));
		}

		[Fact]
		public void J41_MenuHelpers()
		{
			// Lit/unlit buttons: the default lit at the start, a click moves the light.
			GameObject groupGo = Go("Toggle Group");
			// Objects are built inactive and then activated, so each component starts with its
			// fields already set.
			groupGo.SetActive(false);
			VectorButton[] vbs = new VectorButton[3];
			for (int i = 0; i < 3; i++)
			{
				vbs[i] = Go("Button " + i, Vector3.zero, groupGo.transform).AddComponent<VectorButton>();
				vbs[i].m_litState = Go("Lit", Vector3.zero, vbs[i].transform);
				vbs[i].m_unlitState = Go("Unlit", Vector3.zero, vbs[i].transform);
			}
			ButtonToggleGroup toggles = groupGo.AddComponent<ButtonToggleGroup>();
			toggles.m_vectorButtons = vbs;
			toggles.m_defaultToggle = vbs[0];
			groupGo.SetActive(true);
			Func<int, bool> lit = i => vbs[i].m_litState.activeSelf && !vbs[i].m_unlitState.activeSelf;
			Assert.True(lit(0));
			Assert.False(lit(1) || lit(2));
			// Clicking a button lights it and unlights the others.
			vbs[2].SendMessage("OnClick");
			Assert.True(lit(2));
			Assert.False(lit(0) || lit(1));

			// Image buttons: the chosen one is disabled, white text on grey; hovered, it shows the normal look.
			GameObject shop = Go("Mark Buttons");
			shop.SetActive(false);
			UIImageButton[] marks = new UIImageButton[3];
			for (int i = 0; i < 3; i++)
			{
				GameObject b = Go("Mark " + i, Vector3.zero, shop.transform);
				b.AddComponent<BoxCollider>();
				marks[i] = b.AddComponent<UIImageButton>();
				// All the buttons start disabled; activating the group enables every one.
				marks[i].isEnabled = false;
				Go("Label", Vector3.zero, b.transform).AddComponent<UILabel>();
				Go("Background", Vector3.zero, b.transform).AddComponent<UISprite>();
			}
			ImageButtonToggleGroup markGroup = shop.AddComponent<ImageButtonToggleGroup>();
			markGroup.m_imageButtons = marks;
			shop.SetActive(true);
			Color black = new Color(0f, 0f, 0f, 1f), grey = new Color(0.75f, 0.75f, 0.75f, 1f);
			Func<int, Color> text = i => marks[i].GetComponentInChildren<UILabel>().color;
			Func<int, Color> fill = i => marks[i].GetComponentInChildren<UISprite>().color;
			Assert.True(marks[0].isEnabled && marks[1].isEnabled && marks[2].isEnabled);
			// The clicked button is disabled with white text on a grey fill. Clicking another
			// restores it to black text on white.
			marks[1].SendMessage("OnClick");
			Assert.False(marks[1].isEnabled);
			Assert.Equal(Color.white, text(1));
			Assert.Equal(grey, fill(1));
			marks[2].SendMessage("OnClick");
			Assert.True(marks[1].isEnabled);
			Assert.Equal(black, text(1));
			Assert.Equal(Color.white, fill(1));
			Assert.False(marks[2].isEnabled);
			// Hovering over the chosen, disabled button shows black text; leaving it brings back
			// white.
			marks[2].SendMessage("OnHover", true);
			Assert.Equal(black, text(2));
			marks[2].SendMessage("OnHover", false);
			Assert.Equal(Color.white, text(2));
			// Chosen from code, as the weapon shop's Mark buttons do.
			markGroup.ToggleButton = marks[0];
			markGroup.FireOnClick();
			Assert.False(marks[0].isEnabled);
			Assert.True(marks[1].isEnabled && marks[2].isEnabled);
			Assert.Equal(black, text(2));

			// Key navigation rewired to another button.
			UIButtonKeys[] targets = { Make<UIButtonKeys>("Equip"), Make<UIButtonKeys>("Previous") };
			ChangeMenuKeyButton backButton = Make<ChangeMenuKeyButton>("Back");
			backButton.gameObject.AddComponent<UIButtonKeys>();
			backButton.buttonSwitch = targets;
			// Down is wired to Previous at index 1 and Left to Equip at index 0; the key messages
			// then select those objects.
			backButton.SwapOutButtonKey(ChangeMenuKeyButton.ButtonDirection.Down, 1);
			backButton.SwapOutButtonKey(ChangeMenuKeyButton.ButtonDirection.Left, 0);
			backButton.SendMessage("OnKey", KeyCode.DownArrow);
			Assert.Same(targets[1].gameObject, UICamera.selectedObject);
			backButton.SendMessage("OnKey", KeyCode.LeftArrow);
			Assert.Same(targets[0].gameObject, UICamera.selectedObject);

			// A peek-a-boo camera between two markers of the main camera's view.
			Screen.width = 1000; Screen.height = 500;
			// On a 2:1 screen the orthographic main camera shows x from -10 to 10 and y from -5 to
			// 5. The markers then map to rect x 0.1, y 0.2, width 0.2 and height 0.6.
			Camera main = Make<Camera>("Main Camera");
			main.tag = "MainCamera";
			main.orthographic = true;
			main.transform.position = new Vector3(0f, 0f, -5f);
			UIViewport viewport = Make<UIViewport>("Viewport Camera");
			viewport.topLeft = Go("Top Left", new Vector3(-8f, 3f, 0f)).transform;
			viewport.bottomRight = Go("Bottom Right", new Vector3(-4f, -3f, 0f)).transform;
			// fullSize times the rect height gives the orthographic size: 2 × 0.6 = 1.2.
			viewport.fullSize = 2f;

			// A stretched sprite under a 4:3 UI camera, made for 16:9.
			GameObject uiCam = new GameObject("UI Camera", typeof(Camera), typeof(UICamera));
			uiCam.GetComponent<Camera>().aspect = 4f / 3f;
			GameObject stretch = Go("Backdrop", Vector3.zero, uiCam.transform);
			stretch.SetActive(false);
			// A 4:3 camera against a 16:9 design gives a factor of 0.75, so (2, 2, 1) becomes
			// (1.5, 1.5, 0.75).
			stretch.transform.localScale = new Vector3(2f, 2f, 1f);
			stretch.AddComponent<UIStretchSprite>();
			stretch.SetActive(true);
			Near(new Vector3(1.5f, 1.5f, 0.75f), stretch.transform.localScale, 0.001f);
			// Enabled again, it keeps that scale.
			stretch.SetActive(false);
			// Enabled again, the scale is not multiplied a second time, which would have given
			// 1.125.
			stretch.SetActive(true);
			Near(new Vector3(1.5f, 1.5f, 0.75f), stretch.transform.localScale, 0.001f);

			GameObject menu = Go("Menu");
			menu.SetActive(false);
			// The download example should activate the menu and turn itself off within one frame.
			DownloadObbExample obb = Make<DownloadObbExample>();
			obb.m_activateOnComplete = menu;

			// SetState(false) is called on the chosen button while the group is inactive; on
			// activation the group lights it again.
			groupGo.SetActive(false);
			vbs[2].SetState(false);
			groupGo.SetActive(true);
			Assert.True(lit(2));

			Host.Step();
			Camera vp = viewport.GetComponent<Camera>();
			Near(0.1f, vp.rect.x, 0.001f); Near(0.2f, vp.rect.y, 0.001f);
			Near(0.2f, vp.rect.width, 0.001f); Near(0.6f, vp.rect.height, 0.001f);
			Near(1.2f, vp.orthographicSize, 0.001f);
			Assert.True(menu.activeSelf);
			Assert.False(obb.enabled);
		}

		[Fact]
		public void J41_AnimatorAndRandomHelpers()
		{
			// The idle animator of the suit menu hears of each transition once.
			GameObject model = Go("Model");
			model.SetActive(false);
			Animator animator = model.AddComponent<Animator>();
			DLCIdles idles = model.AddComponent<DLCIdles>();
			idles.m_dlcAnimator = animator;
			// A transition time of 100 keeps the idle timer out of the test.
			idles.timeToTransition = 100f;
			AnimatorEventGenerator generator = model.AddComponent<AnimatorEventGenerator>();
			// The generator reports transitions of this animator to the model, where each is
			// expected to reset RandomNum.
			Set(generator, "m_animatorToMonitor", animator);
			Set(generator, "m_messageReceiver", model);
			model.SetActive(true);
			Host.Step();
			animator.SetInteger("RandomNum", 3);
			animator.CrossFade("Idle02", 0.5f);
			Host.Step();
			Assert.Equal(0, animator.GetInteger("RandomNum"));
			animator.SetInteger("RandomNum", 3);
			Host.RunFor(0.6f);
			// During the half-second fade, RandomNum keeps the 3 set after the first reset, so
			// each transition resets it only once.
			Assert.Equal(3, animator.GetInteger("RandomNum"));
			animator.CrossFade("Idle04", 0.5f);
			Host.Step();
			Assert.Equal(0, animator.GetInteger("RandomNum"));

			// ZakTest sets GrabLedge on its first frame.
			GameObject zak = new GameObject("Zak", typeof(Animator), typeof(CharacterController), typeof(ZakTest));
			Host.Step();
			Assert.True(zak.GetComponent<Animator>().GetBool("GrabLedge"));

			// Weighted picks: a clip of weight 3 comes about three times as often as one of weight 1.
			AnimationClip idle = new AnimationClip("Idle", 1f), scratch = new AnimationClip("Scratch", 1f), never = new AnimationClip("Never", 1f);
			// The middle entry has no weight set. With idle at 3 and never at 0, about 600 of 800
			// picks (three quarters) for idle shows it counts as 1.
			AnimSelectInfo[] set = { new AnimSelectInfo { m_animClip = idle, m_weight = 3 }, new AnimSelectInfo { m_animClip = scratch }, new AnimSelectInfo { m_animClip = never, m_weight = 0 } };
			AnimationRandomizer randomizer = new AnimationRandomizer();
			// Before AddRandomArray registers the set, a pick returns null.
			Assert.Null(randomizer.WeightRandomize(set));
			randomizer.AddRandomArray(set);
			var counts = new Dictionary<AnimationClip, int> { { idle, 0 }, { scratch, 0 }, { never, 0 } };
			for (int i = 0; i < 800; i++) counts[randomizer.WeightRandomize(set)]++;
			Assert.Equal(0, counts[never]);
			Assert.InRange(counts[idle], 540, 660);

			// Smooth noise: the same at the same time, three separate axes, small steps between frames.
			Vector3 a = SmoothRandom.GetVector3(10f);
			Assert.Equal(a, SmoothRandom.GetVector3(10f));
			Assert.True(a.x != a.y && a.y != a.z);
			Host.Step();
			Vector3 b = SmoothRandom.GetVector3(10f);
			Host.RunFor(20f);
			Vector3 c = SmoothRandom.GetVector3(10f);
			// One frame apart, the vectors differ by less than a twentieth of their difference
			// twenty seconds apart.
			Assert.True(Vector3.Distance(a, b) * 20f < Vector3.Distance(b, c));
			float f = SmoothRandom.Get(10f);
			Host.RunFor(20f);
			Assert.NotEqual(f, SmoothRandom.Get(10f));
		}

		[Fact]
		public void J41_SampleScenesAndTools()
		{
			// The rope demo: the grip pushed by the horizontal axis, the line following the links.
			GameObject rope = Go("Rope");
			LineRenderer line = rope.AddComponent<LineRenderer>();
			GameObject[] links = { Go("Link 0", new Vector3(0f, 5f, 0f), rope.transform), Go("Link 1", new Vector3(0f, 4f, 0f), rope.transform), Go("Grip", new Vector3(0f, 3f, 0f), rope.transform) };
			Rigidbody grip = links[2].AddComponent<Rigidbody>();
			rope.AddComponent<DemoRope>().m_grip = grip;
			// Input is set through the test host; an axis of -1 gives the grip a negative x
			// velocity.
			Input.SetAxis("Horizontal", -1f);
			Host.Step();
			Assert.True(grip.velocity.x < 0f);
			// The line has one point per link.
			Assert.Equal(3, line.positionCount);
			links[2].transform.position = new Vector3(-1f, 3f, 0f);
			Input.SetAxis("Horizontal", 0f);
			Host.Step();
			// The line's last point follows the moved grip.
			Assert.Equal(new Vector3(-1f, 3f, 0f), line.GetPosition(2));

			// The sample character moves on WASD unless its cutscene plays.
			BasicCharacterControls character = Make<BasicCharacterControls>();
			Rigidbody body = character.gameObject.AddComponent<Rigidbody>();
			character.cutscene = Sequence(null, 5f);
			Input.SetKey(KeyCode.W, true);
			Input.SetKey(KeyCode.D, true);
			Host.Step();
			// W and D together give the asserted signs: negative x and positive z.
			Assert.True(body.velocity.x < 0f && body.velocity.z > 0f);
			body.velocity = Vector3.zero;
			character.cutscene.Play();
			// While the sequence assigned to the character plays, the keys no longer move it.
			Host.Step();
			Assert.Equal(Vector3.zero, body.velocity);

			// The terrain scan walks the ground in steps, up a low step, and starts over on each redraw.
			int terrain = LayerMask.NameToLayer("Terrain");
			// Two ground strips: one with its top at 0 from x -1 to 10.5, and one with its top at
			// 0.3 from 10.5 to 120. Each box's centre is half a unit below its top.
			foreach (var (x0, x1, top) in new[] { (-1f, 10.5f, 0f), (10.5f, 120f, 0.3f) })
			{
				GameObject ground = Go("Ground", new Vector3((x0 + x1) / 2f, top - 0.5f, 0f));
				ground.layer = terrain;
				ground.AddComponent<BoxCollider>().size = new Vector3(x1 - x0, 1f, 4f);
			}
			TerrainScan2D scan = Make<TerrainScan2D>();
			scan.transform.position = new Vector3(0f, 2f, 0f);
			Host.Step();
			// Drawn twice, yet the list holds 100 points, so each redraw clears it before
			// scanning.
			scan.SendMessage("OnDrawGizmos");
			scan.SendMessage("OnDrawGizmos");
			var points = (List<Vector3>)Get(scan, "m_groundPoints");
			// Points lie one unit apart from x 0 to 99. They rise to 0.3 at x 11, the first step
			// past the ledge at 10.5.
			Assert.Equal(100, points.Count);
			Near(new Vector3(0f, 0f, 0f), points[0], 0.001f);
			Near(new Vector3(10f, 0f, 0f), points[10], 0.001f);
			Near(new Vector3(11f, 0.3f, 0f), points[11], 0.001f);
			Near(new Vector3(99f, 0.3f, 0f), points[99], 0.001f);

			// The video test plays its movie at the start.
			MovieTexture movie = (MovieTexture)Activator.CreateInstance(typeof(MovieTexture), true);
			// The movie texture is made through its non-public constructor.
			Make<VideoTest>().movTexture = movie;
			Host.Step();
			Assert.True(movie.isPlaying);
		}
	}
}
