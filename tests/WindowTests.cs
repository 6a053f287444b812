using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// each window as the player uses it in the host, against a new stand-in server
public class WindowTests
{
    readonly StringWriter log = new StringWriter();
    /// <summary>
    /// Each test gets its own temporary prefs file, so saved settings never carry over between
    /// tests. The players within one test share it.
    /// </summary>
    readonly string web, prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
    readonly int socket = FreePort();
    readonly Host host = new Host();

    public WindowTests()
    {
        int webPort = FreePort();
        web = "http://localhost:" + webPort + "/";
        // Messages are asserted by reading this captured console output. Console output is shared
        // by the whole process, so test parallelization is disabled for the assembly.
        Console.SetOut(log);
        // xUnit builds a new instance for every test, so each test runs against its own server on
        // freshly chosen ports.
        new GameServer().Start(webPort, socket);
    }

    /// <summary>
    /// Binding to port 0 lets the OS pick an unused loopback port. The listener is stopped so the
    /// server can bind that port.
    /// </summary>
    static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    void Play(string player, params string[] commands)
    {
        // A null player keeps the current session and only runs the commands.
        if (player != null) host.Load(new[] { player, "--web", web, "--socket-port", socket.ToString(), "--prefs", prefs });
        foreach (string command in commands) host.Execute(command);
    }

    string Text(string path)
    {
        return host.Find(path).GetComponent<Text>().text;
    }

    [Fact]
    public void MailIsSentReadRepliedAndDeleted()
    {
        Play("alice", "open ui_mail", "click ui_mail/panelGuiThu", "type ui_mail/input_to_user alice", "type ui_mail/input_subject Chào", "type ui_mail/input_content Hẹn 8 giờ", "click ui_mail/btnSend");
        Assert.Contains("Không thể gửi thư cho chính mình!", log.ToString());
        // Only the recipient changes here, so the subject and content typed before the self-send
        // error must still be in the fields.
        Play(null, "type ui_mail/input_to_user bob", "click ui_mail/btnSend");
        Assert.Equal("bob", Text("ui_mail/objAllOutGoingMessage/0/txtUserName"));
        Assert.Equal(string.Empty, host.Find("ui_mail/input_subject").GetComponent<InputField>().text);

        Play("bob", "open ui_mail");
        Assert.Equal(Color.yellow, host.Find("ui_mail/objAllOnGoingMessage/0/txtUserName").GetComponent<Text>().color);
        Play(null, "click ui_mail/objAllOnGoingMessage/0", "click ui_mail/btnTraloi");
        Assert.Equal("Hẹn 8 giờ", Text("ui_mail/txtContent"));
        Assert.Equal("alice", host.Find("ui_mail/input_to_user").GetComponent<InputField>().text);

        // kept in the cache when reopened, gone once deleted
        Play(null, "close ui_mail", "open ui_mail");
        Assert.Equal("Chào", Text("ui_mail/objAllOnGoingMessage/0/txtTitle"));
        // Deleting takes effect only after it is confirmed with btnOk.
        Play(null, "click ui_mail/objAllOnGoingMessage/0/btnXoa", "click UIManager/btnOk", "close ui_mail", "open ui_mail");
        Assert.Equal(0, host.Find("ui_mail/objAllOnGoingMessage").transform.childCount);
    }

    [Fact]
    public void FeedbackNeedsTitleAndContent()
    {
        // The first click sends with empty fields to trigger the missing-title warning.
        Play("alice", "open ui_mail", "click ui_mail/panelHotro", "click ui_mail/btnSendToAdmin", "type ui_mail/inputTieuDe Lỗi", "type ui_mail/inputNoiDung Không vào được bàn", "click ui_mail/btnSendToAdmin");
        Assert.Contains("[Cảnh báo] Bạn chưa nhập Tiêu Đề thư!", log.ToString());
        Assert.Contains("[Thông báo] Cảm ơn bạn đã góp ý!", log.ToString());
    }

    [Fact]
    public void TransferChecksAmountAndReachesReceiver()
    {
        const string panel = "ui_exchange_ip_to_xu/ExchangeIpToUser/";
        Play("alice", "open ui_exchange_ip_to_xu", "type " + panel + "inputUsername bob", "type " + panel + "inputAmoutMoney 1500", "click " + panel + "btnOk");
        // With the 2% fee, a transfer of 10,000 IP leaves the receiver 9,800 IP. The amount 1500
        // is rejected for not being a multiple of 1000.
        Assert.Equal("Phí: 2%", Text(panel + "lblFee"));
        Assert.Contains("phải là bội số của 1000", log.ToString());
        Play(null, "type " + panel + "inputAmoutMoney 10000", "click " + panel + "btnOk");
        Assert.Contains("Đã chuyển 10.000 IP cho bob, người nhận được 9.800 IP.", log.ToString());
        Assert.Equal(string.Empty, host.Find(panel + "inputUsername").GetComponent<InputField>().text);
        Play(null, "type " + panel + "inputUsername zed", "type " + panel + "inputAmoutMoney 10000", "click " + panel + "btnOk");
        Assert.Contains("Người nhận zed không tồn tại!", log.ToString());
    }

