/*
 * Round-trips a MyModel with three child models through binary serialization on start. It prints
 * the model, writes it to test.data under the persistent data path with toBytes, then reads it
 * back with MyModel.decode and prints the result for comparison.
 */
using UnityEngine;
using System.IO;

public class MySer : MonoBehaviour
{

	public MySer()
	{
	}

	
	void Start () {
		MyModel test = new MyModel ();
		test.listValue.Add (new MyModel ());
		test.listValue.Add (new MyModel ());
		test.listValue.Add (new MyModel ());
		test.printObject ();

		string filePath = @Application.persistentDataPath + "/test.data";
		FileStream fileStream = new FileStream (filePath,FileMode.Create,FileAccess.Write);
		BinaryWriter writer = new BinaryWriter (fileStream);
		test.toBytes (writer);
		writer.Close ();
		fileStream.Close ();

		LogManager.instance.Log ("----------------");
		FileStream readFileStream = new FileStream (filePath,FileMode.Open,FileAccess.Read);
		BinaryReader reader = new BinaryReader (readFileStream);
		MyModel t = MyModel.decode (reader);
		t.printObject ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
