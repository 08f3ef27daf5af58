/*
 * Static helpers that keep privacy-consent state and the player's birth year in PlayerPrefs, and
 * post consent or withdrawal records to a remote server. The policy key holds 0 for not agreed or
 * withdrawn, 1 for a non-EU agreement and 2 for an EU agreement. The dates read by the send
 * methods are written by AgreePolicy, AgreeNonEU and WithdrawConsent, so those must run first.
 */
using System;
using System.Collections;
using UnityEngine;

public class MenuPolicyHelper : MonoBehaviour
{
    public static void AgreePolicy()
    {
        //Set preferences to show policy as agreed
        PlayerPrefs.SetInt("policy", 2);

        //Save the acceptance date
        PlayerPrefs.SetString("policy_date_accepted", System.DateTime.Now.ToShortDateString());

        // Writes the preferences to storage now instead of waiting for application quit.
        PlayerPrefs.Save();
    }

    public static void AgreeNonEU()
    {
        //Set preferences to show policy as agreed
        PlayerPrefs.SetInt("policy", 1);

        //Save the acceptance date
        PlayerPrefs.SetString("policy_date_accepted", System.DateTime.Now.ToShortDateString());

        PlayerPrefs.Save();
    }

    public static bool HasAgreedToPolicy()
    {
        return PlayerPrefs.GetInt("policy", 0) > 0;
    }

    public static bool IsBirthyearKnown()
    {
        return PlayerPrefs.HasKey("policy_year");
    }

    public static void SetBirthyear(int currentAge)
    {
        // Stores a birth year rather than an age: age 18 in year Y stores Y-18, so GetAge rises
        // each calendar year without being set again.
        int yearBorn = System.DateTime.Now.Year - currentAge;
        PlayerPrefs.SetInt("policy_year", yearBorn);

        PlayerPrefs.Save();
    }

    public static int GetBirthyear()
    {
        // With no stored year, 2000 is assumed, making an unknown player's age the current year
        // minus 2000.
        return PlayerPrefs.GetInt("policy_year", 2000);
    }

    public static int GetAge()
    {
        return System.DateTime.Now.Year - GetBirthyear();
    }

    public static bool AgeAllowsPersonalizedAds() {
        // The threshold is 16 here; AgeIsAdult uses 21.
        return GetAge() >= 16;
    }

    public static bool AgeIsAdult()
    {
        return GetAge() >= 21;
    }

    public static string GetConsentAcceptedDate()
    {
        return PlayerPrefs.GetString("policy_date_accepted");
    }

    public static string GetConsentWithdrawDate()
    {
        return PlayerPrefs.GetString("policy_date_revoked");
    }

    public static void WithdrawConsent()
    {
        //Set preferences to show policy as not agreed
        PlayerPrefs.SetInt("policy", 0);

        //Save the withdrawal date
        PlayerPrefs.SetString("policy_date_revoked", System.DateTime.Now.ToShortDateString());

        PlayerPrefs.Save();
    }

    public static IEnumerator SendConsentAgreementToServer()
    {
        Debug.Log("Send");
        WWWForm form = new WWWForm();
        form.AddField("p", MenuPolicySetup.GetProductName());
        form.AddField("did", GetDeviceId());
        // Dates come from ToShortDateString, so their format follows the device culture.
        form.AddField("cd", MenuPolicyHelper.GetConsentAcceptedDate());
        // a is 1 for an agreement and 0 in the withdrawal request.
        form.AddField("a", 1);

        WWW www = new WWW("http://www.consent-service.example/consent/i.php", form);

        // Waits for the request to finish; the response is never read, and the request is disposed
        // in either case.
        yield return www;
        www.Dispose();
    }

    public static IEnumerator SendConsentWithdrawToServer()
    {
        Debug.Log("Send");
        WWWForm form = new WWWForm();
        form.AddField("p", MenuPolicySetup.GetProductName());
        form.AddField("did", GetDeviceId());
        form.AddField("wd", MenuPolicyHelper.GetConsentWithdrawDate());
        form.AddField("a", 0);

        WWW www = new WWW("http://www.consent-service.example/consent/i.php", form);

        yield return www;
        www.Dispose();
    }

    static string GetDeviceId()
    {
        return string.Empty;
    }

    public static DateTime GetBirthdayAsDateTime()
    {
        // Only the year is kept, so the date is set to January 1 of that year.
        DateTime birthdate = new DateTime(MenuPolicyHelper.GetBirthyear(), 1, 1);

        return birthdate;
    }

    public static bool IsEuConsent()
    {
        // True only for the EU value 2; a non-EU agreement and a withdrawal both give false.
        return PlayerPrefs.GetInt("policy", 0) == 2;
    }
}
