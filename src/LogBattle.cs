/*
 * Holds one battle log entry: the attacker and defender (document id, name, level, rank before and
 * after), a timestamp and an outcome code. fromJson fills every field from a LitJson object, and
 * toJsonData writes them back under the same keys, so the two round-trip. The bool properties read
 * the outcome code or compare the attacker id with the current user's id.
 */
using LitJson;

public class LogBattle : IMetaData
{
	public string id;
	public string 				attacker_document_id;
	public string				attacker_name;
	public int					attacker_lv;
	public int					attacker_rank_before;
	public int					attacker_rank_after;
	public string				defender_document_id;
	public string				defender_name;
	public int					defender_lv;
	public int					defender_rank_before;
	public int					defender_rank_after;
	public int					time;
	public int					result;
	
	public LogBattle ()
	{
		
	}

	public bool isMeAttacker{
		get{
			// True only when the logged-in user's id equals the attacker's document id, so views
			// can pick the viewer's side of the fight.
			return GameManager.instance.userModel.userId == attacker_document_id;
		}
	}

	public bool isAttackerWin{
		get{
			//1:attack Win 2:attack false 3:draw
			return 1 == result;
		}
	}

	//进攻失败（进攻方）
	public bool isAttackFail{
		get{
			return 2 == result;
		}
	}

	//平局
	public bool isDraw{
		get {
			return 3 == result;
		}
	}

	public string timeFormat{
		get{
			return TimeUtils.instance.getTimeFormatByTimeStamp(time); 
		}
	}

	public void fromJson(JsonData data)
	{
		this.id = (string)data["id"];
		this.attacker_document_id = (string)data["attacker_document_id"];
		this.attacker_name = (string)data["attacker_name"];
		// Going through ToString then int.Parse accepts both JSON numbers and numeric strings;
		// non-numeric text throws, leaving fields assigned so far already set.
		this.attacker_lv = int.Parse(data["attacker_lv"].ToString());
		this.attacker_rank_before = int.Parse(data["attacker_rank_before"].ToString());
		this.attacker_rank_after = int.Parse(data["attacker_rank_after"].ToString());
		this.defender_document_id = (string)data["defender_document_id"];
		this.defender_name = (string)data["defender_name"];
		this.defender_lv = int.Parse(data["defender_lv"].ToString());
		this.defender_rank_before = int.Parse(data["defender_rank_before"].ToString());
		this.defender_rank_after = int.Parse(data["defender_rank_after"].ToString());
		this.time = int.Parse(data["time"].ToString());
		this.result = int.Parse(data["result"].ToString());

	}

	public int getIntKey()
	{
		// Every entry returns 0, so all battle logs share the same integer key.
		return 0;
	}
	
	public JsonData toJsonData(){
		JsonData data = new JsonData();
		data["id"] = this.id;
		data["attacker_document_id"] = this.attacker_document_id;
		data["attacker_name"] = this.attacker_name;
		// Ints are written as JSON numbers, which fromJson's ToString-and-parse reads back
		// unchanged.
		data["attacker_lv"] = this.attacker_lv;
		data["attacker_rank_before"] = this.attacker_rank_before;
		data["attacker_rank_after"] = this.attacker_rank_after;
		data["defender_document_id"] = this.defender_document_id;
		data["defender_name"] = this.defender_name;
		data["defender_lv"] = this.defender_lv;
		data["defender_rank_before"] = this.defender_rank_before;
		data["defender_rank_after"] = this.defender_rank_after;
		data["time"] = this.time;
		data["result"] = this.result;
		
		return data;
	}
}
