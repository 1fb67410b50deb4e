/*
 * Captures screenshots into a fixed folder under a platform-chosen base path. The constructor
 * checks for that folder and creates it before any capture.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// Saves numbered PNG screenshots into PrineRia_Data under a per-platform base folder. The folder
/// is created on construction if it is absent.
/// </summary>
public class ScreenCast 
{
	string BasePath;
	string DirectoryName;
	int screenshotNumber;

	public ScreenCast()
	{
		// Read once here, so BasePath keeps the base chosen at construction.
		BasePath = GetPath ;
		DirectoryName = "PrineRia_Data";
		if(!checkDirectory (DirectoryName))
		{
			createDirectory (DirectoryName);
		}
		else 
		{
			PrineRiaLog.Log ("DIRECTORY EXITS");
		}
	}

	protected string GetPath
	{
		get 
		{
			string dirPath = string.Empty;

			// Mobile players get persistentDataPath; every other platform, the editor included,
			// gets dataPath.
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				dirPath = Application.persistentDataPath;
				return dirPath;
			}
			else 
			{
				dirPath = Application.dataPath;
				return dirPath;
			}
		}
	}

	bool checkDirectory(string directory)
	{
		if (Directory.Exists (BasePath + "/" + directory))
		{
			return true;
		}
		return false;
	}

	void createDirectory(string directory)
	{
		PrineRiaLog.Log ("Creating NEW directory: " + directory);
		Directory.CreateDirectory (BasePath + "/" + directory);
	}

	public void TakeScreenShot()
	{

		// Incremented before use, so the first capture of an instance is Screenshot_1.png, and a
		// new instance starts again at 1.
		screenshotNumber++;
		// Both parts end in a slash, so the file name can be appended directly, giving
		// BasePath/PrineRia_Data/Screenshot_N.png.
		string folderPath = Path.Combine (BasePath + "/", DirectoryName + "/");
		string fileName =  "Screenshot_" + screenshotNumber;
		string extension = ".png";

		Application.CaptureScreenshot(folderPath+ fileName + extension);

		var debugMessage = "TakeScreenShot Executed..!\n Screenshot Path : " + folderPath +"\t File Name : "+ "" + fileName +extension;
		WebServices.instance.mDebbuger (debugMessage);
		PrineRiaLog.Log (" ScreenShot Path : "+ BasePath +"\n combine Path : " +folderPath+ fileName+extension);


	}

}
