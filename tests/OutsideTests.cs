/*
 * The jobs that reach outside the app: the gift and banner server (the replacement started on a
 * loopback port of its own), the clipboard, the photo and the share through Android's Java side.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class OutsideTests : Player
{
	/// <summary>
	/// A temp folder per test holds the banner file and the server's codes.txt, and is the working
	/// directory for the photo test.
	/// </summary>
	readonly string data = Path.Combine(Path.GetTempPath(), "gift-" + Guid.NewGuid().ToString("N"));
	readonly StringWriter console = new StringWriter();
	Process server;

	/// <summary>
	/// Console output is captured so RunTitle can wait for the "number = " line and tests can look
	/// for errors.
	/// </summary>
	public OutsideTests() { Console.SetOut(console); }

	/// <summary>Starts the server replacement on a free loopback port and points the app at it.</summary>
	void StartServer(string banner = "<ver>1</ver>")
	{
		Directory.CreateDirectory(data);
		File.WriteAllText(Path.Combine(data, "moguli.xml"), banner);
		string url = FreeUrl();
		// The server is set up only through environment variables. Reading its first output line
		// waits for it to start before the app's URLs are set.
		ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "GiftServer.dll")) { RedirectStandardOutput = true };
		start.Environment["GIFT_SERVER_URL"] = url;
		start.Environment["GIFT_SERVER_DATA"] = data;
		server = Process.Start(start);
		server.StandardOutput.ReadLine();
		Global.getgifturl = url + "choco/main.php?udid=";
		Global.getbannerurl = url + "moguli.xml";
	}

	static string FreeUrl()
	{
		// Port 0 lets the OS pick a free port. The listener stops so the port can be taken by the
		// server, or stay unused in the failure test.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		return url;
	}

	/// <summary>Runs the title until both of its requests have come back.</summary>
	void RunTitle()
	{
		Open("Main");
		// Polls up to 600 times, 5 ms apart, for the reply's line, then runs one more second for
		// the other request.
		for (int i = 0; i < 600 && !console.ToString().Contains("number = "); i++) { System.Threading.Thread.Sleep(5); Host.Step(); }
		Host.Run(1);
	}

	[Fact]
	public void TheTitleFetchesThisDevicesCodeAndTheBannerFlag()
	{
		StartServer();
		RunTitle();
		// codes.txt stores IMEI=code, and a second title run gets the same code for the same
		// device.
		Assert.Equal(Global.IMEI + "=" + Global.giftcode, File.ReadAllText(Path.Combine(data, "codes.txt")).Trim());
		Assert.True(Global.bShowBanner);
		string first = Global.giftcode;
		RunTitle();
		Assert.Equal(first, Global.giftcode);
	}

	[Fact]
	public void ServerDownLogsTheErrorAndBannerWithoutVerLeavesTheFlag()
	{
		// Fresh ports with nothing listening make both requests fail.
		Global.getgifturl = FreeUrl() + "choco/main.php?udid=";
		Global.getbannerurl = FreeUrl() + "moguli.xml";
		RunTitle();
		Assert.Equal("", Global.giftcode);
		Assert.Contains("error: ", console.ToString());
		// A banner without a ver element leaves bShowBanner as set, and a NullReferenceException
		// shows in the output.
		StartServer("<banner>1</banner>");
		Global.bShowBanner = true;
		RunTitle();
		Assert.True(Global.bShowBanner);
		Assert.Contains("NullReferenceException", console.ToString());
	}

	[Fact]
	public void GiftWindowShowsTheCodeAfterAWinAndCopiesIt()
	{
		Global.giftcode = "K7Q2Z9A";
		Open("ARScene");
		Host.Press("BtnMap");
		// Before a mini game is won, the disabled window opens; after a win, the code shows and
		// copies to UniClipboard.
		Host.Press("BtnGift");
		Assert.True(Shown("GiftDisableWnd"));
		Host.Press("GiftDisableWnd/BtnClose");
		Global.bSuccessMiniGame = true;
		Host.Press("BtnGift");
		Assert.Equal("K7Q2Z9A", Get<UILabel>("GiftWnd/Label").text);
		Host.Press("BtnCopy");
		Assert.Equal("K7Q2Z9A", UniClipboard.GetText());
		Host.Press("GiftWnd/BtnClose");
		Assert.False(Shown("GiftWnd"));

		Global.giftcode = "R5T8W1X";
		Open("Flygame");
		Host.Press("/Canvas/HomeMenu/BtnGift");
		Host.Press("/Canvas/GiftWnd/BtnCopy");
		Assert.Equal("R5T8W1X", UniClipboard.GetText());
		Global.giftcode = "J3M6P9Q";
		Open("Jumpgame");
		// The Jumpgame gift window is opened by calling its click handler directly.
		Get<MxGameUI>("/MainScript").GiftBtnClicked(null);
		Host.Press("/GiftWnd/BtnCopy");
		Assert.Equal("J3M6P9Q", UniClipboard.GetText());

		// In the editor, copying goes to GUIUtility.systemCopyBuffer.
		Restart();
		Application.platform = RuntimePlatform.WindowsEditor;
		Global.giftcode = "W4E8N2C";
		Open("Flygame");
		Host.Press("/Canvas/HomeMenu/BtnGift");
		Host.Press("/Canvas/GiftWnd/BtnCopy");
		Assert.Equal("W4E8N2C", GUIUtility.systemCopyBuffer);
	}

	[Fact]
	public void APhotoIsWrittenAsPngAndShared()
	{
		string cwd = Directory.GetCurrentDirectory();
		Directory.CreateDirectory(data);
		// The photo's path is relative, so the working directory moves to the temp folder and is
		// put back in finally.
		Directory.SetCurrentDirectory(data);
		try
		{
			Open("ARScene");
			Host.Press("BtnCapture");
			Host.Step();
			Assert.True(Shown("CaptureUI") && Heard("sound shutter"));
			string photo = Directory.GetFiles("mnt/sdcard/DCIM").Single();
			Assert.Matches(@"capture_\d{8}_\d{6}\.png$", photo);
			// Checks the file's leading bytes along with its name pattern, then a sendBroadcast
			// with MEDIA_MOUNTED naming the file.
			Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(photo).Take(4).ToArray());
			Assert.Contains(AndroidJavaObject.Calls, c => c.Contains("sendBroadcast") && c.Contains("MEDIA_MOUNTED") && c.Contains("capture_"));
			Host.Press("BtnShare");
			// Sharing starts a SEND intent of type image/png pointing at the file.
			Assert.Contains(AndroidJavaObject.Calls, c => c.Contains("startActivity") && c.Contains("android.intent.action.SEND") && c.Contains("image/png") && c.Contains("file://mnt/sdcard/DCIM//capture_"));
			Host.Press("CaptureUI/BtnClose");
			Assert.False(Shown("CaptureUI"));
		}
		finally
		{
			Directory.SetCurrentDirectory(cwd);
		}
	}

	public override void Dispose()
	{
		// Stops the server before its data folder is deleted, and restores stdout with AutoFlush
		// so later output is written out at once.
		if (server != null) { server.Kill(); server.WaitForExit(); }
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
		if (Directory.Exists(data)) Directory.Delete(data, true);
		base.Dispose();
	}
}
