/*
 * Shows one attribute line of an armor item, with lock controls. setAttri stores the armor and
 * position, fills in the text and picks which lock widgets appear. The buttons forward to the
 * armor's lock and unlock calls for the stored position.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemArmorAttri : MonoBehaviour
{
    private Text textAttri;
    private Image ImageLocked;
    private Button ButtonLock;
    private Button ButtonUnlock;

    private UserModel.SysArmor armor;
    private int attriPos;

    public void initComponent()
    {
        textAttri = transform.Find("TextAttri").gameObject.GetComponent<Text>();
        ImageLocked = transform.Find("ImageLocked").gameObject.GetComponent<Image>();
        ButtonLock = transform.Find("ButtonLock").gameObject.GetComponent<Button>();
        ButtonUnlock = transform.Find("ButtonUnlock").gameObject.GetComponent<Button>();
        ButtonLock.onClick.AddListener(onBtnLock);
        ButtonUnlock.onClick.AddListener(onBtnUnlock);
    }

    /// <summary>
    /// The widgets are not updated here; they change only when setAttri runs again.
    /// </summary>
    private void onBtnLock()
    {
        armor.lockAttri(attriPos);
    }

    private void onBtnUnlock()
    {
        armor.unlockAttri(attriPos);
    }

    public void setAttri(UserModel.SysArmor armor, int attriId, int value, int attriPos)
    {
        this.armor = armor;
        this.attriPos = attriPos;
        textAttri.text = armor.getAttriDesc(attriId, value);
        // Positions SpecailAttri1Pos and SpecailAttri2Pos show no lock controls at all.
        if (attriPos == UserModel.SysArmor.SpecailAttri1Pos || attriPos == UserModel.SysArmor.SpecailAttri2Pos)
        {
            ImageLocked.gameObject.SetActive(false);
            ButtonUnlock.gameObject.SetActive(false);
            ButtonLock.gameObject.SetActive(false);
        }
        else
        {
            // A locked position shows the lock image and the unlock button, while an unlocked one
            // shows only the lock button.
            bool isLock = armor.isAttriPosLock(attriPos);
            ImageLocked.gameObject.SetActive(isLock);
            ButtonUnlock.gameObject.SetActive(isLock);
            ButtonLock.gameObject.SetActive(!isLock);
        }
    }
}
