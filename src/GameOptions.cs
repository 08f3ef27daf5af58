/*
 * A static wrapper over PlayerPrefs for game settings. Every setter writes its key and then calls
 * Save. Booleans are stored as 0/1 ints, and their getters treat any nonzero value as true. The
 * jam and light-strike settings store an index that the getters turn into a percentage through a
 * fixed table. RestoreDefault and ResetLanguage delete keys so the getters fall back to their
 * defaults.
 */
using UnityEngine;

public class GameOptions : MonoBehaviour {

	static string OPT_JAMS = "o_jams";
	static string OPT_LIGHT_STRIKES = "o_light_strikes";
	static string OPT_SMOKE_EFFECTS = "o_smoke_effects";
	static string OPT_UNLIMITED_AMMO = "o_unlimited_ammo";
	static string OPT_FLIP = "o_flip";
	static string OPT_SCREEN_ORIENTATION = "o_screen_orientation";
	static string OPT_AUTO_RELOAD = "o_auto_reload";
	static string OPT_ACCELEROMETER = "o_accel";

	static string OPT_VOL_GUN_FIRE = "o_vol_fire";
	static string OPT_VOL_CASINGS = "o_vol_casings";

	static string OPT_SCALE = "o_scale";

	static string OPT_LINEAR_RECOIL = "o_lin_Recoil";
	static string OPT_ROT_RECOIL = "o_rot_recoil";

	public static void SetLightStrikes(float f){
		PlayerPrefs.SetFloat(OPT_LIGHT_STRIKES, f);
		SaveChanges();
	}

	public static float GetLightStrikes(bool rawValue = false){
		float[] strikeValues = new float[] {
			0f,
			0.1f,
			10f,
			25f,
			50f
		};
		
		// The setting is stored as a float and truncated to an index; 2.7 becomes 2, giving 10.
		// Any index outside 0 to 4 makes the table lookup throw IndexOutOfRangeException.
		int value = (int)PlayerPrefs.GetFloat(OPT_LIGHT_STRIKES, 0f);

		if(rawValue){
			// With rawValue set, the index itself is returned as a float instead of the table
			// value.
			return value;
		}
		
		return strikeValues[value];
	}

	public static void SetJams(float f){
		PlayerPrefs.SetFloat(OPT_JAMS, f);
		SaveChanges();
	}

	public static float GetJams(bool rawValue = false){
		float[] jamValues = new float[] {
			0f,
			0.1f,
			1f,
			10f,
			25f,
			50f
		};
		
		// Valid indices run from 0 to 5; for example, 3 maps to 10.
		int value = (int)PlayerPrefs.GetFloat(OPT_JAMS, 0f);

		if(rawValue){
			return value;
		}
		
		return jamValues[value];
	}

	public static void SetSmokeEffects(bool b){
		PlayerPrefs.SetInt(OPT_SMOKE_EFFECTS, (b)?1:0);
		SaveChanges();
	}

	public static bool GetSmokeEffects(){
		// The default is 1, so smoke is on when the key is unset, unlike the other boolean
		// options, which default to off.
		return (PlayerPrefs.GetInt(OPT_SMOKE_EFFECTS, 1) == 0)?false:true;
	}

	public static void SetUnlimitedAmmo(bool b){
		PlayerPrefs.SetInt(OPT_UNLIMITED_AMMO, (b)?1:0);
		SaveChanges();
	}
	
	public static bool GetUnlimitedAmmo(){
		return (PlayerPrefs.GetInt(OPT_UNLIMITED_AMMO, 0) == 0)?false:true;
	}

	public static void RestoreDefault(){
		// The language key is not deleted here; only ResetLanguage removes it. No SaveChanges call
		// follows these deletions.
		PlayerPrefs.DeleteKey(OPT_JAMS);
		PlayerPrefs.DeleteKey(OPT_LIGHT_STRIKES);
		PlayerPrefs.DeleteKey(OPT_SMOKE_EFFECTS);
		PlayerPrefs.DeleteKey(OPT_UNLIMITED_AMMO);
		PlayerPrefs.DeleteKey(OPT_FLIP);
		PlayerPrefs.DeleteKey(OPT_SCREEN_ORIENTATION);
		PlayerPrefs.DeleteKey(OPT_AUTO_RELOAD);
		PlayerPrefs.DeleteKey(OPT_ACCELEROMETER);
		PlayerPrefs.DeleteKey(OPT_VOL_GUN_FIRE);
		PlayerPrefs.DeleteKey(OPT_VOL_CASINGS);
		PlayerPrefs.DeleteKey(OPT_SCALE);
		PlayerPrefs.DeleteKey(OPT_LINEAR_RECOIL);
		PlayerPrefs.DeleteKey(OPT_ROT_RECOIL);
	}
	
