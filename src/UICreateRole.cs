using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The create-role screen: the player types a name and creates the role, which raises
/// ROLE_CREATED for the loading screen.
/// </summary>
public class UICreateRole : MonoBehaviour {

	private InputField InputFieldName;

	private Button ButtonCreate;

	void Start () {
		InputFieldName = transform.Find("InputFieldName").GetComponent<InputField>();
		ButtonCreate = transform.Find("ButtonCreate").GetComponent<Button>();
		ButtonCreate.onClick.AddListener(onButtonCreateClick);
	}

	private void onButtonCreateClick()
	{
		string name = InputFieldName.text;
		if (null == name || string.Empty == name.Trim())
		{
			GameManager.instance.viewManager.showWarning("名字不能为空");
			return;
		}
		GameManager.instance.userModel.createRole(name.Trim());
	}
}