    [Fact]
    public void ExchangeStepsThroughAmountsAndNeedsBalance()
    {
        const string panel = "ui_exchange_ip_to_xu/ExchangeIpToXu/";
        // Slider step 2 is 50,000 IP, which gives 75,000 Xu (rate 1.5). After an exchange the
        // slider goes back to 10K.
        Play("alice", "open ui_exchange_ip_to_xu", "set " + panel + "sldMoney 2");
        Assert.Equal("75K", Text(panel + "outputXu/Text"));
        Play(null, "click " + panel + "btnOk");
        Assert.Contains("Đổi thành công 50.000 IP lấy 75.000 Xu.", log.ToString());
        Assert.Equal("10K", Text(panel + "sldMoney"));
        // Carol's balance is too low even for the default amount.
        Play("carol", "open ui_exchange_ip_to_xu", "click " + panel + "btnOk");
        Assert.Contains("Số dư IP không đủ để đổi!", log.ToString());
    }

    [Fact]
    public void ChatComesBackToLogAndSeat()
    {
        Play("alice", "open ui_chat", "click ui_chat/btn_send", "type ui_chat/input_chat xin chào", "click ui_chat/btn_send");
        // The click with empty input sends nothing, so exactly one chat command is logged.
        Assert.Single(Regex.Matches(log.ToString(), "\"cmd\":\"chat\""));
        Assert.Contains("alice:</color> <color=#FFFFFFFF>xin chào</color>", Text("ui_chat/txt_chat_content"));
        Assert.Equal("xin chào", Text("ui_chat/btn_template_chats0/Text"));
        Assert.True(host.Find("ui_chat/player_views0/playerChat").activeSelf);
        // a second line within five seconds stays its own five seconds
        Play(null, "wait 3", "type ui_chat/input_chat hai", "click ui_chat/btn_send", "wait 3");
        Assert.True(host.Find("ui_chat/player_views0/playerChat").activeSelf);
        // This wait lands 5.5 s after the second line, so the bubble has expired.
        Play(null, "wait 2.5", "click ui_chat/btn_close");
        Assert.False(host.Find("ui_chat/player_views0/playerChat").activeSelf);
        Assert.False(host.Find("ui_chat").activeSelf);
    }

    [Fact]
    public void InviteSendsSelectedPlayers()
    {
        // Clicking grid/1 twice deselects it, leaving only bob selected.
        Play("alice", "open ui_invite", "click ui_invite/grid/0", "click ui_invite/grid/1", "click ui_invite/grid/1");
        Assert.Equal("carol", Text("ui_invite/grid/1/txtUserName"));
        Assert.Equal(1, host.Find("ui_invite/grid/0/ImgAvatar/RawImage").GetComponent<RawImage>().texture.width);
        Play(null, "click ui_invite/btnInvite");
        Assert.Matches("alice: .*\"users\":\\[\"bob\"\\]", log.ToString());
        Assert.Null(host.Find("ui_invite"));
    }

    [Fact]
    public void CreateRoomSendsWhatWasChosen()
    {
        Play("alice", "open ui_create_room");
        Assert.Equal("1.000", host.Find("ui_create_room/txtBet").GetComponent<InputField>().text);
        Assert.Equal(2, host.Find("ui_create_room/drdMaxUser").GetComponent<Dropdown>().value);
        // Slider step 3 gives a bet of 50000, dropdown index 0 gives maxUser 2, and turning
        // TgChuong off gives type 1.
        Play(null, "set ui_create_room/sliderBet 3", "set ui_create_room/drdMaxUser 0", "toggle ui_create_room/kieuChoi/TgChuong off", "click ui_create_room/btnCreate");
        Assert.Contains("\"maxUser\":2", log.ToString());
        Assert.Contains("\"bet\":50000", log.ToString());
        Assert.Contains("\"type\":1", log.ToString());
        Assert.Matches("\"name\":\"test\\d{14}\"", log.ToString());
        Assert.True(host.Find("UIManager/waiting").activeSelf);
        Assert.Null(host.Find("ui_create_room"));
    }

    [Fact]
    public void InviteFriendCodeLinksAndVerification()
    {
        // The code is confirmed three times: empty, then the player's own code, then another
        // player's code. Each try gives its own message.
        Play("alice", "open ui_invite_friend", "click ui_invite_friend/btnShare", "click ui_invite_friend/btnConfirm", "type ui_invite_friend/txtCode ALICE88", "click ui_invite_friend/btnConfirm", "type ui_invite_friend/txtCode BOB88", "click ui_invite_friend/btnConfirm");
        Assert.Equal("ALICE88", Text("ui_invite_friend/lblCode"));
        Assert.Contains("OpenURL: https://www.facebook.com/sharer/sharer.php?u=http%3A%2F%2Flocalhost", log.ToString());
        Assert.Contains("Mã code không được để trống!", log.ToString());
        Assert.Contains("Không thể nhập mã mời của chính mình!", log.ToString());
        Assert.Contains("Nhập mã thành công!", log.ToString());
    }
}
