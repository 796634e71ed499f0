/*
 * Checks sound effects and music against the sound and music settings by driving the engine in
 * small steps and reading the resulting AudioSource state. Each test switches RFSettings flags,
 * advances simulated time with Engine.Step or Engine.Run, asserts on volume, playing state and
 * object lifetime, and ends by expecting no recorded exceptions. Clip lengths are chosen so that
 * each Run call lands just before or just after a clip's end.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AudioTests : MenuSceneTest
    {
        /// <summary>
        /// Returns null when no source holds a clip of that name, for example once a one-shot
        /// object is gone. SingleOrDefault throws if two sources share the name, so at most one may
        /// match.
        /// </summary>
        private static AudioSource Playing(string clip) =>
            UnityEngine.Object.FindObjectsOfType<AudioSource>().SingleOrDefault(s => s.clip != null && s.clip.name == clip);

        // A1 sound effects
        [Fact]
        public void SoundByNamePlaysItsClipAndStaysSilentWhenSoundIsOff()
        {
            RFSettings.IsSoundEnabled = true;
            // Components are added to the loaded prefab itself, so every instance spawned from it
            // carries an AudioSource and a SoundSwitcher.
            var prefab = Resources.Load<GameObject>("Prefabs/NewSound");
            prefab.AddComponent<AudioSource>();
            prefab.AddComponent<SoundSwitcher>();
            // The clip lengths matter: "win" lasts 1.5 s, so the Run(1.6f) below goes past its
            // end.
            SoundPlayer(Clip("click", 0.2f), Clip("win", 1.5f));

            MySoundPlayer.Instance.Play("win", 0.7f);
            // An unknown name must not spawn a second instance; the single SoundSwitcher checked
            // below proves it.
            MySoundPlayer.Instance.Play("nothing");
            Engine.Step(0.02f);
            var win = Playing("win");
            Assert.True(win.isPlaying);
            Assert.Equal(0.7f, win.volume);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<SoundSwitcher>());
            // 1.6 s is beyond the 1.5 s clip, so no source may still hold "win" afterwards.
            Engine.Run(1.6f);
            Assert.Null(Playing("win"));

            RFSettings.IsSoundEnabled = false;
            MySoundPlayer.Instance.Play("click");
            Engine.Step(0.02f);
            // Single() also requires the finished "win" object to be gone. The "click" object may
            // exist, but it must not play with sound off.
            Assert.False(UnityEngine.Object.FindObjectsOfType<SoundSwitcher>().Single().GetComponent<AudioSource>().isPlaying);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void SoundPlayerPlays2DAnd3DClipsOnlyWithSoundOn()
        {
            RFSettings.IsSoundEnabled = true;
            var prefab = Resources.Load<GameObject>("Prefabs/Custom3DSound");
            prefab.AddComponent<AudioSource>();
            prefab.AddComponent<CustomAudioSource>();
            // The player plays 2D clips through the AudioSource on its own object and builds 3D
            // sounds from CustomSource.
            var go = new GameObject("SoundPlayer");
            var source = go.AddComponent<AudioSource>();
            var player = go.AddComponent<SoundPlayer>();
            player.CustomSource = prefab;
            var hit = Clip("hit", 0.5f);

            player.Play(hit);
            // No engine step comes first, so Play is expected to start the source at once.
            Assert.True(source.isPlaying);
            var at = new Vector3(3, 0, 4);
            var boom = player.Play3D(Clip("boom", 1f), at);
            Engine.Step(0.02f);
            // A spatialBlend of 1 marks the returned source as fully 3D at the given position.
            Assert.Equal(("boom", 1f, at, true), (boom.clip.name, boom.spatialBlend, boom.transform.position, boom.isPlaying));
            // 2.1 s outlasts both "boom" (1 s) and "hit" (0.5 s). Assert.False on boom relies on a
            // destroyed Unity object comparing as false.
            Engine.Run(2.1f);
            Assert.False(boom);
            Assert.False(source.isPlaying);

            RFSettings.IsSoundEnabled = false;
            player.Play(hit);
            Assert.False(source.isPlaying);
            // With sound off, Play3D is expected to return no source at all.
            Assert.Null(player.Play3D(hit, at));
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void LoopingEffectsFollowTheSoundSetting()
        {
            RFSettings.IsSoundEnabled = true;
            UserSettings.SetSoundVolume(0.5f);
            var weapon = Ui<AudioSource>("Weapon");
            weapon.gameObject.AddComponent<SoundWeaponController>().Idle = Clip("saw_idle", 3f);
            var engine = Ui<AudioSource>("Engine");
            engine.gameObject.AddComponent<SoundCostil>();
            Engine.Step(0.02f);
            // With a user volume of 0.5, the weapon is expected at 0.4 and the engine at the full
            // 0.5.
            Assert.Equal((0.4f, 0.5f), (weapon.volume, engine.volume));
            RFSettings.IsSoundEnabled = false;
            // The controllers get 1.1 s to react to the switch.
            Engine.Run(1.1f);
            Assert.Equal((0f, 0f), (weapon.volume, engine.volume));
            RFSettings.IsSoundEnabled = true;
            Engine.Run(1.1f);
            Assert.Equal((0.4f, 0.5f), (weapon.volume, engine.volume));

            // The volume bar mutes the volume itself and gives it back.
            var bar = Ui<UIProgressBar>("VolumeBar");
            // The bar gets a foreground widget before SoundVolumeBar is added.
            bar.foregroundWidget = bar.gameObject.AddComponent<UIWidget>();
            bar.gameObject.AddComponent<SoundVolumeBar>();
            Engine.Step(0.02f);
            Assert.Equal(0.5f, bar.value);
            RFSettings.IsSoundEnabled = false;
            // No engine step comes between the switch and the assertion, so the bar and the stored
            // volume must react at once.
            Assert.Equal((0f, 0f), (bar.value, UserSettings.SoundVolume));
            RFSettings.IsSoundEnabled = true;
            Assert.Equal((0.5f, 0.5f), (bar.value, UserSettings.SoundVolume));
            Assert.Empty(Exceptions);
        }

        // A2 music
        [Fact]
        public void MenuMusicFadesInOnMenuAndLoadingFollowsTheSettingAndPausesInBattle()
        {
            RFSettings.IsMusicEnabled = true;
            var tracks = new[] { Clip("menu_a", 100f), Clip("menu_b", 100f) };
            // Created inactive so the components are in place before activation.
            var go = Go("Music", false);
            var music = go.AddComponent<AudioSource>();
            go.AddComponent<Music_menu_loading>().Set("MenuTrack", tracks).Set("LoadingTracks", Clip("loading", 100f));
            go.SetActive(true);
            Engine.Step(0.02f);
            UnityEngine.SceneManagement.SceneManager.LoadScene("loading");
            Engine.Run(0.5f);
            Assert.Contains(music.clip, tracks);
            Assert.True(music.isPlaying);
            Assert.Equal(0.3f, music.volume);

            RFSettings.IsMusicEnabled = false;
            // A single step must be enough to stop or restart the music.
            Engine.Step(0.02f);
            Assert.False(music.isPlaying);
            RFSettings.IsMusicEnabled = true;
            Engine.Step(0.02f);
            Assert.True(music.isPlaying);

            var track = music.clip;
            UnityEngine.SceneManagement.SceneManager.LoadScene("game2");
            Engine.Run(0.2f);
            Assert.False(music.isPlaying);
            UnityEngine.SceneManagement.SceneManager.LoadScene("menu");
            Engine.Run(0.2f);
            Assert.True(music.isPlaying);
            // The same clip object must resume after the battle scene, not a newly picked track.
            Assert.Same(track, music.clip);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void MusicTrackFadesInFollowsTheMusicSettingAndFadesOutAtItsEnd()
        {
            RFSettings.IsMusicEnabled = true;
            UserSettings.SetMusicVolume(0.8f);
            // The final volume is the player's Volume times the user's music volume: 0.5 × 0.8 =
            // 0.4, and later 0.5 × 0.5 = 0.25.
            Spawn<MusicPlayer>(("Volume", 0.5f));
            var go = Go("Track", false);
            var source = go.AddComponent<AudioSource>();
            go.AddComponent<CustomMusicSource>().Clip = Clip("battle", 10f);
            go.SetActive(true);
            Engine.Run(0.1f);
            Assert.True(source.isPlaying);
            // After only 0.1 s the track is still fading in, so its volume stays under 0.1.
            Assert.InRange(source.volume, 0f, 0.1f);
            Engine.Run(2f);
            Assert.Equal(0.4f, source.volume, 4);

            UserSettings.SetMusicVolume(0.5f);
            // Changing the user volume applies without an engine step.
            Assert.Equal(0.25f, source.volume, 4);
            RFSettings.IsMusicEnabled = false;
            Engine.Run(2f);
            Assert.Equal(0f, source.volume);
            RFSettings.IsMusicEnabled = true;
            Assert.Equal(0.25f, source.volume, 4);

            // 0.1 + 2 + 2 + 5 = 9.1 s into the 10 s clip, so the track is expected to be fading
            // out.
            Engine.Run(5f);
            Assert.True(source.volume < 0.25f);
            Engine.Run(2f);
            // At 11.1 s the clip has ended and its object must be destroyed.
            Assert.False(go);

            // A track started with music off stays silent, also when the battle resumes.
            RFSettings.IsMusicEnabled = false;
            Spawn<NGameMenu>();
            var off = Go("Off", false);
            var quiet = off.AddComponent<AudioSource>();
            off.AddComponent<CustomMusicSource>().Clip = Clip("battle", 10f);
            off.SetActive(true);
            Engine.Run(0.5f);
            Assert.Equal(0f, quiet.volume);
            // SendMessage calls HandleResumeEvent on every component of the object; resuming must
            // not lift the muted volume.
            off.SendMessage("HandleResumeEvent");
            Engine.Run(2f);
            Assert.Equal(0f, quiet.volume);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void BattleTrackPausesWithTheGame()
        {
            // Offline mode is set before the menu spawns.
            LoginToServer.GameMode = LoginToServer.GameModes.Offline;
            var menu = Spawn<NGameMenu>();
            var go = Go("BattleMusic", false);
            var source = go.AddComponent<AudioSource>();
            go.AddComponent<RandomTrack>().AllClips = new[] { Clip("arena", 60f) };
            go.SetActive(true);
            Engine.Step(0.02f);
            Assert.Equal(("arena", true), (source.clip.name, source.isPlaying));
            // Pausing through the menu must stop the battle track within one step, and resuming
            // must restart it.
            menu.OnPauseButton_Click();
            Engine.Step(0.02f);
            Assert.False(source.isPlaying);
            menu.OnPlayBackButton_Click();
            Engine.Step(0.02f);
            Assert.True(source.isPlaying);
            Assert.Empty(Exceptions);
        }
    }
}
