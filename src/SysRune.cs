/*
 * A stack of one rune type owned by the player, keyed by cfgRuneId. Every display property
 * forwards to the CfgRune that the rune model returns, looked up again on each access.
 */
using LitJson;
using UnityEngine;

public class SysRune : IMetaData
{
	/// <summary>
	/// Defaults to 1 until fromJson overwrites it.
	/// </summary>
	public int cfgRuneId = 1;
	//道具数量
	public int count;
	//使用的位置
	public int pos;
	//临时使用的数量（还未保存到服务器）
	public int	tmpUseNum;


	public SysRune () 
	{
		
	}
		
	public int useableCount
	{
		get{
			// With count 5 and tmpUseNum 2 the result is 3. tmpUseNum is neither written nor read
			// by the JSON methods, so it exists only on the client.
			return count - tmpUseNum;
		}
	}
	
	public void fromJson(JsonData data)
	{
		this.cfgRuneId = (int)data["cfgRuneId"];
		this.count = (int)data ["count"];
		this.pos = (int)data ["pos"];
	}
	
	public JsonData toJsonData ()
	{
		JsonData data = new JsonData ();
		data ["cfgRuneId"] = this.cfgRuneId;
		data ["count"] = this.count;
		data ["pos"] = this.pos;
		return data;
	}
	
	//当前符石是否可以合成
	public bool isMixedRune
	{
		get{
			return this.cfgRune.isMixRune ;
		}
	}
	
	//图片
	public Sprite imageSprite
	{
		get
		{
			return this.cfgRune.imageSprite;
		}
	}
	
	//品级图片
	public Sprite imageGradeSprite
	{
		get
		{
			return this.cfgRune.imageGradeSprite;
		}
	}
	
	
	public string name
	{
		get
		{
			return this.cfgRune.name;
		}
	}
	
	public int grade
	{
		get
		{
			return this.cfgRune.grade;
		}
	}
	
	public string attri1
	{
		get
		{
			return this.cfgRune.attri1;
		}
	}

	public string attri2
	{
		get
		{
			return this.cfgRune.attri2;
		}
	}
	
	public int type
	{
		get
		{
			return this.cfgRune.type;
		}
	}
	
	public CfgRune cfgRune
	{
		get
		{
			return GameManager.instance.runeModel.getCfgRune(this.cfgRuneId);
		}
	}
	
	public int getIntKey ()
	{
		return this.cfgRuneId;
	}
}
