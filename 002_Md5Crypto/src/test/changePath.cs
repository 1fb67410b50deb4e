using UnityEngine;
using System.IO;

namespace test
{
	class changePath
	{
		string pth;
		string fnam;

		/// <summary>
		/// Moves a file from persistentDataPath into its PrineRia_Data subfolder, only when the
		/// source exists.
		/// </summary>
		void test()
		{
			pth = Application.persistentDataPath;
			fnam = string.Empty;
			string fil = Path.Combine(pth, fnam);
			string fil2 = pth +"/PrineRia_Data/" + fnam;

			PrineRiaLog.Log ("Path save is : "+ fil2);
			if(File.Exists(fil))
			{
				File.Move (fil, fil2);
				PrineRiaLog.Log ("Path save is : "+ fil2);
			}
		}
	}
}
