using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PolicyTests : SceneTest
{
    MenuPolicyAge age;

    void BuildAgePanel()
    {
        Make<MenuPolicy>("Policy");
        age = Make<MenuPolicyAge>("Age");
        age.thisPanel = Go("This");
        age.nextPanel = Go("Next");
        age.agreementPanel = Go("Agreement");
        age.txtAge = Make<Text>();
        age.btnOk = Make<Button>();
        Host.Frame();
    }

    [Fact]
    public void AgePanelAsksTheAgeAndLeadsOn()
    {
        BuildAgePanel();
        Assert.Equal("0 years old", age.txtAge.text);
        Assert.False(age.btnOk.interactable);
        age.ValidateAge(1);
        Assert.Equal("1 year old", age.txtAge.text);
        age.ValidateAge(25);
        Assert.Equal("25 years old", age.txtAge.text);
        Assert.True(age.btnOk.interactable);
        Assert.StartsWith("https://", WWW.sent[0].url);

        age.AcceptAge();
        Assert.True(age.nextPanel.activeSelf);
        Assert.False(age.thisPanel.activeSelf);
        Assert.Equal(DateTime.Now.Year - 25, MenuPolicyHelper.GetBirthyear());

        Host.NewScene();
        PlayerPrefs.DeleteAll();
        BuildAgePanel();
        age.ValidateAge(12);
        age.AcceptAge();
        Assert.False(age.nextPanel.activeSelf);
        Assert.True(MenuPolicyHelper.IsEuConsent());
        Host.Frame();
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);

        Host.NewScene();
        PlayerPrefs.DeleteAll();
        BuildAgePanel();
        Host.Frame();
        age.ValidateAge(30);
        age.AcceptAge();
        Assert.True(age.agreementPanel.activeSelf);
        Assert.False(age.nextPanel.activeSelf);

        Host.NewScene();
        BuildAgePanel();
        Assert.True(age.nextPanel.activeSelf);
    }

    [Fact]
    public void AgreeingStoresTheConsentSendsItAndGoesToTheMenu()
    {
        var policy = Make<MenuPolicy>();
        Host.Frame();
        SceneManager.LoadScene("Policy");
        policy.AgreeNonEU();
        Assert.Equal(1, PlayerPrefs.GetInt("policy"));
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.False(MenuPolicyHelper.IsEuConsent());

        SceneManager.LoadScene("Policy");
        policy.Agree();
        Assert.True(MenuPolicyHelper.HasAgreedToPolicy() && MenuPolicyHelper.IsEuConsent());
        string today = DateTime.Now.ToShortDateString();
        Assert.Equal(today, MenuPolicyHelper.GetConsentAcceptedDate());
        var form = WWW.sent[0].form.fields;
        Assert.Equal("Guns Firearms Sim", form["p"]);
        Assert.Equal(today, form["cd"]);
        Assert.Equal("1", form["a"]);
        Host.Frame();
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WithdrawingRevokesTheConsent()
    {
        var withdraw = Make<MenuPolicyWithdraw>();
        withdraw.canvas = Go("Canvas");
        withdraw.toggleObjectsOnShow = new[] { Go("Menu") };
        Host.Frame();
        Assert.False(withdraw.canvas.activeSelf);
        withdraw.Show();
        Assert.True(withdraw.canvas.activeSelf);
        Assert.False(withdraw.toggleObjectsOnShow[0].activeSelf);
        withdraw.No();
        Assert.False(withdraw.canvas.activeSelf);
        Assert.True(withdraw.toggleObjectsOnShow[0].activeSelf);

        MenuPolicyHelper.AgreePolicy();
        withdraw.Yes();
        Assert.False(MenuPolicyHelper.HasAgreedToPolicy());
        var form = WWW.sent[0].form.fields;
        Assert.Equal(DateTime.Now.ToShortDateString(), form["wd"]);
        Assert.Equal("0", form["a"]);
        Host.Frame();
        Assert.Equal("Policy", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WithdrawButtonShowsOnlyForEuConsentAtSixteen()
    {
        foreach (var (yearsOld, policy, shown) in new[] { (16, 2, true), (15, 2, false), (30, 1, false) })
        {
            Host.NewScene();
            MenuPolicyHelper.SetBirthyear(yearsOld);
            PlayerPrefs.SetInt("policy", policy);
            var button = Make<MenuPolicyWithdrawButton>();
            Host.Frame();
            Assert.Equal(shown, button.gameObject.activeSelf);
        }
        MenuPolicyHelper.SetBirthyear(20);
        Assert.False(MenuPolicyHelper.AgeIsAdult());
        MenuPolicyHelper.SetBirthyear(21);
        Assert.True(MenuPolicyHelper.AgeIsAdult());
        Assert.Equal(new DateTime(DateTime.Now.Year - 21, 1, 1), MenuPolicyHelper.GetBirthdayAsDateTime());
    }
}
