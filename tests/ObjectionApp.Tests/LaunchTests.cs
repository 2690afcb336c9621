using Xunit;

namespace ObjectionApp.Tests;

/// <summary>Jobs 1 to 3, and the settings page's update check, against the replacement server.</summary>
[Collection("phone")]
public class LaunchTests(Server server)
{
	[Fact]
	public void Launch_shows_the_objection_page_in_a_navigation_page_with_the_tap_hint()
	{
		using var session = new Session();
		Assert.Contains("toast: 点击屏幕打开设置", session.Output);
		var shown = session.Do("show");
		Assert.Contains("window: NavigationPage", shown);
		Assert.Contains("page: ObjectionPage", shown);
		Assert.Contains("Objection_Bubble: Image zh_objection.png hidden", shown);
	}

	[Fact]
	public void First_run_accepted_counts_one_install_and_is_not_asked_again()
	{
		// The fixture is shared, so the reply left by an earlier test would otherwise apply.
		server.SetVersion("34");
		using var session = new Session(agreed: false);
		// Installs only grows across the collection, so the test compares against a baseline taken
		// before the agreement is answered.
		var installs = server.Installs;
		Assert.Contains("alert: 用户协议", session.Do("wait 1300"));
		session.Do("yes", "wait 500");
		Assert.Equal(installs + 1, server.Installs);
		// Restart keeps the data directory, so the saved acceptance should stop the agreement
		// alert from appearing again.
		session.Restart();
		Assert.DoesNotContain("alert:", session.Do("wait 1300"));
	}

	[Fact]
	public void First_run_declined_opens_the_agreement_page_to_agree_or_quit()
	{
		server.SetVersion("34");
		// Both sessions are checked against this one baseline, so the refusal must add no install.
		var installs = server.Installs;
		using (var agreeing = new Session(agreed: false))
		{
			agreeing.Do("wait 1300");
			Assert.Contains("page: UserAgreementPage", agreeing.Do("no"));
			Assert.Contains("page: UserAgreementPage", agreeing.Do("back", "show"));
			Assert.Contains("page: ObjectionPage", agreeing.Do("tap 同意并继续", "wait 500"));
			Assert.Equal(installs + 1, server.Installs);
			agreeing.Restart();
			Assert.DoesNotContain("alert:", agreeing.Do("wait 1300"));
		}
		// No data is passed, so this session gets a fresh directory without preferences and is
		// asked again.
		using var refusing = new Session(agreed: false);
		refusing.Do("wait 1300", "no");
		Assert.Contains("quit", refusing.Do("tap 拒绝并退出"));
		Assert.True(refusing.Phone.HasQuit);
		Assert.Equal(installs + 1, server.Installs);
	}

	[Fact]
	public void Launch_offers_a_new_version_and_shows_the_notice_once()
	{
		// With notice "1", the notice alert follows the update offer, and its link opens when the
		// notice is accepted.
		server.SetVersion("35", notice: "1", link: "https://objection-app.example/notice.html");
		using (var session = new Session())
		{
			Assert.Contains("alert: 有新版本啦！ | 新功能 | 立即更新 | 之后再说", session.Do("wait 1300"));
			Assert.Contains("browser: https://objection-app.example/dl.apk", session.Do("yes", "wait 300"));
			Assert.Contains("alert: 公告标题 | 公告内容 | 好的 | 关闭", session.Output);
			Assert.Contains("browser: https://objection-app.example/notice.html", session.Do("yes", "wait 100"));
			// Back from the pause page: the launch checks do not run again.
			Assert.DoesNotContain("alert:", session.Do("tap", "back", "wait 1300"));
		}
		// A link of "1" counts as no link, so accepting the notice opens no browser.
		server.SetVersion("34", notice: "1", link: "1");
		using (var noLink = new Session())
		{
			Assert.Contains("alert: 公告标题", noLink.Do("wait 1300"));
			Assert.DoesNotContain("browser:", noLink.Do("yes", "wait 100"));
		}
		// A reply without a version offers no update but still shows its notice.
		server.SetVersion(null, notice: "1");
		using (var noVersion = new Session())
			Assert.Contains("alert: 公告标题", noVersion.Do("wait 1300"));
		// Without a download link, accepting the offer opens nothing.
		server.SetVersion("35", download: null);
		using var noDownload = new Session();
		Assert.Contains("alert: 有新版本啦！", noDownload.Do("wait 1300"));
		var answered = noDownload.Do("yes", "wait 100");
		Assert.DoesNotContain("browser:", answered);
		Assert.DoesNotContain("error:", answered);
	}

	[Fact]
	public void Check_for_updates_tells_new_version_latest_or_network_error()
	{
		server.SetVersion("34");
		using var session = new Session();
		// "tap" opens the pause page, and its menu then leads to the settings page where
		// CheckVersionControl lives.
		session.Do("wait 1300", "tap", "menu 设置");
		Assert.Contains("toast: 已经是最新版本", session.Do("tap CheckVersionControl", "wait 500"));
		server.SetVersion("35");
		Assert.Contains("alert: 有新版本啦！", session.Do("tap CheckVersionControl", "wait 500"));
		Assert.Contains("browser: https://objection-app.example/dl.apk", session.Do("yes", "wait 100"));
		server.SetVersion("35", download: null);
		Assert.Contains("alert: 有新版本啦！", session.Do("tap CheckVersionControl", "wait 500"));
		Assert.DoesNotContain("error:", session.Do("yes", "wait 100"));
		server.SetVersion(null);
		Assert.Contains("toast: 网络异常，无法检查更新", session.Do("tap CheckVersionControl", "wait 500"));
		// A stopped server makes the request fail outright, unlike the version-less reply above.
		// The finally block restarts the server so later tests still have one.
		server.Stop();
		try
		{
			Assert.Contains("toast: 网络异常，无法检查更新", session.Do("tap CheckVersionControl", "wait 500"));
		}
		finally
		{
			server.Start();
		}
	}
}
