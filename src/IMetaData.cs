/*
 * Contract for records that convert to and from LitJson data and expose an integer key, which
 * DataExchange.list2dic uses as the dictionary key.
 */
using LitJson;

public interface IMetaData {
	void fromJson(JsonData data);
	
	JsonData toJsonData();
	
	int getIntKey();
}
