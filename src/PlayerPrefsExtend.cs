/*
 * Stores an object's public fields as separate MyPrefs entries keyed "name.FieldName" and rebuilds
 * a fresh object from those entries. Save and GetValue must be called with the same name prefix
 * and type for the keys to line up.
 */
using UnityEngine;
using System.Text;
using System;
using System.Reflection;

public class PlayerPrefsExtend : MonoBehaviour
{
	public PlayerPrefsExtend()
	{
	}

	public static void Save(string name, object o)
	{
		Type t = o.GetType();
		FieldInfo[] infos = t.GetFields();
		for (int i = 0; i < infos.Length; i++)
		{
			string fullName = name + "." + infos[i].Name;
			// Dispatch is on the CLR type name, so a field of any type not listed here is skipped
			// and never stored.
			switch (infos[i].FieldType.Name)
			{
				case "String":
					MyPrefs.SetString(fullName, (string)infos[i].GetValue(o) ?? string.Empty);
					break;
				case "Int32":
				case "Int64":
				case "Int":
				case "uInt":
					MyPrefs.SetInt(fullName, Convert.ToInt32(infos[i].GetValue(o)));
					break;
				case "Single":
				case "Float":
					MyPrefs.SetFloat(fullName, (float)infos[i].GetValue(o));
					break;
			}
		}
	}

	public static T GetValue<T>(string name) where T : new()
	{
		T t = new T();
		Type type = t.GetType();
		FieldInfo[] infos = type.GetFields();
		for (int i = 0; i < infos.Length; i++)
		{
			string fullName = name + "." + infos[i].Name;
			switch (infos[i].FieldType.Name)
			{
				case "String":
					infos[i].SetValue(t, MyPrefs.GetString(fullName, string.Empty));
					break;
				case "Int32":
				case "Int64":
				case "Int":
				case "uInt":
					// Values are read back as ints, so ChangeType converts each one to the field's
					// own type before assignment.
					infos[i].SetValue(t, Convert.ChangeType(MyPrefs.GetInt(fullName, 0), infos[i].FieldType));
					break;
				case "Single":
				case "Float":
					infos[i].SetValue(t, MyPrefs.GetFloat(fullName, 0f));
					break;
			}
		}
		return t;
	}
}
