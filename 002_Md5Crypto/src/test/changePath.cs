using UnityEngine;
using System.IO;

namespace test
{
	class changePath
	{
		string dataPath;
		string fileName;

		/// <summary>
		/// Moves a file from persistentDataPath into its PrineRia_Data subfolder, only when the
		/// source exists.
		/// </summary>
		void test()
		{
			dataPath = Application.persistentDataPath;
			fileName = string.Empty;
			string sourcePath = Path.Combine(dataPath, fileName);
			string targetPath = dataPath +"/PrineRia_Data/" + fileName;

			PrineRiaLog.Log ("Path save is : "+ targetPath);
			if(File.Exists(sourcePath))
			{
				File.Move (sourcePath, targetPath);
				PrineRiaLog.Log ("Path save is : "+ targetPath);
			}
		}
	}
}
