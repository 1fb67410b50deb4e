using UnityEngine;


public class DeviceIdentification {	

	public DeviceIdentification()
	{
		WebServices.instance.currentDeviceID=DeviceID; 
	}

	public string DeviceID {
		get {
			string DeviceID = WebServices.instance.GetDeviceidentifier ();
			WebServices.instance.mDebbuger (DeviceID);
			PrineRiaLog.Log(" _DeviceID Number : " + DeviceID, null);
			return DeviceID;
		}
	}

	public void test_AndroidJavaObject() {
		AndroidJavaObject phoneObject = new AndroidJavaObject("android.telephony.TelephonyManager");
		string IMEI = phoneObject.Call<string>("getDeviceId");
		PrineRiaLog.Log("_AndroidJavaObject IMEI Number : " + IMEI, null);
	}
}
