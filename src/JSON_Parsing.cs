using UnityEngine;
using System.IO;

/// <summary>
/// Reads the game's JSON data files from Application.dataPath.
/// </summary>
public class JSON_Parsing
{
	private static JSON_Parsing _instance;

	//top key of the file read last ("Default_Block" for Default_Block.json)
	private string map_name = string.Empty;

	public static JSON_Parsing Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new JSON_Parsing();
			}
			return _instance;
		}
	}

	public void readFile(string fileName)
	{
		map_name = Path.GetFileNameWithoutExtension(fileName);
		Variable.Instance.jsRoot = SimpleJSON.JSON.Parse(readFile_str(fileName));
	}

	public string readFile_str(string fileName)
	{
		return File.ReadAllText(Application.dataPath + "/" + fileName);
	}

	//the current stage's comma-separated codes of the map file read last: { "<file name>": { "Stage_<n>": "c,c,..." } }
	public string Map_JSON_parsing()
	{
		return Variable.Instance.jsRoot[map_name]["Stage_" + Variable.Instance.Stage_Info.stage].Value;
	}
}
