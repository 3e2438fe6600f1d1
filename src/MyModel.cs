/*
 * Reflection-based binary serializer for MyModel trees. toBytes writes the type's full name, then
 * one tagged record per public string, int or List field, recursing into list elements. decode
 * reads the name, creates that type from the executing assembly and calls fromBytes once per
 * supported field, and each call consumes one record. Fields of other types, such as the int
 * dictionary, are neither written nor read.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Linq;

internal class MyModel
{
	/// <summary>
	/// Byte constants go through the single-byte Write overload, which matches ReadByte in
	/// fromBytes.
	/// </summary>
	private const byte TAG_STRING = 1;
	private const byte TAG_INT = 2;
	private const byte TAG_LIST = 3;
    
	public string strValue = "fdsdf";
	public int intValue = 1;
	
	/// <summary>
	/// Static, so GetFields with BindingFlags.Instance never returns it and it is not serialized.
	/// </summary>
	public static Dictionary<string, int> classReg = new Dictionary<string, int>();
	public List<MyModel> listValue = new List<MyModel>();
	public Dictionary<int, int> intDic = new Dictionary<int, int>();
	public MyModel()
	{
		strValue = "random_" + new DateTime().Millisecond;
		intValue = new DateTime().Millisecond;
	}

	public void printObject()
	{
		LogManager.instance.Log("strValue:" + strValue + ",intValue:" + intValue + ",list.len:" + listValue.Count);
		int len = listValue.Count;
		for (int i = 0; i < len; i++)
		{
			listValue[i].printObject();
		}
	}

	/// <summary>
	/// This field is private and Name is a property, so the public-field reflection used for
	/// serialization picks up neither.
	/// </summary>
	private string m_name = string.Empty;

	public string Name
	{
		get { return m_name; }
		set { m_name = value; }
	}

	//输出属性获字段名
	public void GetFieldInfoArray()
	{
		FieldInfo[] filedInfos = null;
		filedInfos = this.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
		FieldInfo filedInfo = null;
		for (int i = 0; i < filedInfos.Length; i++)
		{
			filedInfo = filedInfos[i];
			UnityEngine.Debug.Log(filedInfo.Name + "," + filedInfo.GetValue(this) + "," + filedInfo.FieldType.Name);
		}
	}

	/// <summary>
	/// 结构:类名,(成员标识,成员)xxx
	/// </summary>
	public void toBytes(BinaryWriter writer)
	{
		Type classType = this.GetType();
		string fullName = classType.FullName;
		writer.Write(fullName);
		FieldInfo[] filedInfos = this.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
		FieldInfo filedInfo = null;
		for (int i = 0; i < filedInfos.Length; i++)
		{
			filedInfo = filedInfos[i];
			// Types are matched by short name, so any public field whose type is named String,
			// Int32 or List`1 takes these branches.
			if (filedInfo.FieldType.Name.Equals("String"))
			{
				writer.Write(TAG_STRING);
				//写FieldName
				writer.Write(filedInfo.Name);
				//写FieldValue
				writer.Write((string)filedInfo.GetValue(this));
			}
			else if (filedInfo.FieldType.Name.Equals("Int32"))
			{
				writer.Write(TAG_INT);
				//写FieldName
				writer.Write(filedInfo.Name);
				//写FieldValue
				writer.Write((int)filedInfo.GetValue(this));
			}
			else if (filedInfo.FieldType.Name.Equals("List`1"))
			{
				writer.Write(TAG_LIST);
				//写FieldName
				writer.Write(filedInfo.Name);
				//写FieldValue
				List<MyModel> listValue = filedInfo.GetValue(this) as List<MyModel>;
				// Each element writes its own class name through toBytes, which lets decode
				// recreate subclasses inside the list.
				int len = listValue.Count;
				LogManager.instance.Log("write list.len:" + len);
				writer.Write(len);
				MyModel tmpModel = null;
				for (int j = 0; j < len; j++)
				{
					tmpModel = listValue[j];
					tmpModel.toBytes(writer);
				}
			}
		}
	}

	public void fromBytes(BinaryReader reader)
	{
		byte tag = reader.ReadByte();
		string fieldName = reader.ReadString();
		// Fields are matched by the name stored in the record, so records need not arrive in
		// GetFields order; only their number has to match.
		FieldInfo filedInfo = this.GetType().GetField(fieldName);
		if (tag == TAG_STRING)
		{
			//读FieldValue
			string value = reader.ReadString();
			filedInfo.SetValue(this, value);
		}
		else if (tag == TAG_INT)
		{
			//读FieldValue
			int value = reader.ReadInt32();
			filedInfo.SetValue(this, value);
		}
		else if (tag == TAG_LIST)
		{
			List<MyModel> listValue = new List<MyModel>();
			//读FieldValue
			int len = reader.ReadInt32();
			LogManager.instance.Log("read list.len:" + len);
			for (int i = 0; i < len; i++)
			{
				// List elements are full nested objects that each start with a class name, so
				// decode reads them rather than fromBytes.
				listValue.Add(decode(reader));
			}
			filedInfo.SetValue(this, listValue);
		}
	}

	public static MyModel decode(BinaryReader br)
	{
		
		//读取类名
		string className = br.ReadString();
		//实例化obj
		MyModel obj = System.Reflection.Assembly.GetExecutingAssembly().CreateInstance(className) as MyModel;
		FieldInfo[] filedInfos = obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
		for (int i = 0; i < filedInfos.Length; i++)
		{
			string typeName = filedInfos[i].FieldType.Name;
			// The count of supported fields here must equal the count toBytes wrote. For MyModel
			// that is strValue, intValue and listValue, three records.
			if (typeName.Equals("String") || typeName.Equals("Int32") || typeName.Equals("List`1"))
			{
				obj.fromBytes(br);
			}
		}
		return obj;
	}

	/// <summary>
	/// Returns true only when a public field with that name exists; null or empty names return
	/// false without a lookup.
	/// </summary>
	public bool ContainField(string fieldName)
	{
		if (!string.IsNullOrEmpty(fieldName))
		{
			FieldInfo filedInfo = this.GetType().GetField(fieldName);
			LogManager.instance.Log("haha:" + filedInfo + ",propertyName:" + fieldName);
			return filedInfo != null;
		}
		LogManager.instance.Log("haha1");
		return false;
	}
}