	public static void SetFlip(bool b){
		PlayerPrefs.SetInt(OPT_FLIP, (b)?1:0);
		SaveChanges();
	}
	
	public static bool GetFlip(){
		return (PlayerPrefs.GetInt(OPT_FLIP, 0) == 0)?false:true;
	}
	
	public static void SetScreenOrientation(int v){
		PlayerPrefs.SetInt(OPT_SCREEN_ORIENTATION, v);	
		SaveChanges();
	}
	
	public static int GetScreenOrientation() {
		// Returns 0 when the key is unset.
		return PlayerPrefs.GetInt(OPT_SCREEN_ORIENTATION, 0);
	}

	public static void SaveChanges(){
		// Writes the pending PlayerPrefs changes to storage.
		PlayerPrefs.Save();
	}
	
	public static void SetAutoReload(bool b){
		PlayerPrefs.SetInt(OPT_AUTO_RELOAD, (b)?1:0);
		SaveChanges();
	}
	
	public static bool GetAutoReload(){
		return (PlayerPrefs.GetInt(OPT_AUTO_RELOAD, 0) == 0)?false:true;
	}
	
	public static void SetAccelerometer(bool b){
		PlayerPrefs.SetInt(OPT_ACCELEROMETER, (b)?1:0);
		SaveChanges();
	}
	
	public static bool GetAccelerometer(){
		return (PlayerPrefs.GetInt(OPT_ACCELEROMETER, 0) == 0)?false:true;
	}
	
	//Sound
	public static void SetVolumeGunFire(float f){
		PlayerPrefs.SetFloat(OPT_VOL_GUN_FIRE, f);
		SaveChanges();
	}
	
	public static float GetVolumeGunFire(){
		// Gun-fire volume defaults to 1.0; the casing volume getter below defaults to 0.5.
		return PlayerPrefs.GetFloat(OPT_VOL_GUN_FIRE, 1.0f);
	}
	
	public static void SetVolumeCasings(float f){
		PlayerPrefs.SetFloat(OPT_VOL_CASINGS, f);
		SaveChanges();
	}
	
	public static float GetVolumeCasings(){
		return PlayerPrefs.GetFloat(OPT_VOL_CASINGS, 0.5f);
	}
	
	public static void SetScale(float f){
		PlayerPrefs.SetFloat(OPT_SCALE, f);
		SaveChanges();
	}
	
	public static float GetScale(){
		return PlayerPrefs.GetFloat(OPT_SCALE, 1.0f);
	}
	
	public static void SetLinearRecoil(float f){
		PlayerPrefs.SetFloat(OPT_LINEAR_RECOIL, f);
		SaveChanges();
	}
	
	public static float GetLinearRecoil(){
		return PlayerPrefs.GetFloat(OPT_LINEAR_RECOIL, 1.0f);
	}
	
	public static void SetRotationalRecoil(float f){
		PlayerPrefs.SetFloat(OPT_ROT_RECOIL, f);
		SaveChanges();
	}
	
	public static float GetRotationalRecoil(){
		return PlayerPrefs.GetFloat(OPT_ROT_RECOIL, 1.0f);
	}


	static string OPT_LANGUAGE = "o_lang";

	public static void ResetLanguage(){
		// After this, IsLanguageConfigured returns false. The deletion is not followed by
		// SaveChanges.
		PlayerPrefs.DeleteKey(OPT_LANGUAGE);
	}
	
	public static bool IsLanguageConfigured(){
		return PlayerPrefs.HasKey(OPT_LANGUAGE);
	}
	
	public static void SetLanguage(string str){
		PlayerPrefs.SetString(OPT_LANGUAGE, str);
		SaveChanges();
	}

	public static string GetLanguage(){
		// Returns "loc_en" when no language has been stored.
		return PlayerPrefs.GetString(OPT_LANGUAGE, "loc_en");
	}
}
