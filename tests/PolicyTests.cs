/*
 * Tests the age and consent flow: the age panel, agreement inside and outside the EU, withdrawal
 * of consent and the withdraw button. Requests go over HTTP to a local stub server that Serve
 * starts per test. The stored consent is read back from the last line of the consent file.
 * Coroutines waiting on requests move on only while frames run, so each step that sends a request
 * is followed by AwaitAnswers before its results are checked.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Web;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The EU check and the consent service are the replacement in stubs/WebServices, started here on loopback.
public class PolicyTests : SceneTest, IDisposable
{
    /// <summary>
    /// The age panel built by the most recent BuildAgePanel call.
    /// </summary>
    MenuPolicyAge age;
    HttpListener server;

    /// <summary>
    /// Each test starts with no consent file, so KeptForm reads only what this test wrote.
    /// </summary>
    public PolicyTests() { File.Delete(WebServices.consentFile); }

    public void Dispose()
    {
        // Clearing WWW_HOST keeps later tests from using this test's address.
        server?.Close();
        Environment.SetEnvironmentVariable("WWW_HOST", null);
    }

    void Serve(string country)
    {
        server?.Close();
        // Binding port 0 lets the system pick a free loopback port. The port is released, reused
        // for the stub and handed to requests through WWW_HOST.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        server = WebServices.Start(port, country);
        Environment.SetEnvironmentVariable("WWW_HOST", "http://127.0.0.1:" + port);
    }

    // Runs frames until every request is answered, then one more, in which the coroutines waiting for them go on.
    static void AwaitAnswers()
    {
        // Waiting stops after 10 seconds even if some requests are still open.
        for (var watch = Stopwatch.StartNew(); !WWW.sent.All(w => w.isDone) && watch.ElapsedMilliseconds < 10000; Thread.Sleep(1)) Host.Frame();
        Host.Frame();
    }

    static System.Collections.Specialized.NameValueCollection KeptForm()
    {
        // Each consent record is one query-string line, and the newest is the last.
        return HttpUtility.ParseQueryString(File.ReadAllLines(WebServices.consentFile).Last());
    }

    // With no country the server is stopped, so the EU check fails.
    void BuildAgePanel(string country)
    {
        Host.NewScene();
        if (country != null) Serve(country);
        else server.Close();
        Make<MenuPolicy>("Policy");
        age = Make<MenuPolicyAge>("Age");
        age.thisPanel = Go("This");
        age.nextPanel = Go("Next");
        age.agreementPanel = Go("Agreement");
        age.txtAge = Make<Text>();
        age.btnOk = Make<Button>();
        Host.Frame();
        AwaitAnswers();
    }

    [Fact]
    public void AgePanelAsksTheAgeAndLeadsOn()
    {
        BuildAgePanel("DE");
        // The age starts at 0 with OK disabled. At 1 the text uses the singular "year", and 25
        // enables OK.
        Assert.Equal("0 years old", age.txtAge.text);
        Assert.False(age.btnOk.interactable);
        age.ValidateAge(1);
        Assert.Equal("1 year old", age.txtAge.text);
        age.ValidateAge(25);
        Assert.Equal("25 years old", age.txtAge.text);
        Assert.True(age.btnOk.interactable);

        age.AcceptAge();
        Assert.True(age.nextPanel.activeSelf);
        Assert.False(age.thisPanel.activeSelf);
        // The stored birth year is the current year minus the age.
        Assert.Equal(DateTime.Now.Year - 25, MenuPolicyHelper.GetBirthyear());
        UnityEngine.Object.FindObjectOfType<MenuPolicy>().Agree();
        // From Germany, agreeing stores policy 2 and sends a record with the app name, today's
        // date and a=1, then opens Menu.
        Assert.Equal(2, PlayerPrefs.GetInt("policy"));
        AwaitAnswers();
        var form = KeptForm();
        Assert.Equal("Guns Firearms Sim", form["p"]);
        Assert.Equal(DateTime.Now.ToShortDateString(), form["cd"]);
        Assert.Equal("1", form["a"]);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);

        PlayerPrefs.DeleteAll();
        BuildAgePanel("DE");
        // At 12 in the EU, the panel does not lead to the next step. It marks EU consent and goes
        // to Menu.
        age.ValidateAge(12);
        age.AcceptAge();
        Assert.False(age.nextPanel.activeSelf);
        Assert.True(MenuPolicyHelper.IsEuConsent());
        AwaitAnswers();
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);

        PlayerPrefs.DeleteAll();
        // From the US, an adult sees the agreement panel instead of the next one.
        BuildAgePanel("US");
        age.ValidateAge(30);
        age.AcceptAge();
        Assert.True(age.agreementPanel.activeSelf);
        Assert.False(age.nextPanel.activeSelf);

        // Without clearing prefs, the stored age leads straight to the next panel.
        BuildAgePanel("US");
        Assert.True(age.nextPanel.activeSelf);

        PlayerPrefs.DeleteAll();
        // When the EU check fails, an adult is led on as from the EU, not to the agreement.
        BuildAgePanel(null);
        age.ValidateAge(30);
        age.AcceptAge();
        Assert.True(age.nextPanel.activeSelf);
        Assert.False(age.agreementPanel.activeSelf);
    }

    [Fact]
    public void AgreeingOutsideTheEuStoresTheConsentAndGoesToTheMenu()
    {
        var policy = Make<MenuPolicy>();
        Host.Frame();
        SceneManager.LoadScene("Policy");
        // The non-EU agreement stores policy 1 with today's date and no EU flag.
        policy.AgreeNonEU();
        Assert.Equal(1, PlayerPrefs.GetInt("policy"));
        Assert.True(MenuPolicyHelper.HasAgreedToPolicy());
        Assert.False(MenuPolicyHelper.IsEuConsent());
        Assert.Equal(DateTime.Now.ToShortDateString(), MenuPolicyHelper.GetConsentAcceptedDate());
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WithdrawingRevokesTheConsent()
    {
        Serve("DE");
        var withdraw = Make<MenuPolicyWithdraw>();
        withdraw.canvas = Go("Canvas");
        withdraw.toggleObjectsOnShow = new[] { Go("Menu") };
        Host.Frame();
        Assert.False(withdraw.canvas.activeSelf);
        // Show opens the canvas and hides the listed menu objects; No reverses both.
        withdraw.Show();
        Assert.True(withdraw.canvas.activeSelf);
        Assert.False(withdraw.toggleObjectsOnShow[0].activeSelf);
        withdraw.No();
        Assert.False(withdraw.canvas.activeSelf);
        Assert.True(withdraw.toggleObjectsOnShow[0].activeSelf);

        // Yes after an agreement revokes it, records a=0 with today's withdrawal date and returns
        // to the Policy scene.
        MenuPolicyHelper.AgreePolicy();
        withdraw.Yes();
        Assert.False(MenuPolicyHelper.HasAgreedToPolicy());
        AwaitAnswers();
        var form = KeptForm();
        Assert.Equal(DateTime.Now.ToShortDateString(), form["wd"]);
        Assert.Equal("0", form["a"]);
        Assert.Equal("Policy", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WithdrawButtonShowsOnlyForEuConsentAtSixteen()
    {
        // The button shows only for EU consent (policy 2) at 16 or older. Age 15 with EU consent,
        // or age 30 without it, hides it.
        foreach (var (yearsOld, policy, shown) in new[] { (16, 2, true), (15, 2, false), (30, 1, false) })
        {
            Host.NewScene();
            // SetBirthyear takes an age in years, as the birthday check at the end shows.
            MenuPolicyHelper.SetBirthyear(yearsOld);
            PlayerPrefs.SetInt("policy", policy);
            var button = Make<MenuPolicyWithdrawButton>();
            Host.Frame();
            Assert.Equal(shown, button.gameObject.activeSelf);
        }
        // AgeIsAdult needs 21: 20 is not adult and 21 is. The birthday is January 1 of the year 21
        // years back.
        MenuPolicyHelper.SetBirthyear(20);
        Assert.False(MenuPolicyHelper.AgeIsAdult());
        MenuPolicyHelper.SetBirthyear(21);
        Assert.True(MenuPolicyHelper.AgeIsAdult());
        Assert.Equal(new DateTime(DateTime.Now.Year - 21, 1, 1), MenuPolicyHelper.GetBirthdayAsDateTime());
    }
}
