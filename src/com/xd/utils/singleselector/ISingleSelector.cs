/*
 * Declares items that take select and deselect calls and a select callback, and an empty selector
 * marker.
 */
namespace com.xd.utils.singleselector
{
    public interface ISelectable
    {
        void OnSelected();
        void OnCancelSelected();
        void setSelectCallback(CallbackSelect callback);
    }

    public interface ISingleSelector
    {
    }

    public delegate void ItemSelectHandler(ISelectable item);
}
