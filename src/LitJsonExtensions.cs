using LitJson;

/// <summary>
/// The JsonData and JsonMapper calls the game makes that LitJson names otherwise.
/// </summary>
public static class LitJsonExtensions
{
	public static bool Contains(this JsonData jsonData, string key)
	{
		return jsonData.ContainsKey(key);
	}

	extension(JsonMapper)
	{
		public static string Serialize(object obj)
		{
			return JsonMapper.ToJson(obj);
		}
	}
}
