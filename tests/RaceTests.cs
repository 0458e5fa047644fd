/*
 * Runs the Game scene to check the race itself: countdown and vehicle spawn, the time limit,
 * keyboard and button input, wheel and lean physics, boost, crash and finish handling, pause, and
 * the level props. Many tests start from Race() and simulate trigger or collision messages with
 * Contact between named objects. They call Run or Engine.Step between actions and read state from
 * the MenuManager, Motorcycle_Controller and CameraController instances.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests : World
{
    [Fact]
    public void Race_counts_down_spawns_the_vehicle_and_times_out_into_a_crash()
    {
        // Level index 0 is labelled Level 1 and spawns one LEVEL1 and one ATV0 clone.
        LevelSelectionScript.levelIndexNo = 0;
        Start("Game");
        var menu = MenuManager.Instance;
        // At 2.5 s the load screen shows 2 and the rear wheel is frozen. By 4.5 s the label reads
        // GO, the game screen is up, the wheel turns freely, and the vehicle sits at y 2 with 56 s
        // on the clock and 250 m to go.
        Run(2.5f);
        Assert.True(menu._LoadScreen.activeSelf);
        Assert.Equal("2", menu._LoadingLabel.text);
        Assert.True(Motorcycle_Controller.Instance.rearWheel.freezeRotation);
        Run(2f);
        Assert.Equal("GO", menu._LoadingLabel.text);
        Assert.False(menu._LoadScreen.activeSelf);
        Assert.True(menu._GameScreen2.activeSelf);
        Assert.Equal("Level 1", menu._LevelLabel.text);
        var bike = Motorcycle_Controller.Instance;
        Assert.Equal("ATV0(Clone)", bike.gameObject.name);
        Assert.Equal(2f, bike.transform.position.y);
        Assert.False(bike.rearWheel.freezeRotation);
        Assert.Equal("Time 00:56", menu._TimeLabel.text);
        Assert.Equal("Distance To Finish: 250m", menu._DistanceLabel.text);
        var view = Find<CameraController>().transform;
        // This camera-to-body offset must be the same after PlayAgain, so a restart keeps the
        // camera framing.
        var offset = view.position - bike.body.transform.position;

        // Holding UpArrow sets accelerate and spins the rear wheel, and releasing it clears
        // accelerate on the next step.
        Engine.Press(KeyCode.UpArrow);
        Run(0.5f);
        Assert.True(bike.accelerate);
        Assert.True(bike.rearWheel.angularVelocity.magnitude > 0);
        Engine.Release(KeyCode.UpArrow);
        Engine.Step();
        Assert.False(bike.accelerate);

        bike.transform.position = new Vector3(100, 2, 0);
        // With 56 s allowed, the crash screen is still hidden about 54.5 s after GO and shows by
        // about 56 s, so running out of time ends the race as a crash.
        Run(54f);
        Assert.False(menu._CrashedScreen.activeSelf);
        Run(1.5f);
        Assert.True(menu._CrashedScreen.activeSelf);
        Assert.False(menu._GameScreen2.activeSelf);

        // PlayAgain must rebuild the race without duplicates: exactly one level and one vehicle
        // clone, music unmuted, the clock back at 00:56 and no ERROR logged.
        menu.PlayAgain();
        Run(4.5f);
        Assert.False(menu._CrashedScreen.activeSelf);
        Assert.True(menu._GameScreen2.activeSelf);
        Assert.Equal("Time 00:56", menu._TimeLabel.text);
        Assert.Equal(1, Engine.objects.Count(g => g.name == "LEVEL1(Clone)"));
        Assert.Equal(1, Engine.objects.Count(g => g.name == "ATV0(Clone)"));
        Assert.False(Named("InGameBgSound").GetComponent<AudioSource>().mute);
        Assert.Equal(offset, view.position - Motorcycle_Controller.Instance.body.transform.position);
        Assert.Equal(0, Logged("ERROR"));
    }

    [Fact]
    public void Race_keys_restart_and_pause_and_the_sound_button_toggles()
    {
        var menu = Race();
        // SoundButton toggles the label and AudioListener.volume between Off with 0 and On with 1.
        menu.SoundButton();
        Assert.Equal(("Sound: Off", 0f), (menu._SoundLabel.text, AudioListener.volume));
        menu.SoundButton();
        Assert.Equal(("Sound: On", 1f), (menu._SoundLabel.text, AudioListener.volume));
        // W accelerates as UpArrow does. R reloads Game, the second load in the log, and Escape on
        // the reloaded scene shows the pause screen and hides the game screen.
        Engine.Press(KeyCode.W);
        Engine.Step();
        Assert.True(Motorcycle_Controller.Instance.accelerate);
        Engine.Press(KeyCode.R);
        Run(0.1f);
        Assert.Equal(2, Logged("Loaded scene Game"));
        Run(4.5f);
        menu = MenuManager.Instance;
        Engine.Press(KeyCode.Escape);
        Engine.Step();
        Assert.True(menu._PausedScreen.activeSelf);
        Assert.False(menu._GameScreen2.activeSelf);
    }

    [Fact]
    public void Vehicle_throttle_and_brake_spin_the_wheels_up_to_the_cap_and_a_crash_frees_the_rider()
    {
        var menu = Race();
        var bike = Motorcycle_Controller.Instance;
        var camera = CameraController.Instance.transform;
        Assert.Equal(bike.body.transform, CameraController.Instance._Target);
        // Moving the body 10 units along x puts the camera at x 10 after a single step.
        bike.body.transform.localPosition = bike.body.transform.localPosition + new Vector3(10, 0, 0);
        Engine.Step();
        Assert.Equal(10, camera.position.x, 3);

        // Braking for 2 s settles the rear wheel at +30 with exhaust rate 1. Accelerating for 4 s
        // drives both wheels to -60, the cap, with exhaust rate 20, throttle volume 1, idle silent
        // and pitch above 1.
        menu.BrakeStart();
        Run(2f);
        Assert.Equal(30, bike.rearWheel.angularVelocity.z, 0);
        Assert.Equal(1, bike.exhaustParticle.emission.rateOverTime);
        menu.BrakeStop();
        menu.AccelerateStart();
        Run(4f);
        Assert.Equal(-60, bike.rearWheel.angularVelocity.z, 3);
        Assert.Equal(-60, bike.frontWheel.angularVelocity.z, 3);
        Assert.Equal(20, bike.exhaustParticle.emission.rateOverTime);
        Assert.Equal((1f, 0f), (bike._ThrottleAudio.volume, bike._IdleAudio.volume));
        Assert.InRange(bike._ThrottleAudio.pitch, 1.01f, 1.5f);
        // On release the throttle volume drops to 0.5 and idle rises to 0.2 on the next step.
        menu.AccelerateStop();
        Engine.Step();
        Assert.Equal((0.5f, 0.2f), (bike._ThrottleAudio.volume, bike._IdleAudio.volume));

        var rest = camera.position;
        // A crash removes control and the camera target, makes every rider rigidbody non-kinematic
        // and frees the body's constraints. The camera moves off its spot on the next step and is
        // back within a second, and throttle input no longer sets accelerate or turns the wheel.
        bike.Crashed();
        Assert.False(bike.isControllable);
        Assert.Null(CameraController.Instance._Target);
        Assert.All(bike.rider.GetComponentsInChildren<Rigidbody>(), limb => Assert.False(limb.isKinematic));
        Assert.Equal(RigidbodyConstraints.None, bike.body.constraints);
        Assert.True(menu._CrashedScreen.activeSelf);
        Engine.Step();
        Assert.NotEqual(rest, camera.position);
        Run(1f);
        Assert.Equal(rest, camera.position);
        menu.AccelerateStart();
        Run(0.1f);
        Assert.False(bike.accelerate);
        Assert.Equal(0, bike.rearWheel.angularVelocity.magnitude);
    }

    [Fact]
    public void Vehicle_leans_harder_on_the_ground_than_in_the_air_and_boost_lasts_two_seconds()
    {
        var menu = Race();
        var bike = Motorcycle_Controller.Instance;
        // A grounded left lean for 0.2 s must give 0.08 (10*20*0.02*0.02). The airborne right lean
        // then takes off 10*10*0.02*0.02 = 0.04, half as much, leaving 0.04.
        bike.rearGround = true;
        Engine.Step();
        menu.LeftStart();
        Run(0.2f);
        Assert.True(menu._IsOnGround);
        Assert.Equal(10 * 20 * 0.02f * 0.02f, bike.body.angularVelocity.z, 4);
        bike.rearGround = false;
        menu.LeftStop();
        Engine.Step();
        menu.RightStart();
        Run(0.2f);
        Assert.False(menu._IsOnGround);
        Assert.True(bike.inAir);
        Assert.Equal(10 * 20 * 0.02f * 0.02f - 10 * 10 * 0.02f * 0.02f, bike.body.angularVelocity.z, 4);

        // Boost(2) plays the boost clip and raises both wheels' maximum angular velocity from 60
        // to 120. It is still 120 at 1.9 s and back to 60 by 2.1 s.
        bike.Boost(2f);
        Assert.Equal(menu._BoostClip, menu._SFXSource.lastPlayed);
        Assert.Equal(120, bike.rearWheel.maxAngularVelocity);
        Run(1.9f);
        Assert.Equal(120, bike.frontWheel.maxAngularVelocity);
        Run(0.2f);
        Assert.Equal(60, bike.frontWheel.maxAngularVelocity);
        Assert.Equal(60, bike.rearWheel.maxAngularVelocity);
    }

    [Fact]
    public void Finish_line_stops_control_and_shows_the_win_screen_once()
    {
        var menu = Race();
        var bike = Motorcycle_Controller.Instance;
        var trigger = Named("BodyTrigger");
        // The first finish contact ends control, freezes the wheel and shows the win screen. With
        // that screen hidden by hand, a repeated finish does not show it again, and a later ground
        // contact does not crash the vehicle.
        Contact("OnTriggerEnter", trigger, Named("Finish"));
        Assert.False(bike.isControllable);
        Assert.True(bike.rearWheel.freezeRotation);
        Assert.True(menu._WinScreen.activeSelf);
        Assert.False(menu._GameScreen2.activeSelf);
        menu._WinScreen.SetActive(false);
        Contact("OnTriggerEnter", trigger, Named("Finish"));
        Contact("OnTriggerEnter", trigger, Named("Ground"));
        Assert.False(menu._WinScreen.activeSelf);
        Assert.False(bike.crash);
    }

    [Fact]
    public void Ground_contact_crashes_the_vehicle()
    {
        var menu = Race();
        // A ground contact on BodyTrigger crashes the vehicle, shows the crash screen and logs the
        // name of the object hit.
        Contact("OnTriggerEnter", Named("BodyTrigger"), Named("Ground"));
        Assert.True(Motorcycle_Controller.Instance.crashed);
        Assert.True(menu._CrashedScreen.activeSelf);
        Assert.Equal(1, Logged("Crashed with Ground"));
    }

    [Fact]
    public void Pause_holds_time_and_resume_retry_and_exit_work()
    {
        var menu = Race();
        // Pausing sets timeScale to 0, yet the resume button still scales in within 2 s. The clock
        // label stays the same 5 s later.
        menu.PausePressed();
        var pause = Find<Pause>();
        Run(2f);
        Assert.Equal(1, pause.resumeBtn.transform.localScale.x);
        Assert.Equal(0, Time.timeScale);
        string clock = menu._TimeLabel.text;
        Run(5f);
        Assert.Equal(clock, menu._TimeLabel.text);
        // Resume restores timeScale 1. After 1 s the pause menu is at scale 0 and both game
        // screens are back.
        pause.Resume();
        Assert.Equal(1, Time.timeScale);
        Run(1f);
        Assert.Equal(0, pause.PauseMenu.transform.localScale.x);
        Assert.False(menu._PausedScreen.activeSelf);
        Assert.True(menu._GameScreen1.activeSelf && menu._GameScreen2.activeSelf);

        menu.PausePressed();
        Run(2f);
        // Retry resets timeScale to 1 before reloading Game. Exit from the new scene's Pause loads
        // Menu on the next step.
        pause.Retry();
        Assert.Equal(1, Time.timeScale);
        Engine.Step();
        Assert.Equal(2, Logged("Loaded scene Game"));
        Find<Pause>().Exit();
        Engine.Step();
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void Level_props_bridge_falls_trap_turns_lift_moves_and_crate_sounds()
    {
        Race();
        // BridgeDeck stays constrained when the body hits it, but a hit from Fallobj frees it and
        // BridgePlank. Bridge is then destroyed between 0.9 and 1.1 s later.
        var deck = Named("BridgeDeck");
        var bridge = Named("Bridge");
        Contact("OnCollisionEnter", deck, Named("body"));
        Assert.NotEqual(RigidbodyConstraints.None, deck.GetComponent<Rigidbody>().constraints);
        Contact("OnCollisionEnter", deck, Named("Fallobj"));
        Assert.Equal(RigidbodyConstraints.None, deck.GetComponent<Rigidbody>().constraints);
        Assert.Equal(RigidbodyConstraints.None, Named("BridgePlank").GetComponent<Rigidbody>().constraints);
        Run(0.9f);
        Assert.True(bridge);
        Run(0.2f);
        Assert.False(bridge);

        // After contacts from both wheels, TrapDoor has turned to z 90 and Gear to y -90 within
        // 2.1 s.
        Contact("OnCollisionEnter", Named("Trap"), Named("rear wheel"));
        Contact("OnCollisionEnter", Named("Trap"), Named("front wheel"));
        Run(2.1f);
        Assert.Equal(90, Named("TrapDoor").transform.rotation.eulerAngles.z);
        Assert.Equal(-90, Named("Gear").transform.rotation.eulerAngles.y);

        // The lift stays still with Loopmove disabled until the rear wheel touches LiftTrigger. It
        // then rises 2.5 within a second and holds at that height.
        var lift = Named("Liftbase");
        float y = lift.transform.localPosition.y;
        Run(1f);
        Assert.False(lift.GetComponent<Loopmove>().enabled);
        Assert.Equal(y, lift.transform.localPosition.y);
        Contact("OnTriggerEnter", Named("LiftTrigger"), Named("rear wheel"));
        Run(1f);
        Assert.Equal(y + 2.5f, lift.transform.localPosition.y, 1);
        Run(2f);
        Assert.Equal(y + 2.5f, lift.transform.localPosition.y, 1);

        // A hit from the body makes the crate play one of its _AudioToPlay clips.
        var crate = Named("Crate");
        Contact("OnCollisionEnter", crate, Named("body"));
        Assert.Contains(crate.GetComponent<AudioSource>().lastPlayed, crate.GetComponent<PlaySoundOnCollision>()._AudioToPlay);
    }
}
