/*
 * Checks the home scene's profile fields, the filter on typed text, the post list and a promo
 * taken from another client. Profile edits go in as a player makes them: text is typed into the
 * input field, then the matching HomeManager setter is called, so filtering and saving both run. A
 * second Boot with the same device and data folder then shows what was kept. Post rows are found
 * by the start of their description, because the list reorders as posts are taken.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

public class HomeTests
{
    static string Text(string name) => Game.Find(name).GetComponentInChildren<Text>().text;
    static string Input(string name) => Game.Find(name).GetComponent<InputField>().text;
    /// <summary>
    /// Takes the last PromoNotice clone in Game.All's walk order, inactive ones included, so a
    /// notice that is already closed is still found.
    /// </summary>
    static string LastNotice() => Game.All().Last(o => o.name == "PromoNotice(Clone)").GetComponentInChildren<Text>().text;
    /// <summary>
    /// A row's button sprite reads "post_get" while the post is untaken and "post_got" once it is
    /// taken.
    /// </summary>
    static string Button(int post) =>
        Game.Active<PostRow>().First(r => r.descriptionText.text.StartsWith(Posts[post])).getButtonImg.sprite.name;
    /// <summary>
    /// Entries 1 to 3 are the description openings of posts 1 to 3, so post numbers index the array
    /// directly.
    /// </summary>
    static readonly string[] Posts = { "", "처음 오신", "매일 찾아와", "업데이트 기념" };

    [Fact]
    public void ProfileIsSetThroughItsInputsCuidShownBannerSkippedAndEscapePauses()
    {
        Game.Boot();
        // A random suffix keeps the nickname from clashing with another player's on the shared
        // server, which would raise the taken-nickname popup.
        string name = "별" + Guid.NewGuid().ToString("N")[..6];
        foreach (var (field, text) in new[] { ("NickName", name), ("SpeechBox", "안녕하세요"), ("Introduction", "옷을 좋아해요"), ("StateMessage", "외출 중") })
        {
            // Typing into the input and then calling the setter runs the same path a player's edit
            // does.
            Game.Do($"type {field}Input {text}");
            Game.Do($"call HomeManager HomeManager.Set{field}");
        }

        Assert.False(Game.Find("LoadingPanel").activeSelf);
        Assert.Equal(ServerTool.GetCUID(), Text("CUIDText"));
        Assert.Equal("안녕하세요", Text("SpeechText"));
        // The half-second wait lets the banner-skip save finish before the reboot.
        Game.Do("call HomeManager HomeManager.TodayBannerSkip");
        Game.Do("wait 0.5");

        // Rebooting with the same device and data folder brings back the profile and keeps the
        // banner hidden.
        Game.Boot(Game.Device, Game.DataPath);
        Assert.Equal(name, DataManager.ins.GetNickName());
        Assert.Equal(("안녕하세요", "옷을 좋아해요", "외출 중"),
            (DataManager.ins.GetSpeechBox(), DataManager.ins.GetIntroduction(), DataManager.ins.GetStateMessage()));
        Assert.False(Game.Find("BannerPanel").activeSelf);

        Game.Do("key escape");
        // Escape opens exactly one popup, and it is PAUSE.
        Assert.Equal(POPUP.PAUSE, Assert.Single(Game.Popups()).sort);
        Game.Do("click UnPauseButton");
        Assert.Empty(Game.Popups());
    }

    [Fact]
    public void EmojiAndBanWordsAreRemovedAndATakenNicknameReverts()
    {
        // The first Boot creates another player whose nickname is then taken. The second Boot is
        // the player under test.
        Game.Boot();
        string taken = DataManager.ins.GetNickName();
        Game.Boot();
        string clean = "별" + Guid.NewGuid().ToString("N")[..6];
        foreach (string field in new[] { "NickName", "SpeechBox", "Introduction", "StateMessage" })
        {
            // Each setter strips the emoji, the two ban words and the replacement character,
            // leaving only the clean name both in the input and in saved data.
            Game.Do($"type {field}Input 😀{clean}바보🌸\uFFFD멍청이");
            Game.Do($"call HomeManager HomeManager.Set{field}");
            Assert.Equal(clean, Input(field + "Input"));
        }
        Assert.Equal(new[] { clean, clean, clean, clean }, new[] { DataManager.ins.GetNickName(), DataManager.ins.GetSpeechBox(),
            DataManager.ins.GetIntroduction(), DataManager.ins.GetStateMessage() });

        // A ban word with a dot matches only itself (added on a new line of the loaded list).
        Enums.LoadBanWords("\n바.보");
        Game.Do("type SpeechBoxInput 바다보리 바.보");
        Game.Do("call HomeManager HomeManager.SetSpeechBox");
        // "바다보리" survives even though it holds both letters of the dotted word. Only the literal
        // "바.보" is removed, leaving the space before it.
        Assert.Equal("바다보리 ", DataManager.ins.GetSpeechBox());

        Game.Do("type NickNameInput " + taken);
        Game.Do("call HomeManager HomeManager.SetNickName");

        // A taken nickname raises a single NickNameSame popup. The input goes back to the kept
        // name and the saved nickname is unchanged.
        Assert.Equal(POPUP.NickNameSame, Assert.Single(Game.Popups()).sort);
        Assert.Equal(clean, Input("NickNameInput"));
        Assert.Equal(clean, DataManager.ins.GetNickName());
    }

    [Fact]
    public void PostsAreListedUntakenFirstAndTakingOrPushingOneGrantsIt()
    {
        Game.Boot();
        Assert.True(Game.Find("PostAlarm").activeSelf);
        Assert.All(new[] { 1, 2, 3 }, p => Assert.Equal("post_get", Button(p)));

        // PostRow[0] is the first untaken row. Taking post 1 adds 500 to the starting 1500.
        Game.Do("call PostRow[0] PostRow.GetThisPost");
        Assert.Equal(2000, DataManager.ins.GetCoin());
        Assert.Equal("처음 오신 것을 환영해요! 작은 선물을 보내드려요.\n500리본 획득!", LastNotice());
        Assert.Equal("post_got", Button(1));
        // With post 1 taken, post 2's row now comes first.
        Assert.StartsWith(Posts[2], Text("Description"));

        Game.Do("call PostRow[0] PostRow.GetThisPost");
        Assert.Equal(1, DataManager.ins.GetClothingItemNumber(180000));
        Assert.EndsWith("\n의상 리본 핀 획득!.", LastNotice());
        Game.Do("call PostRow[0] PostRow.GetThisPost");
        // Post 3 adds 300 ribbons (2000 + 300) along with item 310011. With no untaken post left,
        // the alarm turns off.
        Assert.Equal((2300, 1), (DataManager.ins.GetCoin(), DataManager.ins.GetClothingItemNumber(310011)));
        Assert.EndsWith("\n의상 줄무늬 티셔츠, 300리본 획득!.", LastNotice());
        Assert.False(Game.Find("PostAlarm").activeSelf);

        Game.Do("call HomeManager HomeManager.LoadTargetScene Gacha");
        // A present pushed while in Gacha pays nothing until the home scene loads again; then 2300
        // + 100 = 2400.
        Game.Do("push present={\"index\":9,\"rewardCoin\":100,\"description\":\"푸시 선물\"}");
        Assert.Equal(2300, DataManager.ins.GetCoin());
        Game.Do("call GachaManager GachaManager.LoadHomeScene");
        Assert.Equal(2400, DataManager.ins.GetCoin());
        Assert.Equal("푸시 선물\n100리본 획득!", LastNotice());
        // A url push shows up as an OpenURL line in the text Execute returns.
        Assert.Contains("OpenURL: https://example.com/event", Game.Do("push url=https://example.com/event"));
        // The server record holds a token of 32 hex digits for this player.
        Assert.Matches("\"Token\": *\"[0-9a-f]{32}\"", Game.ServerRecord());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void APostTheSamePlayerTookOnAnotherPhoneIsAlreadyRewarded()
    {
        Game.Boot();
        Assert.Equal("post_get", Button(1));

        // The same player takes post 1 on another phone, while this game still lists it untaken.
        var other = UnityWebRequest.Get(ServerTool.UniqueDataURL + "getpromoreward.php?uid=" + ServerTool.GetCUID() + "&service=" + ServerTool.Service + "&promo_index=1");
        other.SendWebRequest();
        Engine.Frame();

        Game.Do("call PostRow[0] PostRow.GetThisPost");

        // Taking the post in the game then raises AlreadyRewarded, pays nothing (ribbons stay at
        // 1500) and marks the row as taken.
        Assert.Equal(POPUP.AlreadyRewarded, Assert.Single(Game.Popups()).sort);
        Assert.Equal(1500, DataManager.ins.GetCoin());
        Assert.Equal("post_got", Button(1));
    }
}
