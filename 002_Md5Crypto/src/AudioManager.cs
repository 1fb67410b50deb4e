/*
 * Wraps Unity's Microphone in a lazily created singleton that picks the first listed device once,
 * at construction; Record starts looping 44100 Hz capture into a clip of audioLength seconds, and
 * Stop ends it.
 */
using UnityEngine;

public class AudioManager  {


	private static AudioManager audioManager;

	private string deviceName;
 

	private AudioManager()
	{
		Init();
	}



	public static AudioManager instance {



		get{
			if(audioManager==null){
				audioManager = new AudioManager();
			}
			return audioManager;
		}

	}

	void Init(){
		if(Microphone.devices.Length >0){

			deviceName = Microphone.devices[0];

		}

	}

	public AudioClip Record(int audioLength){
		
		return Microphone.Start(deviceName,true,audioLength,44100);
		 
	}

	public void Stop(){
		
		Microphone.End(deviceName);

	}
}
