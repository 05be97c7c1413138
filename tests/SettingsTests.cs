/*
 * Drives the game through TestGame, which boots it as a fresh process would and feeds it typed
 * commands, to check control settings, the pause menu, language choice, sounds, the day-night
 * cycle and moving level decor. Each test calls TestGame.Start first, so it gets a new prefs file
 * and statics reset to their initial values. Only the first test reboots with Boot, which keeps
 * the same prefs file, so anything it reads afterwards must have been saved.
 */
using UnityEngine;
using Xunit;

public class SettingsTests
{

    [Fact]
    public void ControlSettingsComeBackOnTheNextStart()
    {
        TestGame.Start();
        // A click command names the menu and then the control, and "frames N" advances the game so
        // the click takes effect.
        TestGame.Run("click landenex_intro play", "frames 3", "click landenex_tiltselect cb_righthanded", "frames 2");
        ControlHandler.setTilt(false);
        UISprite stick = ControlHandler.self.joystick.GetComponent<UISprite>();
        // Relative 0 pins the stick's left edge to the left of the screen, and left-handed mode
        // moves it to 1.
        Assert.Equal(0f, stick.leftAnchor.relative);
        ControlHandler.setLeftie(true);
        Assert.Equal(1f, stick.leftAnchor.relative);
        ControlHandler.setLeftie(false);
        UISprite bar = new GameObject("bar").AddComponent<UISprite>();
        bar.leftAnchor.Set(0, 20);
        bar.rightAnchor.Set(1, -50);
        bar.gameObject.AddComponent<UISwitchable>().setSwitched(true);
        // Switching mirrors the anchors: right (1, -50) becomes left (0, 50), and left (0, 20)
        // becomes right (1, -20).
        Assert.Equal(new[] { 0f, 50, 1, -20 }, new[] { bar.leftAnchor.relative, bar.leftAnchor.absolute, bar.rightAnchor.relative, bar.rightAnchor.absolute });

        // Boot resets every static and reloads from the same prefs file, so these values come from
        // what was saved before, the last calls having turned both off.
        TestGame.Boot();
        Assert.False(ControlHandler.right_enabled);
        Assert.False(ControlHandler.tilt_enabled);
    }

    [Fact]
    public void TiltHidesTheSteeringStickWhileRiding()
    {
        TestGame.Start();
        TestGame.Ride(2);
        ControlHandler.setTilt(false);
        Assert.True(ControlHandler.self.joystick.enabled);
        ControlHandler.setTilt(true);
        Assert.False(ControlHandler.self.joystick.enabled);
        // The tilt choice is stored as the int 1 in PlayerPrefs, not just kept in memory.
        Assert.Equal(1, PlayerPrefs.GetInt("tilt_enabled"));
    }

    [Fact]
    public void PauseCheckboxesHideTheAIAndShowTheirState()
    {
        TestGame.Start();
        TestGame.Ride(2);
        TestGame.Run("click ControlHandler global_options", "frames 3");
        Assert.Equal("landenex_pausemenu", TestGame.Menu);
        // While the pause menu is open, time is frozen at scale 0, and pressing play restores it
        // to 1.
        Assert.Equal(0f, Time.timeScale);
        TestGame.Run("click landenex_pausemenu cb_ai");
        // The car at index 1 loses its body renderer while the car at index 0 keeps it, and Child
        // finds "body" at any depth.
        Assert.False(TestGame.Child(LevelDetails.getCar(1).transform, "body").GetComponent<Renderer>().enabled);
        Assert.True(TestGame.Child(LevelDetails.getCar(0).transform, "body").GetComponent<Renderer>().enabled);
        Assert.True(TestGame.Get<Landenex_PauseMenu>("landenex_pausemenu").cb_shadows.mesh_on.activeSelf);
        TestGame.Run("click landenex_pausemenu play", "frames 3");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(LevelManager.playing);
    }

    [Fact]
    public void LanguageListAndChoice()
    {
        TestGame.Start();
        TestGame.Run("click landenex_intro global_options", "frames 3");
        UIPopupList list = TestGame.Child(GameHost.Menu("landenex_pausemenu").transform, "language").GetComponent<UIPopupList>();
        Assert.Equal(new[] { "English", "Arabic" }, list.items.ToArray());
        TestGame.Run("pick language Arabic");
        Assert.Equal("Arabic", Localization.language);
    }

    [Fact]
    public void ArabicTitleGoesThroughTheFixer()
    {
        TestGame.Start();
        TextMesh title = GameObject.Find("title_ar").GetComponent<TextMesh>();
        // The expected text is written as escapes so the comparison is exact to the code point.
        Assert.Equal("\u0633\u0628\u0627\u0642 \u0662", title.text);
    }

