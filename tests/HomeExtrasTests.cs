/*
 * Covers the home scene's extras: the timeline of other players and following them, scene music
 * and tap sounds with muting, the clothing debug scene, scaling to the screen with per-scene
 * gravity, and the title and pause flow. Timeline tests pass one server settings string, so the
 * Game harness starts that server once and reuses it. The static others list keeps the index ids
 * of the two seeded players across tests, so seeding runs only once in the test process. Every
 * test still boots its own player to test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeExtrasTests
{
    /// <summary>
    /// The harness keys its servers by this exact string, so any other string, such as the default
    /// empty one, reaches a different server and data file.
    /// </summary>
    const string TimelineServer = "--version 97 --plays 3"; // a server of its own, so only these players show
    /// <summary>
    /// Null until the first BootWithOthers call. Being static, it keeps the seeded ids for later
    /// tests in the same process.
    /// </summary>
    static List<string> others;

    // Boots two other players on the timeline's server once (each saves its nickname), then the player under test.
    static void BootWithOthers()
    {
        if (others == null)
        {
            others = new List<string>();
            // Each nickname gets its own Boot, which means a new device and player. The 0.3 second
            // wait lets the nickname save finish before the next Boot resets the engine.
            foreach (string nick in new[] { "앞사람", "뒷사람" })
            {
                Game.Boot(serverSettings: TimelineServer);
                DataManager.ins.SetNickName(nick);
                Game.Do("wait 0.3");
                // The index ids are kept so the follow checks can name the followed player.
                others.Add(DataManager.ins.GetUserIndexID());
            }
        }
        // This last Boot is the player under test, on the same server as the two others.
        Game.Boot(serverSettings: TimelineServer);
    }

    /// <summary>
    /// Cards come in the depth-first order Game.All walks the hierarchy, which is the on-screen
    /// list order.
    /// </summary>
    static List<TimeLine> Cards() => Game.Active<TimeLine>();

    static string Nick(TimeLine card) => card.nickNameText.text;

    [Fact]
    public void TimelineListsOtherPlayersAndATapOpensTheirHouse()
    {
        BootWithOthers();
        // Unfollowed players appear in the order they signed up, each with its heart off.
        Assert.Equal(new[] { "앞사람", "뒷사람" }, Cards().Take(2).Select(Nick));
        Assert.All(Cards().Take(2), c => Assert.Equal("heart_off", c.heartImage.sprite.name));

        // TimeLine[1] is the second card, the later player.
        Game.Do("click TimeLine[1]");

        Assert.True(Game.Find("HousePanel").activeSelf);
        Assert.Equal("뒷사람", Game.Find("HouseNickName").GetComponent<Text>().text);
        Assert.NotNull(Game.Find("HousePicture(Clone)"));
    }

    [Fact]
    public void HeartFollowsAndUnfollowsAndFollowedPlayersComeFirst()
    {
        BootWithOthers();
        // Tapping the heart on the second card follows that player. The sprite and the saved
        // following state both change.
        Game.Do("call TimeLine[1] TimeLine.ConvertFollowingUser");
        Assert.Equal("heart_on", Cards()[1].heartImage.sprite.name);
        Assert.True(DataManager.ins.GetIsFollowingUser(others[1]));

        // Booting again with the same device and data folder reloads the follow. The followed
        // player now comes first.
        Game.Boot(Game.Device, Game.DataPath, TimelineServer);
        Assert.Equal(new[] { "뒷사람", "앞사람" }, Cards().Take(2).Select(Nick));

        // Card 0 is now the followed player, so a second tap unfollows them.
        Game.Do("call TimeLine[0] TimeLine.ConvertFollowingUser");
        Assert.Equal("heart_off", Cards()[0].heartImage.sprite.name);
        Assert.False(DataManager.ins.GetIsFollowingUser(others[1]));

        // The player's own card: its heart is on and follows no one.
        int own = Cards().FindIndex(c => Nick(c) == DataManager.ins.GetNickName());
        // The player's own card shows its heart on, and tapping it changes neither the heart nor
        // the following list.
        Assert.Equal("heart_on", Cards()[own].heartImage.sprite.name);
        Game.Do("call TimeLine[" + own + "] TimeLine.ConvertFollowingUser");
        Assert.Equal("heart_on", Cards()[own].heartImage.sprite.name);
        Assert.Empty(DataManager.ins.GetRandomFollowingUserList(10));
    }

    [Fact]
    public void MusicFadesBetweenScenesEffectsPlayOnTapsAndBothMute()
    {
        Game.Boot();
        // The BGM source persists across scene loads, so the same reference is checked after each
        // load.
        AudioSource bgm = Game.Find("BGM").GetComponent<AudioSource>();
        Assert.Equal("bgm_Home", bgm.clip.name);
        Assert.True(bgm.isPlaying);

        Game.Do("click GoShop");
        // A tap spawns a SoundEffect clone that plays the click clip.
        AudioSource effect = Game.Find("SoundEffect(Clone)").GetComponent<AudioSource>();
        Assert.Equal("se_Click", effect.clip.name);
        Assert.True(effect.isPlaying);

        Game.Do("call HomeManager HomeManager.LoadTargetScene Gacha");
        // Right after the load call, the home clip is still set with its volume lowered. After 1.2
        // seconds the shop clip plays at full volume, checked to three decimal places.
        Assert.Equal("bgm_Home", bgm.clip.name);
        Assert.True(bgm.volume < 1);
        Game.Do("wait 1.2");
        Assert.Equal("bgm_Shop", bgm.clip.name);
        Assert.Equal(1f, bgm.volume, 3);

        // Both mute toggles are set before a tap. The music is then muted and a tap spawns no
        // effect object.
        Game.Do("call Managers SoundManager.ConvertMuteBGM");
        Game.Do("call Managers SoundManager.ConvertMuteSE");
        Game.Do("call GachaManager GachaManager.LoadHomeScene");
        Game.Do("click GoShop");
        Assert.True(bgm.mute);
        Assert.Null(Game.Find("SoundEffect(Clone)"));
        // Even after a long wait, the muted music is still reported as playing rather than
        // stopped.
        Game.Do("wait 130");
        Assert.True(bgm.isPlaying);

        // The burger stacker's music plays from the first stage; a landing piece's effect plays, then goes.
        Game.Do("call HomeManager HomeManager.LoadTargetScene HamBarGar_Title");
        Game.Do("call TitleManager GameHellStore.TitleManager.LoadPlayScene");
        // Closes the tutorial message so the stage and its music start.
        Game.Do("click TUTOTIALMESSAGE/BackButton");
        Assert.True(Game.Find("PlayManager").GetComponent<AudioSource>().isPlaying);
        Game.Do("click BUN0");
        // Shortly after a bun is placed, its effect plays. A further second of game time removes
        // the effect object.
        Game.Do("wait 0.3");
        Assert.Contains(Game.Active<AudioSource>(), a => a.isPlaying && a.clip.name == "hambargar_PUTSOURCE");
        Game.Do("wait 1");
        Assert.Null(Game.Find("SoundEffect(Clone)"));
    }

    [Fact]
    public void DebugScenePreviewsATypedItemAndSavesTheCatalogue()
    {
        Game.Boot();
        Game.Do("call HomeManager HomeManager.LoadTargetScene CharacterRoom_Debug");
        // The typed item name is what the debug scene looks up.
        Game.Do("type DebugInput 줄무늬 티셔츠");
        Game.Do("call CharacterRoomManager_Debug CharacterRoomManager_Debug.DoPreviewClothing");

        // The preview puts the typed item's part under the Top slot. It is checked by its file
        // name.
        Assert.Equal("31/stripetee.png", Game.Find("Top").transform.GetChild(0).GetComponent<Parts>().GetFileName());

        Game.Do("call CharacterRoomManager_Debug CharacterRoomManager_Debug.AddMakingClothingList");
        // Saving writes res/iteminfo.json under this game's data folder, with one entry per
        // clothing in the full list, including item 310011.
        var saved = JsonConvert.DeserializeObject<Dictionary<int, object>>(File.ReadAllText(Path.Combine(Game.DataPath, "res", "iteminfo.json")));
        Assert.Equal(SourceManager.ins.GetTotalClothingList().Count, saved.Count);
        Assert.Contains(310011, saved.Keys);
    }

    [Fact]
    public void RootScalesToTheScreenAndGravityFollowsTheScene()
    {
        Game.Boot();
        // The screen size is set only around the scene load and cleared in finally, so later boots
        // in the process get the default screen.
        Environment.SetEnvironmentVariable("STANDIN_SCREEN", "720x1280");
        try
        {
            Game.Do("call HomeManager HomeManager.LoadTargetScene HamBarGar_Play");
            // A 1280-pixel-high screen scales the root by 1280/1920 ≈ 0.6667, and gravity scales
            // by the same factor: -24 × 0.6667 = -16.
            Assert.Equal(1280 / 1920f, Game.Find("Root").transform.localScale.y, 4);
            Assert.Equal(-24 * 1280 / 1920f, Physics2D.gravity.y, 4);
        }
        finally
        {
            Environment.SetEnvironmentVariable("STANDIN_SCREEN", null);
        }

        Game.Do("call PlayManager GameHamBarGar.PlayManager.LoadHomeScene");
        Game.Do("call HomeManager HomeManager.LoadTargetScene Gacha");
        // Leaving the burger scene for Gacha puts gravity back to -9.81.
        Assert.Equal(-9.81f, Physics2D.gravity.y, 4);
    }

    [Fact]
    public void TitleTapPlaysPauseResumesBackReturnsAndQuitEnds()
    {
        Game.Boot();
        Game.Do("call HomeManager HomeManager.LoadTargetScene Title");
        Game.Do("click Title");
        Assert.Equal("Play", Game.Scene);

        // The pause comes from GameController and the popup from PopupManager. Time stops until
        // UnPauseButton restores timeScale 1 and closes the PAUSE popup.
        Game.Do("call Managers GameController.PauseGame");
        Game.Do("call Managers PopupManager.ShowPopup PAUSE true");
        Assert.Equal(0, Time.timeScale);
        Game.Do("click UnPauseButton");
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain(Game.Popups(), p => p.sort == POPUP.PAUSE);

        Game.Do("call Managers GameController.PauseGame");
        // Going back to the title from a pause also restores timeScale to 1.
        Game.Do("click BackToTitleButton");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("Title", Game.Scene);

        Game.Do("call Title TitleManager.QuitGame");
        // Quitting only sets the engine's QuitRequested flag, which the test reads.
        Assert.True(Engine.QuitRequested);
    }
}
