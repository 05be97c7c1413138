/*
 * Drives the running game through text commands and asserts on the state those commands change:
 * control flags, wheel torque and steer angles, tutorial hints, hoop order, respawns, weapons,
 * gadgets, the camera and finishing a level. Each test first calls TestGame.Start, sometimes with
 * setting strings, then TestGame.Ride to enter a level. Player looks up car 0 on every access, so
 * it only resolves after Ride. Trigger builds its command from Player's current name. Commands
 * given to one Run call run in order, and the frames steps advance the game between inputs.
 */
using UnityEngine;
using Xunit;

public class GameplayTests
{
    /// <summary>
    /// Fetched again on every access rather than stored, so after a second Ride or a restart it
    /// returns whichever car holds slot 0 in the new level.
    /// </summary>
    static Motorcycle_Controller Player { get { return LevelDetails.getCar(0); } }

    /// <summary>
    /// Joins the player's object name and the target b into one trigger command and returns Run's
    /// output text, which the callers here ignore.
    /// </summary>
    static string Trigger(string b) { return TestGame.Run("trigger " + Player.name + " " + b); }

    [Fact]
    public void SticksDriveAndSteer()
    {
        // Tilt is switched off at start so that any steering in this test has to come from the
        // touch sticks.
        TestGame.Start("tilt_enabled=0");
        TestGame.Ride(2);
        // Touch id 2 is pressed, held for two frames, then dragged 100 along the second
        // coordinate, and three more frames pass before the throttle checks read the result.
        TestGame.Run("touch 2 952 235", "frames 2", "touch 2 952 335", "frames 3");
        Assert.True(ControlHandler.throttleAmount > 0.9f);
        Assert.True(ControlHandler.throttleDown);
        // A second touch id drags 78 along the first coordinate (328 to 250), which the test
        // expects to read as left with a horizontal amount above 0.7.
        TestGame.Run("touch 1 328 235", "frames 2", "touch 1 250 235", "frames 3");
        Assert.True(ControlHandler.leftDown);
        Assert.True(ControlHandler.horzAmount > 0.7f);
        // Moving touch 1 to 335 on the second coordinate and waiting 20 frames is expected to set
        // upDown and build rear wheel torque above 100.
        TestGame.Run("touch 1 328 335", "frames 20");
        Assert.True(ControlHandler.upDown);
        Assert.True(Player.suspensionRL.getMotorTorque() > 100);
    }

    [Fact]
    public void TiltSteers()
    {
        TestGame.Start();
        TestGame.Ride(2);
        // W is held for ten frames before the tilt is applied. A tilt of 0.5 on the first axis is
        // then expected to steer right, with a positive front steer angle.
        TestGame.Run("hold W", "frames 10", "tilt 0.5 0", "frames 5");
        Assert.True(ControlHandler.rightDown);
        Assert.True(Player.suspensionFL.getSteerAngle() > 0);
        // Flipping the sign of the tilt must turn the front steer angle negative within three
        // frames.
        TestGame.Run("tilt -0.5 0", "frames 3");
        Assert.True(Player.suspensionFL.getSteerAngle() < 0);
    }

    [Fact]
    public void TutorialHintsFollowThePlayer()
    {
        TestGame.Start();
        TestGame.Ride(1);
        // After 80 frames in level 1 the first hint is shown and the game pauses for it, so the
        // tutorial waits for throttle input.
        Assert.Contains("hint: Push the throttle to full!", TestGame.Run("frames 80", "show"));
        Assert.True(Persistent.isPausedForHint);
        // Dragging the throttle stick clears isPausedForHint. The next hint appears only after a
        // further 150 frames.
        TestGame.Run("touch 1 952 235", "frames 2", "touch 1 952 335", "frames 20");
        Assert.False(Persistent.isPausedForHint);
        Assert.Contains("hint: Tilt back to take off.", TestGame.Run("frames 150", "show"));
        // Tilting back by 0.8 on the second axis for 300 frames brings up the waypoint hint. The
        // assertion matches only the start of that text.
        Assert.Contains("hint: Hit every waypoint for a", TestGame.Run("tilt 0 0.8", "frames 300", "show"));
    }

    [Fact]
    public void RingsInOrderEarnTheThirdStar()
    {
        TestGame.Start();
        TestGame.Ride(3);
        // Triggering hoops in id order 0, 1, 2 is expected to count three collected and none
        // missed.
        Trigger("PlaneHoop:0");
        Trigger("PlaneHoop:1");
        Trigger("PlaneHoop:2");
        Assert.True(LoopScript.did_get_all_loops);
        Assert.False(LoopScript.missed_one_hoop);
        Assert.Equal(3, LoopScript.numCollected);

        // Riding level 3 again must reset the hoop flags, or did_get_all_loops would still be true
        // from the first run. Taking hoop 2 first marks a miss, and currentId is expected to stay
        // 3 after the late hoop 0.
        TestGame.Ride(3);
        Trigger("PlaneHoop:2");
        Assert.True(LoopScript.missed_one_hoop);
        Assert.False(LoopScript.did_get_all_loops);
        Trigger("PlaneHoop:0");
        Assert.Equal(3, LoopScript.currentId);
    }

