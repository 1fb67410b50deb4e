/*
 * Reads a device identifier from WebServices.instance and logs it to the WebServices debugger and
 * PrineRiaLog; the constructor stores it in WebServices.instance.currentDeviceID.
 */
using UnityEngine;


public class DeviceIdentification {	

	public DeviceIdentification()
	{
		WebServices.instance.currentDeviceID=DeviceID; 
	}

	/// <summary>
	/// Not cached: every read queries and logs again.
	/// </summary>
	public string DeviceID {
		get {
			string deviceId = WebServices.instance.GetDeviceidentifier ();
			WebServices.instance.mDebbuger (deviceId);
			PrineRiaLog.Log(" _DeviceID Number : " + deviceId, null);
			return deviceId;
		}
	}

	public void test_AndroidJavaObject() {
		AndroidJavaObject phoneObject = new AndroidJavaObject("android.telephony.TelephonyManager");
		string IMEI = phoneObject.Call<string>("getDeviceId");
		PrineRiaLog.Log("_AndroidJavaObject IMEI Number : " + IMEI, null);
	}
}