    [Fact]
    public void SoundsPlayByClipAndPauseMutesTheEngine()
    {
        TestGame.Start();
        // Run returns the console output, where each sound played is logged with its clip name.
        Assert.Contains("AudioSource.Play: clip_Ding", TestGame.Run("click landenex_intro buy"));
        TestGame.Start();
        TestGame.Ride(2);
        Motorcycle_Controller player = LevelDetails.getCar(0);
        TestGame.Run("ground on", "trigger " + player.name + " 40", "frames 2");
        // Pitch rises with speed, and once the velocity is zeroed it drops back to exactly 1.
        Assert.True(player.source_engine.pitch > 1.5f);
        player.rigidbody.velocity = Vector3.zero;
        TestGame.Run("frames 2");
        Assert.Equal(1f, player.source_engine.pitch);
        Motorcycle_Controller.pause();
        Assert.Equal(0f, player.source_engine.volume);
    }

    [Fact]
    public void DayNightLightningAndSky()
    {
        TestGame.Start();
        TestGame.Ride(3);
        DayNightManager sky = DayNightManager.self;
        TestGame.Run("frames 30");
        // The last argument is a precision of 3 decimals, and the water gets half the day-night
        // value, the coin all of it, the sky its complement: at 0.6 that is 0.3, 0.6 and 0.4.
        Assert.Equal(sky.dayNight * 0.5f, GameObject.Find("water").GetComponent<Renderer>().material.GetFloat("_Lighting"), 3);
        Assert.Equal(sky.dayNight, GameObject.Find("coin").GetComponent<Renderer>().material.GetFloat("_Lighting"), 3);
        Assert.Equal(1 - sky.dayNight, GameObject.Find("sky").GetComponent<Renderer>().material.GetFloat("_Lighting"), 3);
        // Setting the time by hand turns demo mode off.
        DayNightManager.setTime(0.5f);
        Assert.False(sky.demo);
        // 2500 frames is long enough for the output to include a play of this clip.
        Assert.Contains("AudioSource.Play: clip_Smashed_2", TestGame.Run("frames 2500"));
        DayNightManager.setNight();
        // Assert.Same checks that the skybox uses this exact material instance, not an equal copy.
        Assert.Same(sky.nightMaterial, sky.skyboxCam.sharedMaterial);
        DayNightManager.setDay();
        Assert.Same(sky.dayMaterial, sky.skyboxCam.sharedMaterial);
    }

    [Fact]
    public void LevelDecorMoves()
    {
        TestGame.Start();
        TestGame.Ride(2);
        Material water = GameObject.Find("water").GetComponent<Renderer>().material;
        Vector3 coin = GameObject.Find("coin").transform.localPosition;
        TestGame.Run("frames 20");
        Assert.NotEqual(Vector2.zero, water.GetTextureOffset("_Texture1"));
        Assert.NotEqual(coin.y, GameObject.Find("coin").transform.localPosition.y);
        Particle[] blades = GameObject.Find("grass").GetComponent<ParticleEmitter>().particles;
        // The third grass particle is expected at x 1, z 18.
        Assert.Equal(new Vector2(1, 18), new Vector2(blades[2].position.x, blades[2].position.z));

        // decor that follows the bike: a yaw-only copy, and side portals along X and along Y
        Transform player = LevelDetails.getCar(0).transform;
        CopyCat copy = new GameObject("copy").AddComponent<CopyCat>();
        copy.target = player;
        copy.yawOnly = true;
        SidePortal alongX = new GameObject("alongX").AddComponent<SidePortal>();
        alongX.matchX = true;
        SidePortal alongY = new GameObject("alongY").AddComponent<SidePortal>();
        alongY.matchY = true;
        player.position = new Vector3(10, 5, 20);
        player.eulerAngles = new Vector3(30, 45, 0);
        TestGame.Run("frames 2");
        // Only yaw is copied from the bike's (30, 45, 0), so pitch reads 0 while yaw stays 45,
        // checked to 1 decimal.
        Assert.Equal(0f, copy.transform.eulerAngles.x, 1);
        Assert.Equal(45f, copy.transform.eulerAngles.y, 1);
        // Each portal takes only its matched axis from the bike and leaves the other axes at 0.
        Assert.Equal(new Vector3(10, 0, 0), alongX.transform.position);
        Assert.Equal(new Vector3(0, 6, 0), alongY.transform.position);
    }
}
