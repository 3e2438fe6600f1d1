/*
 * LitJson experiments. Start runs only test2, which builds a JsonData object, logs it serialized
 * two ways and parses it back. test reads Resources/test.json and converts each row into a
 * CfgTestGood.
 */
using LitJson;
using UnityEngine;

using System.IO;

public class TestJson : MonoBehaviour {
	void Start () {
		test2();
	}

	private void test2()
	{
		JsonData profileData = new JsonData();
		profileData["name"] = 1;
		profileData["gameLv"] = 2;
		profileData["exp"] = 3;
		profileData["gold"] = 3;
		profileData["userLv"] = 4;
		profileData["canChallengeBoss"] = 4;
		
		
		string profileJson = JsonMapper.Serialize(profileData);
		LogManager.instance.Log("profileJson:"+ profileJson);
		LogManager.instance.Log("profileJson2:"+ profileData.ToJson());

		JsonData tmpData = JsonMapper.ToObject(profileData.ToJson()); 
		Debug.Log(tmpData["name"]);
	}

	// Update is called once per frame
	void Update () {
		
	}

	void test ()
	{
		StreamReader sr = new StreamReader(Application.dataPath + "/Resources/test.json");
		string json = sr.ReadToEnd();
		LogManager.instance.Log("json:" + json);

		//解析json数据
		JsonData job = JsonMapper.ToObject(json);
		// The file must hold an object whose mysql.row is an array of rows carrying the keys that
		// CfgTestGood.fromJson reads.
		JsonData rows = job["mysql"]["row"];

		CfgTestGood tmp = null;
		for(int i=0;i<rows.Count;i++)
		{
			JsonData ins = rows[i];

		    tmp = new CfgTestGood();
			tmp.fromJson(ins);
			LogManager.instance.Log("tmp.name:"+ tmp.name);
			
		}

		CfgTestGood good = new CfgTestGood();
		good.name = "haha";
		good.id = 23;
		// Fields not set here keep their defaults, empty strings and zeros, in the output.
		LogManager.instance.Log("enen:"+ JsonMapper.Serialize(good.toJsonData()));
		

	}
	
}
