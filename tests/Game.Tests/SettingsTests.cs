/*
 * Plays a new role through the settings panel, switching music and sound off and opening the about
 * and help panels. It then logs in again to check that the toggles start from the saved values and
 * that the CD key button follows the server config.
 */
using Xunit;

public class SettingsTests
{
    [Fact]
    public void SettingsKeepSoundTogglesInTheSaveAndOpenAboutAndHelp()
    {
        using (var run = new GameRun())
        {
            string output = run.Play(Steps.NewRole + "click UIMain/ButtonSetting\nwait 0.5\nclick PanelSetting/ToggleBGM\nclick PanelSetting/ToggleAudio\n"
                + "click PanelSetting/ButtonAbout\nwait 0.5\nclick PanelAbout/TextQQ\nclick PanelAbout/ButtonClose\n"
                + "click PanelSetting/ButtonHelp\nwait 0.5\nshow PanelHelp\nclick PanelHelp/ButtonClose\nclick PanelSetting/ButtonClose\n");
            Assert.Contains("OpenURL: mqqapi://card/show_pslcard?src_type=internal&version=1&uin=", output);
            Assert.Contains("PanelHelp/TextDesc: 1.同一个账号备份次数无限制,但是永久最多进行3次还原。", output);
            // One click each from the new role's defaults leaves both flags at 0 in the saved
            // profile.
            Assert.Equal(0, (int)Steps.Read(run, "UserProfile")["isBGMOn"]);
            Assert.Equal(0, (int)Steps.Read(run, "UserProfile")["isAudioOn"]);

            // The toggles start from the saved values: one click turns the music back on. With the
            // server's CD key switch off the CD key button is hidden.
            run.Server.Config["notice"]["isCdkeyVisibleValue"] = 0;
            output = run.Play(Steps.Login + "click UIMain/ButtonSetting\nwait 0.5\nclick PanelSetting/ToggleBGM\nclick PanelSetting/ButtonCDKey\n");
            // A hidden button cannot be clicked, so the host's message is what proves it is
            // hidden.
            Assert.Contains("UnityHost.Click: ButtonCDKey is not active", output);
            Assert.Equal(1, (int)Steps.Read(run, "UserProfile")["isBGMOn"]);
            // Only the music toggle was clicked on the second run, so sound keeps its 0.
            Assert.Equal(0, (int)Steps.Read(run, "UserProfile")["isAudioOn"]);
        }
    }
}
