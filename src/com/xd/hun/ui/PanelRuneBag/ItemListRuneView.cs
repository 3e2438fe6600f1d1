/*
 * Binds the named child images and texts of one rune list row to fields so the row can be filled
 * later. Transform.Find only looks at direct children by name, so a missing child returns null and
 * makes the matching line throw.
 */
namespace com.xd.hun.ui.PanelRuneBag{
    public class ItemListRuneView
    {
        public UnityEngine.UI.Image ImageBg;
        public UnityEngine.UI.Image ImageBgGrade;
        public UnityEngine.UI.Image ImageRune;
        public UnityEngine.UI.Text TextName;
        public UnityEngine.UI.Text TextAttri_1;
        public UnityEngine.UI.Text TextAttri_2;
        public UnityEngine.UI.Text TextNum;
        public UnityEngine.UI.Image ImageIconMix;

        /// <summary>
        /// Must run before any field is read; until then every field is null.
        /// </summary>
        public void initComponent(UnityEngine.Transform transform, com.xd.uicore.ViewBase view)
        {
            ImageBg = transform.Find("ImageBg").GetComponent<UnityEngine.UI.Image>();
            ImageBgGrade = transform.Find("ImageBgGrade").GetComponent<UnityEngine.UI.Image>();
            ImageRune = transform.Find("ImageRune").GetComponent<UnityEngine.UI.Image>();
            ImageIconMix = transform.Find("ImageIconMix").GetComponent<UnityEngine.UI.Image>();
            TextName = transform.Find("TextName").GetComponent<UnityEngine.UI.Text>();
            TextAttri_1 = transform.Find("TextAttri_1").GetComponent<UnityEngine.UI.Text>();
            TextAttri_2 = transform.Find("TextAttri_2").GetComponent<UnityEngine.UI.Text>();
            TextNum = transform.Find("TextNum").GetComponent<UnityEngine.UI.Text>();
        }
    }
}
