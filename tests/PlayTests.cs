/*
 * Drives the game through a Game object that takes text commands and returns what it printed, then
 * checks that text for panels, scenes, roles, sounds and calls sent to the other device. Each test
 * builds a new Game, directly or through HostInRoom. Some tests reach the room by hosting and
 * letting the other player enter. One joins another device's room and feeds the other device's
 * calls in with other-rpc commands. Sent reads the numbers a call carried out of that text, so
 * tests can compare them with the hand, side panel and tile lines.
 */
using System.Linq;
using System.Text.RegularExpressions;
using FENROLIN.CameraControllers;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The game keeps static singletons, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test for each part of play, through the example's scenes as a player would play it.
/// </summary>
public class PlayTests
{
    /// <summary>
    /// Runs the commands in order and joins their outputs, so one assert can look across a whole
    /// sequence; no commands give an empty string.
    /// </summary>
    public static string Play(Game game, params string[] commands) => string.Concat(commands.Select(game.Run));

    /// <summary>
    /// Reads the argument list of the first call with this name in the output, e.g.
    /// "SendDrawTile(3,0,5)" gives [3, 0, 5]. If the call is absent, the group is empty and
    /// int.Parse throws, which fails the test.
    /// </summary>
    private static int[] Sent(string output, string rpc)
    {
        return Regex.Match(output, rpc + @"\(([\d,-]+)\)").Groups[1].Value.Split(',').Select(int.Parse).ToArray();
    }

    /// <summary>
    /// Hosting and then letting the other player enter loads the Room scene, as the first test
    /// checks; output keeps everything printed on the way.
    /// </summary>
    private static Game HostInRoom(out string output)
    {
        Game game = new();
        output = Play(game, "host", "other-enters");
        return game;
    }

    [Fact]
    public void HostAJourney_ShowsTheCodeAndLoadsTheRoomWhenTheOtherEnters()
    {
        Game game = new();
        string hosting = game.Run("host");
        // The room code shown must be six upper-case letters or digits, and it must equal the
        // game's recorded room name.
        Assert.Matches(@"panels: Panel_MainMenu, Panel_Host \| code [A-Z0-9]{6} ", hosting);
        Assert.Contains("code " + game.Progress.RoomName, hosting);

        string entered = game.Run("other-enters");
        Assert.Contains("-> other device: LoadLevel Room", entered);
        Assert.Contains("[Room] ObserverTurn, Observater", entered);
    }

    [Fact]
    public void JoinAJourney_NeedsSixCharactersAndAnOpenRoom()
    {
        Game game = new();
        // Join stays off with five characters and turns on at six.
        Assert.Contains("field \"\" | Join off", game.Run("open-join"));
        Assert.Contains("Join off", game.Run("type abc12"));
        Assert.Contains("Join on", game.Run("type abc123"));

        // The typed "abc123" is tried as ABC123; no device has opened that room, so the join fails
        // and only the main menu panel is left.
        string unknown = game.Run("join");
        Assert.Contains("Fail to join room ABC123", unknown);
        Assert.Contains("[Menu] panels: Panel_MainMenu |", unknown);

        // Once the other device has opened XYZ789, the same steps succeed, and this player then
        // starts in the room as Explorater.
        string joined = Play(game, "other-opens XYZ789", "open-join", "type xyz789", "join");
        Assert.Contains("Room XYZ789 joined.", joined);
        Assert.Contains("[Room] StartGame, Explorater", game.Run("other-loads Room"));
    }

    [Fact]
    public void ConnectionLost_ClosesTheHostOrJoinPanel()
    {
        Game game = new();
        // Dropping the connection from either the join panel or the host panel must leave only the
        // main menu open.
        Assert.Contains("panels: Panel_MainMenu |", Play(game, "open-join", "drop"));
        Assert.Contains("panels: Panel_MainMenu |", Play(game, "host", "drop"));
    }

    [Fact]
    public void Volume_AppliesToSoundsAndIsKeptAcrossScenes()
    {
        Game game = new();
        // The menu's volume must reach the sound played in Room and still be shown after leaving
        // back to Menu.
        Assert.Contains("volume 0.3", game.Run("volume 0.3"));
        Assert.Contains("Sounds plays StartGame at volume 0.3", Play(game, "host", "other-enters"));
        Assert.Contains("[Menu] panels: Panel_MainMenu | code  | field \"\" | Join off | volume 0.3", game.Run("leave"));
    }

    [Fact]
    public void StartOfAJourney_SharesTheSeedAndSixDistinctTiles()
    {
        HostInRoom(out string output);
        Assert.Contains("Sounds plays StartGame", output);
        Assert.Contains("-> other device: RPC SetupNewSeed(", output);
        // The six tile indexes sent must all differ, and the first one is the tile placed for day
        // 0.
        int[] tiles = Sent(output, "SendDrawTile");
        Assert.Equal(6, tiles.Distinct().Count());
        Assert.Contains($"Day 0/6, tile Tile{tiles[0]}(Clone)", output);
    }

