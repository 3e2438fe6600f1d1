/*
 * Reward grid. setData expects a List<CfgReward>, shows the tip text when it is empty, and
 * otherwise pads it with null entries to 25. ScrollViewList hands each entry to an ItemReward, and
 * null entries become empty slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using old;

public class PanelRewards : PanelBase 
{
	private Button ButtonClose;
	
	private Text TextTips;
	private ScrollViewList<ItemReward, CfgReward> rewardList;

	public override void initComponent()
	{
		this.ButtonClose= this.transform.Find("ButtonClose").GetComponent<Button>();
		this.TextTips= this.transform.Find("TextTips").GetComponent<Text>();
		this.ButtonClose.onClick.AddListener (()=>{onButtonCloseClick();});

		this.rewardList = new ScrollViewList<ItemReward, CfgReward>();
		this.rewardList.init(this.transform, "ScrollViewReward","ItemReward");
	}

	public override void setData(object data)
	{
		// Any other data type makes the cast yield null, so Count throws.
		List<CfgReward> cfgRewards = data as List<CfgReward>;
		int count = cfgRewards.Count;

		// The tip shows only for an empty list; then no padding happens and the grid gets no
		// entries.
		this.TextTips.gameObject.SetActive(count <= 0);
		if(count > 0)
		{
			// For example, 7 rewards add 18 nulls to reach 25; 25 or more add none. The nulls are
			// appended to the list that was passed in.
			for(int i = 1; i <= 25 - count; i++)
			{
				cfgRewards.Add(null);
			}
		}
		
		this.rewardList.setData(cfgRewards);
	}

	private void onButtonCloseClick()
	{
		this.gameObject.SetActive (false);
	}
}

class ItemReward : ItemScrollViewBase
{
	private Image ImageArmorGrade;
	private Image ImageReward;
	private Text TextNum;

	private CfgReward _cfgReward;

	public override void initComponent(ScrollRect scrollRect)
	{
		this.ImageArmorGrade = this.transform.Find("ImageArmorGrade").GetComponent<Image>();
		this.ImageReward = this.transform.Find("ImageReward").GetComponent<Image>();
		this.TextNum = this.transform.Find("TextNum").GetComponent<Text>();
	}

	public override void setData(object data)
	{
		_cfgReward = data as CfgReward;
		refresh();
	}

	private void refresh()
	{
		// Null entries hide all three parts and stop here.
		this.ImageArmorGrade.gameObject.SetActive(null != _cfgReward);
		this.ImageReward.gameObject.SetActive(null != _cfgReward);
		this.TextNum.gameObject.SetActive(null != _cfgReward);

		if(_cfgReward == null)
		{
			return;
		}

		this.ImageReward.sprite = this._cfgReward.imageSprite;

		// The grade frame shows only when the reward has a grade sprite.
		Sprite gradeSprite = _cfgReward.imageGradeSprite;
		this.ImageArmorGrade.gameObject.SetActive(null != gradeSprite);
		if(this.ImageArmorGrade.gameObject.activeSelf)
		{
			this.ImageArmorGrade.sprite = gradeSprite;
		}

		this.TextNum.text = string.Empty + _cfgReward.rewardNum;
	}
}
