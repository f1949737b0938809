/*
 * Checks the game's rules and parts outside a match. GameMetadata and GameState are loaded from
 * the JSON resources copied next to the tests, single components are added to an empty console
 * scene, and the backend test scenes are run while their logged replies are read. Resource reads a
 * named file from the Resources folder in the test output directory, which is where Play also
 * loads its metadata from.
 */
using System;
using System.IO;
using System.Linq;
using Frag.Services;
using Frag.Services.UserManagement;
using Newtonsoft.Json;
using Xunit;

/// <summary>
/// The game data's rules, the components the scenes call, and the backend test scenes.
/// </summary>
public class RulesTests
{
    private static string Resource(string name)
    {
        return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", name));
    }

    [Fact]
    public void MetadataLooksUpByNameOncePopulated()
    {
        // Name lookups return null until PopulateDataToDictionary has run. Calling it a second
        // time throws ArgumentException, and a null name throws ArgumentNullException.
        GameMetadata metadata = JsonConvert.DeserializeObject<GameMetadata>(Resource("GameMetaData.json"));
        Assert.Null(metadata.GetStadiumByName("Lahore"));
        metadata.PopulateDataToDictionary();
        Assert.Equal(1.2f, metadata.GetStadiumByName("Lahore").ScoreMult);
        Assert.Equal("Saeen", metadata.GetPlayerSkinByName("Saeen").Name);
        Assert.Equal("EnergyRefill", metadata.InApps[metadata.InApps.Count - 2].Name);
        Assert.Null(metadata.GetInAppByName("Nothing"));
        Assert.Throws<ArgumentNullException>(() => metadata.GetPlayerSkinByName(null));
        Assert.Throws<ArgumentException>(() => metadata.PopulateDataToDictionary());

        // Play.Bat finds each delivery in this list by its sweet spot. Each ball's sweet spot must
        // come before the end of its two tweens, its four offset must be smaller than its two
        // offset, and its slog-six offset must be smaller than its slog-four offset.
        Assert.Equal(new[] { "Short", "Short", "Short", "Good", "Good", "Good", "Yorker", "Yorker", "Yorker", "FullToss" },
            metadata.BallList.Select(b => b.BallType));
        Assert.All(metadata.BallList, b => Assert.True(b.SweetSpot < b.Tween1 + b.Tween2 && b.FourOffset < b.TwoOffset
            && b.SlogSixOffset < b.SlogFourOffset));
    }

    [Fact]
    public void GameStateScoresAndEnergyRaiseTheirEvents()
    {
        // ParseGameState replaces GameState.Instance, and the default state starts as a guest with
        // no energy.
        GameState.ParseGameState(Resource("DefaultGameState.json"));
        GameState state = GameState.Instance;
        Assert.Equal("Guest", state.Player.Name);
        Assert.Equal(0, state.PlayerEnergy);
        // _valueChangedEvent adds ones and OnEnergyChanged adds tens, so the final 13 means the
        // energy event fired exactly once and the value event three times.
        int changes = 0;
        state._valueChangedEvent += () => changes++;
        state.OnEnergyChanged += () => changes += 10;
        // UpdateTotalScore adds to the total (40 + 2 = 42), while ChangeScore sets it outright to
        // 5.
        state.UpdateTotalScore(40);
        state.UpdateTotalScore(2);
        Assert.Equal(42, state.Player.TotalScore);
        state.ChangeScore(5);
        Assert.Equal(5, state.Player.TotalScore);
        state.PlayerEnergy = 3;
        Assert.Equal(13, changes);

        // A JSON round trip builds a new instance that keeps the total score but reads energy as
        // 0. Handlers attached to the old instance do not fire for the new one, so changes stays
        // at 13.
        GameState.ParseGameState(JsonConvert.SerializeObject(state));
        Assert.NotSame(state, GameState.Instance);
        Assert.Equal(5, GameState.Instance.Player.TotalScore);
        Assert.Equal(0, GameState.Instance.PlayerEnergy);
        GameState.Instance.UpdateTotalScore(1);
        Assert.Equal(13, changes);
    }

    [Fact]
    public void ShopItemStadiumAndEventAnimation()
    {
        // Three components go into an empty scene, one method is pressed on each, and Show then
        // prints each one's sprite or animator state.
        Play play = new Play(1, "add ShopItem UISprite", "add StadiumController", "add Animator EventAnimation",
            "press ShopItem.SetItemData Bat Willow 100 PlayerSkin", "press StadiumController.ChangeCrowdAnimationSpeed 0",
            "press EventAnimation.SetState four");
        string shown = play.Show();
        Assert.Contains("ShopItem: sprite BatShop", shown);
        Assert.Contains("StadiumController._animator: animator speed 0", shown);
        Assert.Contains("Animator: animator speed 1 four", shown);
    }

    [Fact]
    public void UserManagementSceneLogsEachReply()
    {
        // A tenth of a second is enough for the scene to log a reply to every backend call it
        // makes.
        string output = new Play(1, "add UserManagementTest", "wait 0.1").Output;
        Assert.Contains("RegisterUser Response{\"IsSuccess\":true", output);
        Assert.Contains("LoginUser Response: {\"IsSuccess\":true", output);
        Assert.Contains("GetAccountInfo Response{\"IsSuccess\":true", output);
        Assert.Contains("SaveUserData Response{\"IsSuccess\":true", output);
        Assert.Matches("GetUserData Response [0-9a-f]+----.*\"wins\":10", output);
        Assert.Contains("InitUserWithDefaultData Response{\"Player\":{\"Name\":\"Guest\"", output);
        Assert.Contains("GetAppDefaultData Response{\"Player\"", output);
        Assert.Contains("GetAppMetaData Response{\"gameplayVariables\"", output);

        // A service built directly rejects a login that uses a different password from the
        // registration. The assertion right after the call depends on both callbacks having run
        // before RegisterUser returns.
        UserManagementService service = new UserManagementService("KEY", 1, Protocol.Https);
        LoginUserResponse login = null;
        service.RegisterUser("tester", "right", "tester@example.com", registered => service.LoginUser("tester", "wrong", r => login = r));
        Assert.False(login.IsSuccess);
        Assert.NotEmpty(login.ErrorMessage);
    }

    [Fact]
    public void StoreSceneListsItemsAndFindsTheReceiptUnpaid()
    {
        // The store scene lists items that include the energy refill and reports the test receipt
        // as not verified.
        string output = new Play(1, "add StoreServiceTest", "wait 0.1").Output;
        Assert.Contains("RegisterUser Response{\"IsSuccess\":true", output);
        Assert.Matches("TestGetStoreItems Response\\{\"IsSuccess\":true.*EnergyRefill", output);
        Assert.Contains("TestVerifyITunesPurchase Response{\"IsSuccess\":false", output);
    }
}
