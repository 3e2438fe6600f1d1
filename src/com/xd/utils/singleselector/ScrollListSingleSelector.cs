/*
 * Wraps a SingleSelector around a ScrollViewList. The constructor subscribes to the list's change
 * notice, so after every setData the shown items are passed to refreshList and the selection is
 * re-applied to them. select and setSelectHandler pass straight through.
 */
using com.xd.uicore.List;
using System.Collections.Generic;
namespace com.xd.utils.singleselector
{
	public class ScrollListSingleSelector<T> : ISingleSelector where T:com.xd.uicore.List.ItemScrollViewBase,ISelectable
	{
		private SingleSelector _singleSelector;
		private ScrollViewList<T> _scrollList;
		public ScrollListSingleSelector(ScrollViewList<T> scrollList)
		{
			_singleSelector=new SingleSelector();
			setScrollList (scrollList);
		}
		/**
		 * 选择器gird数据变化事件。如果不处理切换页的item选中状态，那么 切换页后，已选择的选中项改变会不显示选中状态，需要再次选择才有。
		 */
		private void onListChange(){
			refreshList<T> (_scrollList.activeItemList);
		}
		/**
		 * 设置滚动列表
		 */
		private void setScrollList(ScrollViewList<T> scrollList){
			_scrollList=scrollList;
			// This replaces any handler already set on the list.
			_scrollList.listChangeHandler=onListChange;
		}
		public void refreshList<T1>(List<T1> list) where T1:ISelectable{
			_singleSelector.refreshList<T1> (list);
		}
		public void select(ISelectable item){
			_singleSelector.select (item);
		}
		public void setSelectHandler(ItemSelectHandler selectHandler){
			_singleSelector.setSelectHandler (selectHandler);
		}
	}
}