    [Fact]
    public void OutOfBoundsPutsTheBikeBackOnAWaypoint()
    {
        TestGame.Start();
        TestGame.Ride(2);
        // The bike is placed at (500, 0, 500), about 707 from the origin. After the oob trigger
        // and 90 frames it must be within 200, which the test treats as a waypoint respawn.
        Player.transform.position = new Vector3(500, 0, 500);
        Trigger("oob");
        TestGame.Run("frames 90");
        Assert.True(Player.transform.position.magnitude < 200);
        // A 90 degree roll followed by a recover click must level the bike. The check accepts
        // values on both sides of zero because a small negative Euler z angle reads close to 360.
        Player.transform.eulerAngles = new Vector3(0, 0, 90);
        TestGame.Run("click ControlHandler global_recover", "frames 1");
        float roll = Player.transform.eulerAngles.z;
        Assert.True(roll < 1f || roll > 359f);
    }

    [Fact]
    public void APickupGivesARandomWeaponThatFires()
    {
        TestGame.Start();
        TestGame.Ride(1);
        // The same press-and-drag after 80 frames as in the tutorial test, followed by a release,
        // comes before the pickup.
        TestGame.Run("frames 80", "touch 2 952 235", "frames 2", "touch 2 952 335", "frames 3", "untouch 2", "frames 2");
        Trigger("pickup");
        // The 120 frames give time for a random weapon to be assigned. The check fails if the
        // output text for those frames contains EXCEPTION.
        Assert.DoesNotContain("EXCEPTION", TestGame.Run("frames 120"));
        Assert.NotEqual(Motorcycle_Controller.WeaponType.weapon_none, Player.currentWeapon);
        Assert.Equal(CObject.CObjectState.CObjectState_Collected, GameObject.Find("pickup").GetComponent<CObject>().m_state);
        // Firing with the same drag and letting 200 frames pass is expected to use up the weapon,
        // leaving weapon_none.
        Assert.DoesNotContain("EXCEPTION", TestGame.Run("touch 2 952 235", "frames 2", "touch 2 952 335", "frames 200"));
        Assert.Equal(Motorcycle_Controller.WeaponType.weapon_none, Player.currentWeapon);
    }

    [Fact]
    public void TheCannonFliesStraightAndTheOilSlickMakesACarSkid()
    {
        TestGame.Start();
        TestGame.Ride(2);
        // setWeapon with true equips the cannon directly, with no pickup involved.
        Player.setWeapon(Motorcycle_Controller.WeaponType.weapon_cannon, true);
        TestGame.Run("touch 2 952 235", "frames 2", "touch 2 952 335", "frames 3", "untouch 2");
        // Takes the first Missile found, so the shot just fired must be the only Missile in the
        // scene.
        Missile shot = (Missile)Object.FindObjectsOfType(typeof(Missile))[0];
        // The cannon shot is expected to move at a speed of 74, checked to one decimal place.
        Assert.Equal(74f, shot.rigidbody.velocity.magnitude, 1);

        Player.setWeapon(Motorcycle_Controller.WeaponType.weapon_oilslick, true);
        TestGame.Run("touch 2 952 235", "frames 2", "touch 2 952 335", "frames 30", "untouch 2");
        // The oil slick is spawned as a Stopper. Car 1 is given a speed of 10, and the slick's
        // OnTriggerEnter is sent that car's body collider instead of waiting for a real collision.
        Stopper slick = (Stopper)Object.FindObjectsOfType(typeof(Stopper))[0];
        Motorcycle_Controller car = LevelDetails.getCar(1);
        car.rigidbody.velocity = new Vector3(0, 0, 10);
        EngineHost.SendMessage(slick.gameObject, "OnTriggerEnter", TestGame.Child(car.transform, "body").GetComponent<Collider>());
        // The skid must end 2.222 seconds from now, and the car keeps its speed of 10.
        Assert.Equal(Time.time + 2.222f, car.weaponSkidTime, 2);
        Assert.Equal(10f, car.rigidbody.velocity.magnitude, 1);

        Player.setWeapon(Motorcycle_Controller.WeaponType.weapon_boost, true);
        TestGame.Run("touch 2 952 235", "frames 2", "touch 2 952 335");
        // For the boost, the largest camera roll over ten frames is tracked. Angles above 180 are
        // folded to their distance from 360, so 359.5 counts as 0.5.
        float roll = 0;
        for (int i = 0; i < 10; i++)
        {
            TestGame.Run("frames 1");
            float z = CameraFollow2D.self.transform.eulerAngles.z;
            roll = System.Math.Max(roll, z > 180 ? 360 - z : z);
        }
        Assert.True(roll > 0.3f);
    }

