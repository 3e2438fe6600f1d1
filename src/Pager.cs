/*
 * Drives the first, previous and next page buttons. Clicks change curPage, whose setter reports
 * the new page through the callback given to initPage, while setPage stores the page counts and
 * enables or disables the buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pager  {
	public delegate void OnPageHandle(int page);
	
	
	private Button firstPage;
	private Button prePage;
	private Button nextPage;
	OnPageHandle handle;
	int _curPage;
	int _totalPage;
	


	public void initPage(Button firstPage,Button prePage,Button nextPage,OnPageHandle handle)
	{
		this.firstPage = firstPage;
		this.prePage = prePage;
		this.nextPage = nextPage;
		this.handle = handle;
		firstPage.onClick.AddListener (onFirstPageClick);
		prePage.onClick.AddListener (onPrePageClick);
		nextPage.onClick.AddListener (onNextPageClick);
	}

	void onFirstPageClick()
	{
		this.curPage = 1;
	}

	void onPrePageClick()
	{
		this.curPage--;
	}

	void onNextPageClick()
	{
		this.curPage++;
	}

	public int curPage
	{
		get{return _curPage;}
		set
		{ 
			// The setter does no range check and calls handle on every assignment, so initPage
			// must run before any click.
			_curPage = value;
			handle (_curPage);
		}
	}

	public int totalPage
	{
		get{return _totalPage;}
	}
	
	public void setPage(int curPage,int totalPage) {
		this._curPage = curPage;
		this._totalPage  = totalPage;
		// Clamps the stored page into 1..totalPage without calling handle; e.g. setPage(0, 5)
		// stores 1 and setPage(9, 5) stores 5.
		_curPage = _curPage<=0?1:_curPage>totalPage?totalPage:_curPage;
		
		firstPage.interactable =(curPage>1);
		prePage.interactable = (curPage>1);
		nextPage.interactable = (curPage<totalPage);
	}
}
