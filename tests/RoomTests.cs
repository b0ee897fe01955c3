using System.Linq;
using Xunit;

public class RoomTests
{
    static string Text(string path) { return TestHost.Find<UILabel>(path).text; }

    [Fact]
    public void TheRoomListShowsTheServersRoomsAndJoinsOne()
    {
        TestHost.Start(2);
        MjGameControl.calls.Clear();
        TestHost.Do("click Lobby/HUD/Menu/CustomRooms");
        // Room#0 is the hidden template; the four rooms of the types asked for follow it.
        Assert.Equal(5, Program.Find("Lobby/RoomListPanel/Rooms").transform.childCount);
        Assert.Equal("公開", Text("Lobby/RoomListPanel/Rooms/Room#1/Access"));
        Assert.Equal("缺2人", Text("Lobby/RoomListPanel/Rooms/Room#1/Seats"));
        Assert.Equal("8秒", Text("Lobby/RoomListPanel/Rooms/Room#2/Seconds"));
        Assert.True(TestHost.Find<UILabel>("Lobby/RoomListPanel/Rooms/Room#2/Plus").enabled);
        Assert.Equal("已滿", Text("Lobby/RoomListPanel/Rooms/Room#3/Seats"));
        Assert.False(TestHost.Find<UnityEngine.BoxCollider>("Lobby/RoomListPanel/Rooms/Room#3").enabled);

        TestHost.Do("click Lobby/RoomListPanel/Rooms/Room#3/Players");
        Assert.Equal("小華 ; 阿強 ; 小英", Text("Lobby/RoomListPanel/ShowPlayer/Players"));

        // A public room and a friend's private room are joined; a stranger's asks for a friend request.
        TestHost.Do("click Lobby/RoomListPanel/Rooms/Room#1", "click Lobby/RoomListPanel/Rooms/Room#4");
        Assert.Equal(new[] { "PrepareMultiplayer CustomMatch", "JoinGame", "PrepareMultiplayer CustomMatch", "JoinGame" },
            MjGameControl.calls.Select(c => c.Split(' ')[0] == "JoinGame" ? "JoinGame" : c));
        Assert.Equal(203, MjGameControl.joined["host"].AsInt);
        Assert.Equal(203, MjGameControl.host);
        TestHost.Do("click Lobby/RoomListPanel/Rooms/Room#2", "click ConfirmationWindow/OK");
        Assert.Equal(4, MjGameControl.calls.Count);
        // The request sent, the loading cover is gone.
        Assert.False(Program.Find("Loading").activeSelf);
        TestHost.NoErrors();
    }
}
