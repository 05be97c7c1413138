/*
 * Checks a running race: spawning the vehicles, keyboard driving, a stuck AI car waiting to be
 * restored, AI weapons, restart and exit, and finishing positions. Drive fakes laps by firing a
 * car's waypoint triggers in order. Cars counts every Motorcycle_Controller in the scene, so tests
 * can spot vehicles left behind.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RideTests
{
    static int Cars() { return Object.FindObjectsOfType(typeof(Motorcycle_Controller)).Length; }

    static Motorcycle_Controller Car(int id) { return LevelDetails.getCar(id); }

    /// <summary>The car passes every waypoint of the lap in order, laps times.</summary>
    static void Drive(int car, int laps)
    {
        // Each lap fires triggers waypointholder_0C through waypointholder_7C for the car's
        // current name. The finishing tests drive six laps.
        for (int lap = 0; lap < laps; lap++)
            for (int w = 0; w < 8; w++)
                GameHost.Trigger(Car(car).name, "waypointholder_" + w + "C");
    }

    [Fact]
    public void LoadingSpawnsOneVehiclePerStartPoint()
    {
        TestGame.Start();
        // Going through the title, vehicle select and the briefing loads a race. Slot 0 must be
        // the player and match playerCar, and slot 3 must be an AI car.
        string shown = TestGame.Run("click landenex_intro level_1", "frames 5", "click landenex_vselect play", "frames 3", "click landenex_brief play", "frames 90", "show");
        Assert.Contains("menu: (none)", shown);
        Assert.Contains("car 0: MAINBOOTY_coupe_red(Clone)0 (player)", shown);
        Assert.Contains("car 3: MAINBOOTY_oldschool(Clone)3 (AI)", shown);
        Assert.True(LevelManager.playing);
        Assert.Same(Car(0), Motorcycle_Controller.playerCar);
    }

    [Fact]
    public void HeldKeysDriveTheWheels()
    {
        TestGame.Start();
        TestGame.Ride(2);
        Motorcycle_Controller player = Car(0);
        // W must give forward torque and S reverse torque. The arrows steer the front wheel only,
        // so the rear steer angle stays 0. Space sets both brake flags.
        TestGame.Run("hold W", "frames 20");
        Assert.True(ControlHandler.upDown);
        Assert.True(player.suspensionRL.getMotorTorque() > 100);
        TestGame.Run("release W", "hold S", "frames 30");
        Assert.True(player.suspensionRL.getMotorTorque() < -100);
        TestGame.Run("release S", "hold LeftArrow", "frames 5");
        Assert.True(player.suspensionFL.getSteerAngle() < 0);
        TestGame.Run("release LeftArrow", "hold RightArrow", "frames 5");
        Assert.True(player.suspensionFL.getSteerAngle() > 0);
        Assert.Equal(0f, player.suspensionRL.getSteerAngle());
        TestGame.Run("release RightArrow", "hold Space", "frames 3");
        Assert.True(ControlHandler.specialBrake);
        Assert.True(player.handbrakeDown);

        // a skid that starts in the air leaves no trail
        player.suspensionRL.slipValue = 2f;
        TestGame.Run("frames 1");
        Assert.False(player.suspensionRL.skidz.enabled);
    }

    [Fact]
    public void AHookedCarDropsOnlyOnceThePlayerIsClear()
    {
        TestGame.Start();
        TestGame.Ride(2);
        // Cars 2 and 3 are moved far away so that only the player can be near car 1. After
        // doUnstick(true), the player is placed on car 1's body, which keeps it waiting.
        Car(2).transform.position = new Vector3(2000, 0, 0);
        Car(3).transform.position = new Vector3(3000, 0, 0);
        Car(1).doUnstick(true);
        Car(0).transform.position = Car(1).body.position;
        TestGame.Run("frames 90");
        Assert.True(Car(1).isWaitingForRestore);
        // Moving the player 500 back along z must let car 1 drop within two frames.
        Car(0).transform.position = new Vector3(0, 0, -500);
        TestGame.Run("frames 2");
        Assert.False(Car(1).isWaitingForRestore);
    }

    [Fact]
    public void AICarsDriveAndFireWhatTheyPickUp()
    {
        TestGame.Start();
        TestGame.Ride(2);
        // After 30 frames the AI car has torque while the idle player has none. After a pickup,
        // the AI car must have used up its weapon within 400 more frames.
        TestGame.Run("frames 30");
        Assert.True(Car(1).suspensionRL.getMotorTorque() > 100);
        Assert.Equal(0f, Car(0).suspensionRL.getMotorTorque());
        GameHost.Trigger(Car(1).name, "pickup");
        TestGame.Run("frames 120");
        Assert.NotEqual(Motorcycle_Controller.WeaponType.weapon_none, Car(1).currentWeapon);
        Assert.DoesNotContain("EXCEPTION", TestGame.Run("frames 400"));
        Assert.Equal(Motorcycle_Controller.WeaponType.weapon_none, Car(1).currentWeapon);
    }

    [Fact]
    public void RestartAndExitLeaveOneSetOfVehicles()
    {
        TestGame.Start();
        TestGame.Ride(2);
        // Restart must still leave four cars, and exit must remove them all, so neither leaves an
        // extra set behind.
        Assert.Equal(4, Cars());
        TestGame.Run("click ControlHandler global_restart", "frames 90");
        Assert.Equal(4, Cars());
        TestGame.Run("click ControlHandler global_exit", "frames 3");
        Assert.Equal(0, Cars());
    }

    [Fact]
    public void FinishingInFirstPassesTheLevelOnce()
    {
        TestGame.Start();
        TestGame.Ride(2);
        // Six laps by the player alone put it first. The passed screen must appear within 160
        // frames, and after 400 more frames num_levels_completed must be 1, so the pass counts
        // only once.
        Drive(0, 6);
        Assert.Contains("playing level 2", TestGame.Run("frames 2", "show"));
        Assert.Equal(1, RaceManager.getPositionForCompetitor(0));
        Assert.DoesNotContain("EXCEPTION", TestGame.Run("frames 160"));
        Assert.Equal("landenex_levelpassed", TestGame.Menu);
        Assert.DoesNotContain("EXCEPTION", TestGame.Run("frames 400"));
        Assert.Equal(1, PlayerPrefs.GetInt("num_levels_completed"));
    }

    [Fact]
    public void FinishingThirdFailsTheLevel()
    {
        TestGame.Start();
        TestGame.Ride(2);
        // Cars 1 and 3 finish first, ten frames apart, so the player places third or lower and the
        // failed screen follows.
        Drive(1, 6);
        TestGame.Run("frames 10");
        Drive(3, 6);
        TestGame.Run("frames 10");
        Drive(0, 6);
        TestGame.Run("frames 2");
        Assert.True(RaceManager.getPositionForCompetitor(0) >= 3);
        TestGame.Run("frames 200");
        Assert.Equal("landenex_levelfailed", TestGame.Menu);
    }
}