    [Fact]
    public void GadgetsMoveTheBike()
    {
        TestGame.Start();
        TestGame.Ride(2);
        // The portal is expected to place the bike at exactly (-20, 0, 60).
        Trigger("portal_in");
        Assert.Equal(new Vector3(-20, 0, 60), Player.transform.position);
        TestGame.Run("frames 1");
        // One frame later the camera yaw must be near zero, allowing for wrap near 360, and its
        // pitch must be between 5 and 30.
        Vector3 view = CameraFollow2D.self.transform.eulerAngles;
        Assert.True(view.y < 1 || view.y > 359);
        Assert.InRange(view.x, 5f, 30f);
        // The triggers named 40 and 20 must set the speed to those numbers. Velocity is reset to 5
        // along z before each one, so a result cannot carry over from the previous trigger.
        Trigger("40");
        Assert.Equal(40f, Player.rigidbody.velocity.magnitude, 1);
        Player.rigidbody.velocity = new Vector3(0, 0, 5);
        Trigger("20");
        Assert.Equal(20f, Player.rigidbody.velocity.magnitude, 1);
        Player.rigidbody.velocity = new Vector3(0, 0, 5);
        // The trigger named 15 must give an exact velocity of -15 along z, reversing the 5 set
        // just before it.
        Trigger("15");
        Assert.Equal(new Vector3(0, 0, -15), Player.rigidbody.velocity);
        // The flipper must leave the bike at a speed of 25.
        Trigger("flipper");
        Assert.Equal(25f, Player.rigidbody.velocity.magnitude, 1);
    }

    [Fact]
    public void APortalMovesTheBikeAgainAfterItsResetTime()
    {
        TestGame.Start();
        TestGame.Ride(2);
        Trigger("portal_in");
        // The bike is moved back to the origin so that a second teleport can be seen. The 70
        // frames are expected to outlast the portal's reset time.
        Player.transform.position = Vector3.zero;
        TestGame.Run("frames 70");
        Trigger("portal_in");
        Assert.Equal(new Vector3(-20, 0, 60), Player.transform.position);
    }

    [Fact]
    public void CameraFollowsThePlayerAndVTogglesTheCabin()
    {
        TestGame.Start();
        TestGame.Ride(2);
        // The camera's position target must be the player's own camTargPos transform.
        Assert.Same(Player.camTargPos.transform, CameraFollow2D.self.camPosTarget);
        // Moving the mouse 100 along x between two five-frame waits is expected to leave an orbit
        // offset of -50.
        TestGame.Run("mouse 600 500", "frames 5", "mouse 700 500", "frames 5");
        Assert.Equal(-50f, CameraFollow2D.orbitOffset, 1);
        bool cabin = Player.getCabin();
        // V must flip the cabin view compared with the value read just before.
        TestGame.Run("key V");
        Assert.NotEqual(cabin, Player.getCabin());
        // Opening the options and then pressing play on the pause menu must leave the rear view
        // shown.
        TestGame.Run("frames 2", "click ControlHandler global_options", "frames 3", "click landenex_pausemenu play", "frames 3");
        Assert.True(LandenexHud.self.GUI_RearView.gameObject.activeSelf);
        // V toggles the view back. The gravity trigger plus 90 frames must roll the camera to 180.
        TestGame.Run("key V");
        Trigger("gravity");
        TestGame.Run("frames 90");
        Assert.Equal(180f, CameraFollow2D.self.transform.eulerAngles.z, 0);
        // setOsPlane must turn the cabin off and set the camera label to the rear setting.
        ControlHandler.setOsPlane();
        Assert.False(Player.getCabin());
        Assert.Equal("Camera:\nRear", ControlHandler.self.camText.text);
    }

    [Fact]
    public void StoppingOnTheGroundAtTheGoalCompletesTheLevel()
    {
        // levelMax=3 makes level 3 the newest open level, so passing it is expected to raise
        // levelMax to 4.
        TestGame.Start("levelMax=3");
        TestGame.Ride(3);
        // With the ground command on, velocity is zeroed before each frame so the bike stays
        // stopped. At 20 units past the goal along z, five frames are not enough to finish.
        TestGame.Run("ground on");
        Player.transform.position = GameObject.Find("goal").transform.position + new Vector3(0, 0, 20);
        for (int i = 0; i < 5; i++)
        {
            Player.rigidbody.velocity = Vector3.zero;
            TestGame.Run("frames 1");
        }
        Assert.True(LevelManager.playing);
        // At 3 units from the goal the level must end within five frames. The loop stops as soon
        // as playing turns false.
        Player.transform.position = GameObject.Find("goal").transform.position + new Vector3(0, 0, 3);
        for (int i = 0; i < 5 && LevelManager.playing; i++)
        {
            Player.rigidbody.velocity = Vector3.zero;
            TestGame.Run("frames 1");
        }
        Assert.False(LevelManager.playing);
        Assert.Equal(4, PlayerPrefs.GetInt("levelMax"));
    }
}
