/*
 * Keeps a cloud-save account profile (passport, password, last upload time) and talks to a web API
 * through three coroutines: register, upload and download. The profile goes out as a small JSON
 * object through the BaseModel local and server save helpers, and comes back through
 * loadProfileData. Each request signs its values with an MD5 of those values plus a key constant.
 * Each reply is parsed as pipe-separated text whose first field is an error code, where 0 means
 * success. Results go to an optional callback, and failures also show a warning and post to
 * LogManager.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using LitJson;

public class CloudDocumentModel : BaseModel {
	/// <summary>
	/// Key under which the profile JSON is stored, both locally and inside the aggregate server
	/// upload data.
	/// </summary>
	public const string KEY_PROFILE 				= "CloudDocumentModel_PROFILE";
	/// <summary>
	/// Appended to the hashed values when signing register and upload requests.
	/// </summary>
	public static string KEY_REG_UPLOAD 			= "REG_UPLOAD_SIGN_KEY_PLACEHOLDER";
	/// <summary>
	/// Appended when signing download requests and when checking the signature of a downloaded
	/// save.
	/// </summary>
	public static string KEY_DOWNLOAD 				= "DOWNLOAD_SIGN_KEY_PLACEHOLDER";


	public string	passport = string.Empty;
	public string	password = string.Empty;
	public int		uploadTime;

	private string _serverJsonString;

	public CloudDocumentModel () {

	}

	/// <summary>
	/// Serializes only uploadTime and passport, so the password never reaches the stored profile;
	/// defaults give {"uploadTime":0,"passport":""}.
	/// </summary>
	public string getProfileJsonString () {
		JsonData jsonData = new JsonData ();
		jsonData ["uploadTime"] = uploadTime;
		jsonData ["passport"] = passport;
		return jsonData.ToJson ();
	}

	public void loadFromJson () {
		JsonData jsonData = getJsonDataFromLocalJsonData (KEY_PROFILE);
		loadProfileData (jsonData);
	}

	public void saveData() {
		saveToLocalJsonData (KEY_PROFILE, getProfileJsonString ());
	}

	/// <summary>
	/// Adds the profile JSON under KEY_PROFILE to the upload object that the caller is building.
	/// </summary>
	public override void addUploadData (JsonData jsonData) {
		saveToServerJsonData (jsonData, KEY_PROFILE, getProfileJsonString ());
	}

	public override void setServerData (JsonData jsonData) {
		JsonData profileJsonData = getJsonDataFromServerJsonData (jsonData, KEY_PROFILE);
		loadProfileData (profileJsonData);
	}

	/// <summary>
	/// A null argument, as when the key is absent, returns at once and leaves the fields unchanged.
	/// </summary>
	private void loadProfileData (JsonData profileData) {
		if (null == profileData) {
			return;
		}

		getDefalutIntValue (profileData, "uploadTime", 0);

		getDefalutStringValue (profileData, "passport", string.Empty);
		getDefalutStringValue (profileData, "password", string.Empty);
	}


	public delegate void OnRegisterHandle (bool isSuccess, string msg);
	/// <summary>
	/// 帐户注册 
	/// </summary>
	/// <returns>The register.</returns>
	/// <param name="passport">Passport.</param>
	/// <param name="password">Password.</param>
	public IEnumerator register (string passport, string password, OnRegisterHandle handle) {
		// Must run as a coroutine. The userId and escaped passport go in the query string and the
		// password in the POST body. The sign is MD5 of userId + passport + password +
		// KEY_REG_UPLOAD.
		StringBuilder sb = new StringBuilder ();
		sb.Append (Main.API_URL + "register.php");
		sb.Append ("?document_id=" + GameManager.instance.userModel.userId);
		sb.Append ("&passport=" + WWW.EscapeURL(passport));
		WWWForm form = new WWWForm ();
		form.AddField ("password", password);
		string sign = StringUtils.Md5 (GameManager.instance.userModel.userId + passport + password + KEY_REG_UPLOAD);
		sb.Append ("&sign=" + sign);
		WWW www = new WWW (sb.ToString (), form);
		yield return www;
		if (null != www.error) {
			LogManager.instance.postMsg ("账号信息创建失败:" + www.error);
			GameManager.instance.viewManager.showWarning ("账号信息创建失败:" + www.error);
			if (null != handle) {
				handle (false, www.error);
			}
		} else {
			// The reply is expected as "code|message", so "0|ok" gives error 0 and content "ok". A
			// reply without a pipe, or with a non-numeric code, makes the indexing or int.Parse
			// throw.
			string[] results = www.text.Split ('|');
			int index 		= 0;
			int error 		= int.Parse(results[index++]);
			string content	= results[index++];

			if (0 == error) {
				if (null != handle) {
					// The entered credentials are copied onto the model only when a callback was
					// supplied.
					this.passport = passport;
					this.password = password;
					handle (true, content);
				}
			} else {
				GameManager.instance.viewManager.showWarning ("账号信息创建错误:" + content);
				LogManager.instance.postMsg ("账号信息创建错误" + content);
				if (null != handle) {
					handle (false, content);
				}
			}
		}
	}

	/// <summary>
	/// Checks run in order and stop at the first failure with a warning: blank passport, blank
	/// password, mismatch with repassword, then length. 31 characters is the longest accepted for
	/// each value.
	/// </summary>
	public bool checkRegister (string passport, string password, string repassword) {
		if (null == passport || string.Empty == passport.Trim ()) {
			GameManager.instance.viewManager.showWarning ("账号不能为空");
			return false;
		} else if (null == password || string.Empty == password.Trim ()) {
			GameManager.instance.viewManager.showWarning ("密码不能为空");
			return false;
		} else if (password != repassword) {
			GameManager.instance.viewManager.showWarning ("两次密码不一致");
			return false;
		} else if (passport.Length >= 32 || password.Length >= 32) {
			GameManager.instance.viewManager.showWarning ("长度超过限制");
			return false;
		}
		return true;
	}

	public bool hasPassport {
		get {
			return string.Empty != passport;
		}
	}

	public delegate void OnUploadDocumentHandle (bool isSuccess, string msg);
	/// <summary>
	/// Sends the whole save from GameManager.createUploadData in the POST body, signed as MD5 of
	/// userId + info + KEY_REG_UPLOAD.
	/// </summary>
	public IEnumerator uploadDocument (OnUploadDocumentHandle handle) {
		string info = GameManager.instance.createUploadData();
		string postInfo = info;
		WWWForm form = new WWWForm ();
		form.AddField ("document_id", GameManager.instance.userModel.userId);
		form.AddField ("info", postInfo);	
		string sign = StringUtils.Md5 (GameManager.instance.userModel.userId + postInfo + KEY_REG_UPLOAD);
		form.AddField ("sign", sign);
		WWW www = new WWW (Main.API_URL + "uploaduserinfo.php", form);
		yield return www;
		if (null != www.error) {
			GameManager.instance.viewManager.showWarning ("玩家信息上传存档失败" + www.error);
			LogManager.instance.postMsg ("玩家信息上传存档失败:" + www.error);
			if (null != handle) {
				handle (false, www.error);
			}
		} else {
			string[] results = www.text.Split ('|');
			int index 		= 0;
			int error 		= int.Parse(results[index++]);

			if (0 == error) {
				// On success the second field is the server's upload time, so "0|1234" sets
				// uploadTime to 1234 and the callback gets an empty message.
				uploadTime 	= int.Parse(results[index++]);
				if (null != handle) {
					handle (true, string.Empty);
				}
			} else {
				// On failure the second field holds the error message instead.
				string content	= results[index++];
				GameManager.instance.viewManager.showWarning (content);
				LogManager.instance.postMsg ("上传存档签名错误:" + content);

				if (null != handle) {
					handle (false, content);
				}
			}
		}
	}

	/// <summary>
	/// Raw save string from the last download that returned a success code; it stays null until
	/// then.
	/// </summary>
	public string serverJsonString {
		get {
			return _serverJsonString;
		}
	}

	public delegate void OnDownloadDocumentHandle (bool isSuccess);
	/// <summary>
	/// Uses the typed-in credentials rather than the stored fields. The sign is MD5 of passport +
	/// password + KEY_DOWNLOAD.
	/// </summary>
	public IEnumerator downloadDocument (string inputPassport, string inputPassword, OnDownloadDocumentHandle handle) {
		StringBuilder sb = new StringBuilder ();
		sb.Append (Main.API_URL + "downloadDocument.php");
		sb.Append ("?passport=" + WWW.EscapeURL(inputPassport));
		WWWForm form = new WWWForm ();
		form.AddField ("password", inputPassword);
		string sign = StringUtils.Md5 (inputPassport + inputPassword + KEY_DOWNLOAD);
		sb.Append ("&sign=" + sign);
		WWW www = new WWW (sb.ToString (), form);
		yield return www;
		if (null != www.error) {
			GameManager.instance.viewManager.showWarning ("玩家存档下载失败" + www.error);
			LogManager.instance.postMsg ("玩家存档下载失败:" + www.error);
			if (null != handle) {
				handle (false);
			}
		} else {
			// A success reply has four fields, code|message|save|sign. The save is accepted only
			// if MD5(save + KEY_DOWNLOAD) equals the returned sign.
			string[] results = www.text.Split ('|');
			int index 		= 0;
			int error 		= int.Parse(results[index++]);
			string content	= results[index++];

			if (0 == error) {
				if (null != handle) {
					// The string is kept even when the signature check below fails.
					_serverJsonString = results[index++];
					string reSign 	= results[index++];
					string checkSign	= StringUtils.Md5 (_serverJsonString + KEY_DOWNLOAD);
					if (checkSign != reSign) {
						GameManager.instance.viewManager.showWarning ("艹。。");
						handle (false);
					} else {
						handle (true);
					}
				}
			} else {
				GameManager.instance.viewManager.showWarning (content);
				LogManager.instance.postMsg ("玩家存档下载错误:" + content);
				if (null != handle) {
					handle (false);
				}
			}
		}
	}


}
