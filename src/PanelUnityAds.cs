/*
 * Offers the player a rewarded video ad and thanks them afterwards. setData switches between two
 * layouts: true shows the offer text and the ad button, and false shows the thank-you text and its
 * button. The ad button hides the panel and plays the rewardedVideo placement. When the video
 * finishes, the user model grants the reward, the panel is shown again in thank-you mode, and
 * setDropItems writes the granted items into the text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;


public class PanelUnityAds : PanelBase
{
    private Button ButtonClose;
    private Text TextDesc;
    private Text TextDesc2;
    private Button ButtonAds;


    private Text TextDescBye;
    private Button ButtonBye;

	// Use this for initialization
	public override void initComponent () {


        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
        TextDesc = transform.Find("TextDesc").GetComponent<Text>();
        TextDesc2 = transform.Find("TextDesc2").GetComponent<Text>();

        TextDescBye = transform.Find("TextDescBye").GetComponent<Text>();
        ButtonAds = transform.Find("ButtonAds").GetComponent<Button>();
        ButtonBye = transform.Find("ButtonBye").GetComponent<Button>();


        ButtonClose.onClick.AddListener(()=> { onButtonCloseClick(); });
        ButtonAds.onClick.AddListener(()=> { onButtonAdsClick(); });
        ButtonBye.onClick.AddListener(()=> { onButtonBuyClick(); });

        TextDesc.text = "老板你好！你想要免费礼物吗？\n嘘！想要？那好，我这里偷偷的为你准备了\n免费的<color=red>钻石，金币，符文，宝石，收益药水</color>，\n只要你轻点一下下面按钮，然后观看一段\n十几秒的视频，完后我就会给你随机挑选一些\n礼物，一般人我不告诉他，连开发团队应该\n都不知道这事。";     
        // This default thank-you text names the configured diamond amount. setDropItems replaces
        // it with the actual items after a finished video.
        TextDescBye.text = "谢谢老板的观赏，还是您够体谅我的辛苦\n呀！这里是<color=green> " + GameManager.instance.cfgManager.adsMoney + " </color>颗<color=red>钻石</color>，请您收下。只要你心\n中默默的念叨我，我会很快再次出现。先走\n啦。咻~~~什么鬼!";  

	}

    public void setDropItems(string dropItems)
    {
        TextDescBye.text = "谢谢老板的观赏，还是您够体谅我的辛苦\n呀！这里是<color=red> " + dropItems + " </color>，请您收下。只要你心\n中默默的念叨我，我会很快再次出现。先走\n啦。咻~~~什么鬼!";  

    }



    //----------------------------------------------------//
    private void onButtonCloseClick()
    {
        gameObject.SetActive(false);
    }

    private void onButtonAdsClick()
    {
        //发送视频
        gameObject.SetActive(false);

        // The panel is hidden before the ad plays, and HandleShowResult shows it again only when
        // the video finished.
        ShowAd();
    }

    private void onButtonBuyClick()
    {
        gameObject.SetActive(false);
    }

    //有对话和广告方式
    public override void setData(object data)
    {
        // data must be a bool. True selects the offer layout and false the thank-you layout, and
        // each group of widgets is shown exactly when the other is hidden.
        bool visible = (bool)data;

        TextDesc.gameObject.SetActive(visible);
        ButtonAds.gameObject.SetActive(visible);
        TextDesc2.gameObject.SetActive(visible);

        TextDescBye.gameObject.SetActive(!visible);
        ButtonBye.gameObject.SetActive(!visible);
    }

    //---------------------------------------------------------//
    private void ShowAd()
    {

        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;

        Advertisement.Show("rewardedVideo", options);
    }

    private void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            //发送奖励
            string dropItems = GameManager.instance.userModel.addUnityAdsMoney();

            // Shows this panel again with false, the thank-you layout, before its text is filled
            // in with the granted items.
            showPanel<PanelUnityAds>(false); //回到看广告或买

            setDropItems(dropItems);

            // Reward the user for watching the ad to completion.
        }
        else if (result == ShowResult.Skipped)
        {
            // Skipped and failed videos are only logged, so no reward is granted and the panel
            // stays hidden.
            LogManager.instance.postMsg("Video was skipped - Do NOT reward the player");

            // Do not reward the user for skipping the ad.
        }
        else if (result == ShowResult.Failed)
        {
            LogManager.instance.postMsg("Video failed to show");
        }

    }
}