    [Fact]
    public void ObserverTurn_SendsUpToThreeCardsToTheSidePanel()
    {
        Game game = HostInRoom(out string output);
        // The observer is dealt five distinct cards.
        int[] drawn = Sent(output, "SendDrawCard");
        Assert.Equal(5, drawn.Distinct().Count());
        Assert.Contains($"Music plays Music0", output);
        Assert.Contains($"arrow {Sent(output, "SendDirection")[0]}", output);

        // A fourth card drops the oldest; unselecting the last one disables Send.
        Assert.Contains("Send off", Play(game, "card 4", "card 4"));
        // Picking cards 0 to 3 in turn keeps only the last three picks, marked with "*"; card 0
        // drops out of the selection.
        string chosen = Play(game, "card 0", "card 1", "card 2", "card 3");
        Assert.Contains($"hand: {Game.Face(drawn[0])} | {Game.Face(drawn[1])}* | {Game.Face(drawn[2])}* | {Game.Face(drawn[3])}* | ", chosen);
        Assert.Contains("Send on", chosen);

        string sent = game.Run("send");
        // Hand positions 1, 2 and 3 are sent; those cards then show as "-" in the hand and appear
        // in the side panel.
        Assert.Contains("-> other device: RPC SendObserverMove(1,2,3)", sent);
        Assert.Contains("ExplorerTurn", sent);
        Assert.Contains($"side: {Game.Face(drawn[1])} | {Game.Face(drawn[2])} | {Game.Face(drawn[3])}", sent);
        Assert.Contains($"hand: {Game.Face(drawn[0])} | - | - | - | {Game.Face(drawn[4])}", sent);
    }

    [Fact]
    public void ExplorerTurn_ARightArrowGoesOnAndAWrongOneStartsANewJourney()
    {
        Game game = new();
        // Plays the observer's side by hand: seed 7, tiles 0 to 5, cards 0 to 4, the right arrow 2
        // and the chosen card 0.
        string turn = Play(game, "other-opens XYZ789", "open-join", "type xyz789", "join", "other-loads Room",
            "other-rpc SetupNewSeed 7", "other-rpc SendDrawTile 0,1,2,3,4,5", "other-rpc SendDrawCard 0,1,2,3,4",
            "other-rpc SendDirection 2", "other-rpc SendObserverMove 0");
        Assert.Contains("ExplorerTurn, Explorater, Day 0/6, tile Tile0(Clone), arrow -", turn);
        Assert.Contains("hand hidden\nside: " + Game.Face(0) + " | - | -", turn);

        // Arrow 2 matches the direction sent earlier, so the day goes up to 1, the next tile shows
        // and the side panel is cleared.
        string success = game.Run("arrow 2");
        Assert.Contains("-> other device: RPC SendExploraterMove(2)", success);
        Assert.Contains("Sounds plays Win1", success);
        Assert.Contains("ObserverTurn, Explorater, Day 1/6, tile Tile1(Clone)", success);
        Assert.Contains("side: - | - | -", success);

        // Arrow 0 does not match direction 3, so the journey restarts at day 0 with no tile.
        string fail = Play(game, "other-rpc SendDirection 3", "other-rpc SendObserverMove 1", "arrow 0");
        Assert.Contains("Sounds plays Loose", fail);
        Assert.Contains("StartGame, Explorater, Day 0/6, tile -", fail);
    }

    [Fact]
    public void EndOfAJourney_OpensTheWinPanelAndRestartClosesIt()
    {
        // With skipTurnTools on, each O then E key pair stands for one day's two turns, so six
        // pairs reach day 6 of 6.
        Game game = new(fakeNetwork: true, skipTurnTools: true);
        string[] sixWins = Enumerable.Repeat(new[] { "key O", "key E" }, 6).SelectMany(keys => keys).ToArray();
        // The empty command gives the game one step with no input before the keys are pressed.
        string end = Play(game, sixWins.Prepend("").ToArray());
        Assert.Contains("Sounds plays WinGame", end);
        Assert.Matches(@"EndGame, Observater, Day 6/6, tile -, arrow \d, win panel open", end);

        // Restart sets day 0 at once, but the win panel is only reported closed after one more
        // empty step.
        Assert.Contains("ObserverTurn, Observater, Day 0/6", game.Run("restart"));
        Assert.Contains("win panel closed", game.Run(""));

        // The other player's restart counts only on the end screen.
        Assert.Contains("ObserverTurn", game.Run("other-rpc SendRestart"));
        // Six more wins bring back the end screen, where the other player's restart now closes the
        // win panel.
        Play(game, sixWins);
        Assert.Contains("win panel closed", game.Run("other-rpc SendRestart"));
    }

    [Fact]
    public void Leave_GoesBackToTheMenuWithSinglePersistentObjects()
    {
        Game game = new(fakeNetwork: true);
        // Going back to Menu must not leave two copies of any of the three objects kept across
        // scenes.
        Assert.Contains("[Menu]", game.Run("leave"));
        Assert.Single(Object.FindObjectsOfType<AudioManager>());
        Assert.Single(Object.FindObjectsOfType<TilePool>());
        Assert.Single(Object.FindObjectsOfType<CardPool>());
    }

    [Fact]
    public void OrbitCamera_TurnsWithTheMouseWithinItsLimits()
    {
        Game game = new(fakeNetwork: true);
        Transform camera = Game.Find<OrbitCamera>().transform;
        // After one empty step, a 10, 20 mouse move should leave the camera at about 28 degrees
        // pitch and 47 degrees yaw.
        Play(game, "", "mouse 10 20");
        Assert.InRange(camera.eulerAngles.x, 28f, 28.1f);
        Assert.InRange(camera.eulerAngles.y, 46.9f, 47f);

        // A huge move stops at the limits, shown as angles (35, 50, 0).
        Assert.Contains("camera (35.00, 50.00, 0.00) at 10.00", game.Run("mouse 3000 -2000"));
    }

    [Fact]
    public void TestSwitches_ForcedRoleAndNoSkipWithoutTheSwitch()
    {
        // When the Explorater role is forced and skipTurnTools is off, key O must not end the
        // observer's turn. The hand stays hidden and nothing is sent.
        Game game = new(fakeNetwork: true, role: PlayerRole.Explorater);
        string output = Play(game, "", "key O");
        Assert.Contains("ObserverTurn, Explorater, Day 0/6", output);
        Assert.Contains("hand hidden", output);
        Assert.DoesNotContain("-> other device", output);
    }
}
